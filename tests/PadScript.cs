/*
 * Turns a scripted list of frames into the text lines the game reads from Console.In, one line per
 * frame, and runs the game in a fresh temporary folder with its statics reset. A PadScript queues
 * three kinds of step: pad lines, actions, and waits on a condition. ReadLine consumes them in
 * order, running actions and finished waits at once and returning the first line due, so actions
 * happen between frames. Play.Run points Console.In at the script and Console.Out at the script's
 * Output, which UntilShown searches, and restores both afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace TheFactory.Tests
{
    /// <summary>
    /// The pad lines of one run, read by the stand-in's game loop through Console.In, one per
    /// frame. Waits and actions are taken on the game's own thread, between two frames.
    /// </summary>
    class PadScript : TextReader
    {
        /// <summary>
        /// Holds strings, Actions and Tuple&lt;Func&lt;bool&gt;, int&gt; waits; ReadLine tells them
        /// apart by type.
        /// </summary>
        readonly Queue<object> steps = new Queue<object>();
        /// <summary>
        /// Button text put in front of every line queued while it is set; Grab sets it to "A" so a
        /// crate stays held across Move and Wait lines.
        /// </summary>
        string held = "";
        /// <summary>
        /// The script's own copy of the cursor, starting where ResetStatics puts
        /// Input.cursorPosition; only Move updates it, so stick lines queued by hand leave it
        /// behind.
        /// </summary>
        Vector2 cursor = new Vector2(300, 400);
        /// <summary>
        /// Frames spent on the current wait; set back to 0 when a wait's condition holds.
        /// </summary>
        int waited;

        public TheFactory Game { get; set; }
        public StringWriter Output { get; } = new StringWriter();
        /// <summary>
        /// Steps not yet consumed; after a run, the lines the game never asked for.
        /// </summary>
        public int LinesLeft { get { return steps.Count; } }

        public PadScript Line(string line, int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                // held is read when the line is queued, not when it is played, so Grab and Drop
                // affect only later lines. Trim drops the space when either part is empty: held
                // "A" and line "" give "A".
                steps.Enqueue((held + " " + line).Trim());
            }
            return this;
        }

        public PadScript Wait(int frames)
        {
            // An empty line is a frame with no button pressed, or with only the held one.
            return Line("", frames);
        }

        /// <summary>Holds the button for one frame, then lets it go for one, the given times.</summary>
        public PadScript Press(string button, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                // The release frame lets the game see the next press as new; Press("DPadDown", 2)
                // is four frames.
                Line(button).Wait(1);
            }
            return this;
        }

        public PadScript Do(Action action)
        {
            steps.Enqueue(action);
            return this;
        }

        /// <summary>Empty frames until the condition holds; fails after the given number.</summary>
        public PadScript Until(Func<bool> condition, int maxFrames = 3000)
        {
            // The condition is checked before each frame, and each failed check uses up one frame.
            steps.Enqueue(Tuple.Create(condition, maxFrames));
            return this;
        }

        public PadScript UntilShown(string text, int maxFrames = 3000)
        {
            // Output keeps everything printed so far, so this waits for text to have appeared at
            // some point, not for what is on screen now.
            return Until(() => Output.ToString().Contains(text), maxFrames);
        }

        /// <summary>Waits out the splash screen until the main menu shows.</summary>
        public PadScript UntilMenu()
        {
            return UntilShown("Loading..." + Environment.NewLine + Environment.NewLine, 600);
        }

        /// <summary>Moves the cursor to a screen point with the left stick, 5 pixels a frame.</summary>
        public PadScript Move(float x, float y)
        {
            // Each frame moves at most 5 pixels per axis, and the stick value is that step divided
            // by 5, with y's sign flipped. For example, from (300, 400) to (341, 584), x takes
            // eight steps of 1 and a last one of 0.2, and y takes 36 steps of -1 and a last one of
            // -0.8.
            while (cursor.X != x || cursor.Y != y)
            {
                float dx = Math.Max(-5, Math.Min(5, x - cursor.X));
                float dy = Math.Max(-5, Math.Min(5, y - cursor.Y));
                Line(string.Format(CultureInfo.InvariantCulture, "LeftStick={0},{1}", dx / 5, -dy / 5));
                cursor.X += dx;
                cursor.Y += dy;
            }
            return this;
        }

        public PadScript Grab()
        {
            // One frame with A alone; the lines after it keep A down until Drop.
            held = "A";
            return Line("");
        }

        public PadScript Drop()
        {
            // Drop's empty frame is the first with A released.
            held = "";
            return Line("");
        }

        public override string ReadLine()
        {
            // Loops so that actions and met waits cost no frame; only a string line or a wait
            // still pending returns.
            while (steps.Count > 0)
            {
                object step = steps.Peek();
                Action action = step as Action;
                Tuple<Func<bool>, int> wait = step as Tuple<Func<bool>, int>;
                if (action != null)
                {
                    steps.Dequeue();
                    action();
                }
                else if (wait != null)
                {
                    // The condition holds: the wait is done, and the next step is handled in the
                    // same call.
                    if (wait.Item1())
                    {
                        steps.Dequeue();
                        waited = 0;
                        continue;
                    }
                    // Counts this frame; with maxFrames 5 the sixth failed check throws, so at
                    // most 5 frames are spent waiting.
                    if (++waited > wait.Item2)
                    {
                        // The message carries everything the game printed, to show where it
                        // stalled.
                        throw new TimeoutException("Waited " + wait.Item2 + " frames in vain; the game printed:" + Environment.NewLine + Output);
                    }
                    // A waiting frame still carries the held button, so a crate held during Until
                    // stays held.
                    return held;
                }
                else
                {
                    steps.Dequeue();
                    return (string)step;
                }
            }
            // null marks the end of input, as TextReader.ReadLine does at the end of a stream.
            return null;
        }
    }

    /// <summary>Runs the game as a player does, with its statics as a new process has them.</summary>
    static class Play
    {
        public static string SaveFolder
        {
            // Built from the working directory, which Run points at a new folder, so each run has
            // its own save folder.
            get { return Path.Combine(Directory.GetCurrentDirectory(), "SavedGames", "TheFactory"); }
        }

        /// <summary>Runs TheFactory as Program.Main does, in a fresh working directory.</summary>
        public static string Run(PadScript script, Scores? save = null)
        {
            return Run(script, save, () =>
            {
                using (TheFactory game = new TheFactory())
                {
                    // Set before Run so Do steps and conditions can reach the running game.
                    script.Game = game;
                    game.Run();
                }
            });
        }

        /// <summary>Runs the game from Program.Main itself.</summary>
        public static string RunMain(PadScript script)
        {
            return Run(script, null, () => typeof(TheFactory).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
        }

        static string Run(PadScript script, Scores? save, Action run)
        {
            // A new GUID-named folder for each run, so no save file from another run is found
            // there.
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TheFactoryTest" + Guid.NewGuid())).FullName);
            if (save.HasValue)
            {
                // The save is written before the game starts, in the folder SaveFolder names.
                Directory.CreateDirectory(SaveFolder);
                using (FileStream stream = File.Create(Path.Combine(SaveFolder, "SaveGame.xml")))
                {
                    new XmlSerializer(typeof(Scores)).Serialize(stream, save.Value);
                }
            }
            // Reset before the run rather than after, so a test can still read the statics a run
            // left.
            ResetStatics();
            TextWriter output = Console.Out;
            TextReader input = Console.In;
            // Synchronized puts one lock around the writer, so writes from more than one thread
            // don't interleave.
            Console.SetOut(TextWriter.Synchronized(script.Output));
            Console.SetIn(script);
            try
            {
                run();
            }
            finally
            {
                // Restored in finally, so a TimeoutException or failed assertion in a step leaves
                // the console as it was before passing out of Run.
                Console.SetOut(output);
                Console.SetIn(input);
            }
            return script.Output.ToString();
        }

        /// <summary>
        /// A save for a player who has reached highestLevel: ten levels, no advanced clears, and -1
        /// in every time trial, the same values a save reset leaves.
        /// </summary>
        public static Scores Scores(byte highestLevel)
        {
            Scores scores = new Scores { highestLevel = highestLevel, advanced_complete = new bool[10], time_trial = new int[10] };
            for (int i = 0; i < 10; i++)
            {
                scores.time_trial[i] = -1;
            }
            return scores;
        }

        public static Scores ReadSave()
        {
            using (FileStream stream = File.OpenRead(Path.Combine(SaveFolder, "SaveGame.xml")))
            {
                return (Scores)new XmlSerializer(typeof(Scores)).Deserialize(stream);
            }
        }

        public static T Field<T>(object owner, string name)
        {
            // Reads a non-public instance field of the object's runtime type, to look at game
            // state without changing it.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void ResetStatics()
        {
            // isLoaded is private and static, so reflection sets it; false makes the menu load the
            // save again.
            typeof(MainMenuState).GetField("isLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            MainMenuState.result = null;
            // Widescreen on, a trial copy, the cursor at (300, 400) to match PadScript's own,
            // sensitivity 5, and every pending flag, level and mode cleared.
            TheFactory.isWidescreen = true;
            Guide.IsTrialMode = true;
            Input.cursorPosition = new Vector2(300, 400);
            Input.sensitivity = 5f;
            Input.Inverse = false;
            Input.Full = false;
            Input.Flung = false;
            Input.ThrowSpeed = Vector2.Zero;
            GameState.pushNext = GameState.pushCredits = GameState.popThis = GameState.popToMainMenu = GameState.popAll = false;
            GameState.reloadLevel = InGameState.resetLevel = GameState.nextTrack = false;
            GameState.playElevatorStopSound = GameState.playElevatorStartSound = GameState.playSwitchSound = false;
            GameState.playButtonUpSound = GameState.playButtonDownSound = false;
            GameState.currentLevel = GameState.mode = 0;
        }
    }
}
