using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory.Tests
{
    /// <summary>
    /// A game whose content is loaded through its own LoadContent, as Run would load it, for tests
    /// that drive the level state frame by frame without the game loop.
    /// </summary>
    static class GameContent
    {
        static TheFactory game;

        public static TheFactory Game
        {
            get
            {
                if (game == null)
                {
                    game = new TheFactory();
                    typeof(Game).GetMethod("LoadContent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, null);
                    Play.Field<Thread>(game, "continueLoadingThread").Join();
                }
                return game;
            }
        }

        public static InGameState Level
        {
            get { return Play.Field<InGameState>(Game, "inGameState"); }
        }

        public static Texture2D Texture(string name)
        {
            return Game.Content.Load<Texture2D>(name);
        }

        /// <summary>Builds a level in widescreen, as a new game has it, with the cursor idle.</summary>
        public static InGameState Build(byte level, byte mode)
        {
            TheFactory.isWidescreen = true;
            GameState.currentLevel = level;
            GameState.mode = mode;
            Texture2D cursor = Texture("glowingTargetCursor");
            Input.Initialize(ref cursor);
            Level.Initialize();
            return Level;
        }
    }
}
