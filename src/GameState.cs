using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    /// <summary>
    /// This is the base for the screen states. The static flags below act as requests, which are
    /// set by any state and acted on by whatever runs the state stack.
    /// </summary>
    public abstract class GameState
    {
        /// <summary>
        /// Push the next state into the stack (keeping the current one's resources in memory)
        /// </summary>
        public static bool pushNext = false;

        /// <summary>
        /// Show the credits screen?
        /// </summary>
        public static bool pushCredits = false;

        /// <summary>
        /// Pop the current state from the stack (freeing the current one's resources from memory)
        /// </summary>
        public static bool popThis = false;

        /// <summary>
        /// Pop all states except the first one and head to it / restart
        /// </summary>
        public static bool popToMainMenu = false;

        /// <summary>
        /// Pop all states from the list
        /// </summary>
        public static bool popAll = false;

        /// <summary>
        /// Only used in InGameState's Playing mode.
        /// </summary>
        public static bool reloadLevel = false;

        /// <summary>
        /// These are shared by every state, so changing them from one state affects all the others.
        /// </summary>
        public static byte currentLevel;
        public static byte mode;

        public bool loaded = false;

        /// <summary>
        /// These flags ask for one-off sounds and track changes. The reader of each flag is
        /// expected to clear it so that it does not repeat every frame.
        /// </summary>
        public static bool playElevatorStopSound = false;
        public static bool playElevatorStartSound = false;
        public static bool playSwitchSound = false;
        public static bool playButtonUpSound = false;
        public static bool playButtonDownSound = false;
        public static bool nextTrack = false;

        public abstract void Initialize();
        public abstract void LoadContent(ContentManager content);
        public abstract void Update();
        public abstract void Draw(ref SpriteBatch spriteBatch);
    }
}
