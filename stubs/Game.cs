// Stand-in for XNA Framework 3.1's Game, GameTime, GraphicsDeviceManager and PlayerIndex
// (Microsoft.Xna.Framework). Run() drives the game's own Initialize, Update and Draw at XNA's fixed
// 60 frames a second. No window opens: before each frame's Update one line of standard input gives
// player One's pad (see GamePad), the input's end closes the game, and the text that the frame drew
// is written to standard output when it differs from the previous frame's.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    /// <summary>
    /// This stub's GameTime holds no times, unlike XNA's, which carries elapsed and total time.
    /// </summary>
    public class GameTime
    {
    }

    public class Game : IDisposable
    {
        static readonly TimeSpan targetElapsedTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        internal GraphicsDeviceManager graphicsDeviceManager;
        bool exitRequested;

        public Game()
        {
            Content = new ContentManager();
        }

        public ContentManager Content { get; private set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDeviceManager.GraphicsDevice; }
        }

        public void Run()
        {
            graphicsDeviceManager.CreateDevice();
            Initialize();
            GameTime gameTime = new GameTime();
            List<string> shownText = new List<string>();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan nextFrame = TimeSpan.Zero;
            while (!exitRequested)
            {
                string line = Console.In.ReadLine();
                if (line == null)
                {
                    Exit();
                    break;
                }
                GamePad.PlayerOne = GamePadState.Parse(line);
                Update(gameTime);
                if (exitRequested)
                {
                    break;
                }
                SpriteBatch.DrawnText.Clear();
                Draw(gameTime);
                if (!SpriteBatch.DrawnText.SequenceEqual(shownText))
                {
                    shownText = new List<string>(SpriteBatch.DrawnText);
                    Console.Out.WriteLine(string.Join(" | ", shownText));
                }
                // A late frame here goes straight on to the next one, whereas XNA's fixed time
                // step calls Update again without Draw to catch up.
                nextFrame += targetElapsedTime;
                TimeSpan wait = nextFrame - clock.Elapsed;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
            }
            UnloadContent();
        }

        public void Exit()
        {
            exitRequested = true;
        }

        protected virtual void Initialize()
        {
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.graphicsDeviceManager = this;
        }

        /// <summary>
        /// Unset sizes stay 0 here, while XNA defaults to an 800 by 600 back buffer.
        /// </summary>
        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }

        public GraphicsDevice GraphicsDevice { get; private set; }

        internal void CreateDevice()
        {
            GraphicsDevice = new GraphicsDevice();
            ApplyChanges();
        }

        public void ApplyChanges()
        {
            GraphicsDevice.PresentationParameters.BackBufferWidth = PreferredBackBufferWidth;
            GraphicsDevice.PresentationParameters.BackBufferHeight = PreferredBackBufferHeight;
        }
    }
}
