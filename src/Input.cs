/*
 * Reads one gamepad for the whole game through static state that Initialize must set up first.
 * Until a pad is chosen, each Update looks for the first pad whose state changes; after that it
 * polls the chosen pad. Unless Locked, Update animates the cursor, moves it with the left stick
 * and clamps it to the screen. It also captures a throw vector from the right stick and applies
 * vibration. Button queries compare the two latest polls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace TheFactory
{
	class Input
	{
		private static GamePadState newGamePadState, oldGamePadState;
        public static BoundingBox inputBox;
        private static Vector2 vectorOffset = new Vector2(16, 16);
        /// <summary>
        /// Negates Y, because the left stick reports up as positive while screen Y grows downward.
        /// </summary>
        private static Vector2 yFixer = new Vector2(1, -1);
        /// <summary>
        /// Negates the X of the throw vector when Inverse is off.
        /// </summary>
        private static Vector2 xThrowFixer = new Vector2(-1, 1);
        public static bool Disconnected;

        public static Vector2 cursorPosition = new Vector2(300, 400);

		private static PlayerIndex index;

		private static bool controllerFound;
		private static GamePadState controllerStateOne;
		private static GamePadState controllerStateTwo;
		private static GamePadState controllerStateThree;
		private static GamePadState controllerStateFour; 

        public static float sensitivity = 5f;
        private static Texture2D cursor;
        private static Rectangle cursor_frame;
        private static byte frame_timer;
        public static float vibration = 0f;
        public static Vector2 ThrowSpeed;
        public static bool Full = false;
        /// <summary>
        /// Set for one update after the right stick returns to centre with a throw stored; the
        /// following Update clears both it and ThrowSpeed.
        /// </summary>
        public static bool Flung = false;
        public static bool Inverse = false;
        /// <summary>
        /// Freezes cursor movement, animation, throw capture and vibration and hides the cursor,
        /// while pad polling continues.
        /// </summary>
        public static bool Locked = false;

        public static void Initialize(ref Texture2D CursorTexture)
        {
            newGamePadState = oldGamePadState = GamePad.GetState(PlayerIndex.One);
            cursor = CursorTexture;
            // The cursor texture is a strip of ten frames, each a tenth of its width.
            cursor_frame = new Rectangle(0, 0, (int)(cursor.Width * 0.1f), cursor.Height);
            inputBox = new BoundingBox(cursorPosition, 4, 4);

			controllerFound = false;
			index = PlayerIndex.One;
			controllerStateOne = GamePad.GetState(PlayerIndex.One);
			controllerStateTwo = GamePad.GetState(PlayerIndex.Two);
			controllerStateThree = GamePad.GetState(PlayerIndex.Three);
			controllerStateFour = GamePad.GetState(PlayerIndex.Four);
        }

        public static void Update()
        {
			// Until a pad is chosen, the first pad (One to Four) whose state differs from the
			// previous update's snapshot wins. The snapshots refresh every update, so only a
			// change between two updates counts, and once a pad is found the choice is never
			// revisited.
			if (!controllerFound) {
				if (controllerStateOne != GamePad.GetState (PlayerIndex.One, GamePadDeadZone.Circular)) {
					index = PlayerIndex.One;
					controllerFound = true;
				} else if (controllerStateTwo != GamePad.GetState (PlayerIndex.Two, GamePadDeadZone.Circular)) {
					index = PlayerIndex.Two;
					controllerFound = true;
				} else if (controllerStateThree != GamePad.GetState (PlayerIndex.Three, GamePadDeadZone.Circular)) {
					index = PlayerIndex.Three;
					controllerFound = true;
				} else if (controllerStateFour != GamePad.GetState (PlayerIndex.Four, GamePadDeadZone.Circular)) {
					index = PlayerIndex.Four;
					controllerFound = true;
				}
				controllerStateOne = GamePad.GetState (PlayerIndex.One);
				controllerStateTwo = GamePad.GetState (PlayerIndex.Two);
				controllerStateThree = GamePad.GetState (PlayerIndex.Three);
				controllerStateFour = GamePad.GetState (PlayerIndex.Four);
			}
            // While the system guide is shown, both states stay frozen, so the edge queries keep
            // giving the result of the last poll.
            if (!Guide.IsVisible)
            {
                oldGamePadState = newGamePadState;
                newGamePadState = GamePad.GetState(index, GamePadDeadZone.Circular);
            }
            Disconnected = !newGamePadState.IsConnected;

            if (!Locked)
            {
                frame_timer++;
                // Advances one frame every 3 updates and wraps after the last frame.
                if (frame_timer >= 3)
                {
                    cursor_frame.X += cursor_frame.Width;
                    if (cursor_frame.X >= cursor.Width)
                        cursor_frame.X = 0;
                    frame_timer = 0;
                }
                if (Flung)
                {
                    ThrowSpeed = Vector2.Zero;
                    Flung = false;
                }
                cursorPosition.X = cursorPosition.X + LeftStick().X;
                cursorPosition.Y = cursorPosition.Y + LeftStick().Y;

                // The stick is scaled by 10, so full tilt has a squared length of 100. A reading
                // replaces ThrowSpeed only if it is no more than 25 below the stored squared
                // length, so the peak survives the stick springing back: with 100 stored, a
                // reading of 64 is ignored but 81 replaces it. An empty ThrowSpeed always takes
                // the reading.
                if (RightStick().LengthSquared() >= ThrowSpeed.LengthSquared() - 25)
                {
                    RightStick(out ThrowSpeed);
                    if (Inverse)
                    {
                        ThrowSpeed.X *= yFixer.X;
                        ThrowSpeed.Y *= yFixer.Y;
                    }
                    else
                    {
                        ThrowSpeed.X *= xThrowFixer.X;
                        ThrowSpeed.Y *= xThrowFixer.Y;
                    }
                }

                // An exact zero reading after the circular dead zone, with a throw stored, marks
                // the release.
                if (RightStick() == Vector2.Zero && ThrowSpeed.LengthSquared() > 0)
                {
                    Flung = true;
                }

                // Clamps the cursor to 1280 by 800 in widescreen and to 1024 by 768 otherwise.
                if (TheFactory.isWidescreen)
                {
                    if (cursorPosition.X < 0)
                    {
                        cursorPosition.X = 0;
                    }
                    else if (cursorPosition.X > 1280)
                    {
                        cursorPosition.X = 1280;
                    }
                    if (cursorPosition.Y < 0)
                    {
                        cursorPosition.Y = 0;
                    }
                    else if (cursorPosition.Y > 800)
                    {
                        cursorPosition.Y = 800;
                    }
                }
                else
                {
                    if (cursorPosition.X < 0)
                    {
                        cursorPosition.X = 0;
                    }
                    else if (cursorPosition.X > 1024)
                    {
                        cursorPosition.X = 1024;
                    }
                    if (cursorPosition.Y < 0)
                    {
                        cursorPosition.Y = 0;
                    }
                    else if (cursorPosition.Y > 768)
                    {
                        cursorPosition.Y = 768;
                    }
                }

                // Vibration is re-sent on every unlocked update, so setting vibration to 0 stops
                // it on the next one.
                inputBox.Teleport(ref cursorPosition);
                GamePad.SetVibration(index, vibration, vibration);
            }
        }

		/// <summary>
		/// Returns PlayerIndex.One until a pad is detected.
		/// </summary>
		public static PlayerIndex getIndex()
		{
			return index;
		}

        public static void Draw(ref SpriteBatch spriteBatch)
        {
            if (!Locked)
            {
                if (ThrowSpeed != Vector2.Zero)
                {
                    // Aim marker: a half-size red cursor offset by three times the throw vector,
                    // up to 30 pixels at full tilt.
                    spriteBatch.Draw(cursor, cursorPosition + ThrowSpeed * 3, cursor_frame, Color.Red, 0, vectorOffset, 0.5f, SpriteEffects.None, 0.01f);
                }
                spriteBatch.Draw(cursor, cursorPosition, cursor_frame, Color.White, 0, vectorOffset, 1.0f, SpriteEffects.None, 0.0f);
            }
        }

		public static bool isButtonPressed (Buttons toCheck)
		{
			// True only on the poll where the button went from up to down.
			if (newGamePadState.IsButtonDown (toCheck) && oldGamePadState.IsButtonUp (toCheck)) {
				return true;
			} else {
				return false;
			}
		}

		public static bool isButtonReleased (Buttons toCheck)
		{
			if (newGamePadState.IsButtonUp (toCheck) && oldGamePadState.IsButtonDown (toCheck)) {
				return true;
			} else {
				return false;
			}
		}

		public static bool isButtonDown (Buttons toCheck)
		{
			if (newGamePadState.IsButtonDown (toCheck)) {
				return true;
			} else {
				return false;
			}
		}

		public static bool isButtonUp (Buttons toCheck)
		{
			if (newGamePadState.IsButtonUp (toCheck)) {
				return true;
			} else {
				return false;
			}
		}

        /// <summary>
        /// Moves the cursor only; inputBox catches up at the next unlocked Update.
        /// </summary>
        public static void Teleport(float newX, float newY)
        {
            cursorPosition.X = newX;
            cursorPosition.Y = newY;
        }

        public static void RightStick(out Vector2 result)
        {
            result = newGamePadState.ThumbSticks.Right * 10;
        }

        public static void LeftStick(out Vector2 result)
        {
            result = newGamePadState.ThumbSticks.Left * yFixer * sensitivity;
        }

        public static Vector2 RightStick()
        {
            return newGamePadState.ThumbSticks.Right * 10;
        }

        public static Vector2 LeftStick()
        {
            // A full upward tilt (0,1) gives (0,-5) pixels per update at the default sensitivity
            // of 5.
            return newGamePadState.ThumbSticks.Left * yFixer * sensitivity;
        }
	}
}
