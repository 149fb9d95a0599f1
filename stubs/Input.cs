// Stand-in for XNA Framework 3.1's gamepad input (Microsoft.Xna.Framework.Input). There is no
// device: player One's pad is connected and its state for the current frame is the line of standard
// input that Game.Run read before the frame's Update, for example "A DPadDown LeftStick=0.5,-1".
// Each word is a Buttons member held down, or LeftStick=x,y / RightStick=x,y for a thumbstick from
// -1 to 1 (y up), or Disconnected for a frame in which the pad is unplugged. Pads Two to Four are
// disconnected.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework.Input
{
    [Flags]
    public enum Buttons
    {
        DPadUp = 1 << 0,
        DPadDown = 1 << 1,
        DPadLeft = 1 << 2,
        DPadRight = 1 << 3,
        Start = 1 << 4,
        Back = 1 << 5,
        A = 1 << 6,
        B = 1 << 7,
        RightTrigger = 1 << 8,
        LeftThumbstickUp = 1 << 9,
        LeftThumbstickDown = 1 << 10,
        LeftThumbstickLeft = 1 << 11,
        LeftThumbstickRight = 1 << 12
    }

    public enum GamePadDeadZone
    {
        Circular
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left;
        public Vector2 Right;
    }

    public struct GamePadState
    {
        Buttons buttons;
        bool isConnected;
        GamePadThumbSticks thumbSticks;

        public bool IsConnected
        {
            get { return isConnected; }
        }

        public GamePadThumbSticks ThumbSticks
        {
            get { return thumbSticks; }
        }

        public bool IsButtonDown(Buttons button)
        {
            return (buttons & button) == button;
        }

        public bool IsButtonUp(Buttons button)
        {
            return !IsButtonDown(button);
        }

        internal static GamePadState Parse(string line)
        {
            GamePadState state = new GamePadState();
            state.isConnected = true;
            foreach (string word in line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Buttons button;
                if (word == "Disconnected")
                {
                    state.isConnected = false;
                }
                else if (word.StartsWith("LeftStick="))
                {
                    state.thumbSticks.Left = ParseStick(word);
                }
                else if (word.StartsWith("RightStick="))
                {
                    state.thumbSticks.Right = ParseStick(word);
                }
                else if (Enum.TryParse(word, out button))
                {
                    state.buttons |= button;
                }
            }
            return state;
        }

        static Vector2 ParseStick(string word)
        {
            string[] xy = word.Substring(word.IndexOf('=') + 1).Split(',');
            return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        }

        public static bool operator ==(GamePadState a, GamePadState b)
        {
            return a.buttons == b.buttons && a.isConnected == b.isConnected
                && a.thumbSticks.Left == b.thumbSticks.Left && a.thumbSticks.Right == b.thumbSticks.Right;
        }

        public static bool operator !=(GamePadState a, GamePadState b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is GamePadState && this == (GamePadState)obj;
        }

        public override int GetHashCode()
        {
            return buttons.GetHashCode() ^ thumbSticks.Left.GetHashCode() ^ thumbSticks.Right.GetHashCode();
        }
    }

    public static class GamePad
    {
        internal static GamePadState PlayerOne = GamePadState.Parse("");

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return playerIndex == PlayerIndex.One ? PlayerOne : new GamePadState();
        }

        public static GamePadState GetState(PlayerIndex playerIndex, GamePadDeadZone deadZone)
        {
            return GetState(playerIndex);
        }

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
        }
    }
}
