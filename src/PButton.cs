using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    /// <summary>
    /// A button that only crates can press, from one configured side. It stays active for a set
    /// number of ticks after each press.
    /// </summary>
    class PButton : Entity
    {
        /// <summary>
        /// Different texture to render when it's pressed.
        /// </summary>
        private Texture2D downTexture;
        /// <summary>
        /// The textures to restore once the press ends. The lit texture shows while the button is
        /// still active after the down graphic has expired.
        /// </summary>
        private Texture2D upTexture;
        private Texture2D upLitTexture;

        /// <summary>
        /// Default Y-axis height of the button. Needed to replace it once it's deactivated.
        /// </summary>
        private float initialY;

        /// <summary>
        /// How long the "true" condition lasts in game cycles.
        /// </summary>
        private Int16 timerMax;
        /// <summary>
        /// Counts down from timerMax to zero. While it is above zero, State stays true.
        /// </summary>
        private Int16 timeLeft;

        /// <summary>
        /// How long the "button is down" graphic lasts in game cycles.
        /// </summary>
        private Int16 downTimer;

        /// <summary>
        /// Which side of this entity can it be activated from:
        /// 0 = Bottom
        /// 1 = Left
        /// 2 = Top
        /// 3 = Right
        /// </summary>
        private byte triggeringSide;

        /// <summary>
        /// Each new press resets time to its full length instead of adding to what is left.
        /// </summary>
        public PButton(ref Texture2D up, ref Texture2D down, ref Texture2D upLit, float x, float y, byte side, Int16 time)
            : base(ref up, x, y, true)
        {
            downTexture = down;
            upTexture = up;

            /// <summary>
            /// Prepares this PButton for Widescreen mode
            /// </summary>
            initialY = y;
            if (TheFactory.isWidescreen)
            {
                initialY += 16;
            }

            timerMax = time;
            timeLeft = 0;
            triggeringSide = side;
            upLitTexture = upLit;
        }

        public override void OnCollision(ushort otherIndex, ref Vector2 displacement)
        {
            /// <summary>
            /// We only need crates to press the button, since pushing it would result in the
            /// crate pushing the button down resulting in an infinite loop of collisions.
            /// </summary>
            if (InGameState.entityList[otherIndex] is Crate)
            {
                // The crate has to be moving into the triggering side. Positive X means it is
                // coming from the left, and positive Y means it is coming from above.
                if ((InGameState.entityList[otherIndex].velocity.X > 0 && triggeringSide == 1)
                    || (InGameState.entityList[otherIndex].velocity.X < 0 && triggeringSide == 3)
                    || (InGameState.entityList[otherIndex].velocity.Y > 0 && triggeringSide == 2)
                    || (InGameState.entityList[otherIndex].velocity.Y < 0 && triggeringSide == 0))
                {
                    entityTexture = downTexture;
                    alreadyCollided = true;
                    // The bounding box is resized to fit the shorter pressed texture so that
                    // collisions follow the graphic.
                    this.boundingBox.SetDimensions(downTexture.Width, downTexture.Height);
                    timeLeft = timerMax;
                    // The down graphic lasts 10 ticks. After that the button shows lit until
                    // timeLeft runs out.
                    downTimer = 10;
                    this.State = true;
                }
            }
        }

        public override void OnUpdate()
        {
            /// <summary>
            /// The pressed state lasts a certain amount of ticks independent of the button graphic. Smoother playability.
            /// </summary>
            if (timeLeft > 0)
            {
                timeLeft--;
            }

            // When timeLeft reaches zero the texture and the bounding box go back to up.
            if (timeLeft == 0)
            {
                entityTexture = upTexture;
                this.boundingBox.SetDimensions(upTexture.Width, upTexture.Height);
                this.State = false;
            }

            if (downTimer > 0)
            {
                downTimer--;
            }

            //Draw the "lit" button sprite if we're still counting down
            if (downTimer == 0 && timeLeft > 0)
            {
                entityTexture = upLitTexture;
                this.boundingBox.SetDimensions(upLitTexture.Width, upLitTexture.Height);
            }

            boundingBox.Teleport(ref position);
        }
    }
}
