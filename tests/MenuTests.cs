/*
 * Drives the main menu, its options, the credits, the level select and the pause menu by feeding
 * pad lines through PadScript and running the whole game with Play.Run. Each test builds its
 * script first, then runs the game until the script's lines run out or the game quits. Afterwards
 * it checks the printed screen text, the statics and the save file the run left behind. Do steps
 * run between frames, so their assertions see the game mid-run, and the type on top of the game
 * stack tells which screen is showing.
 */
using System;
using Xunit;

namespace TheFactory.Tests
{
    public class MenuTests
    {
        static readonly string NL = Environment.NewLine;

        /// <summary>
        /// The top of gameStack is the screen now taking input; tests compare its type to know
        /// where a press led.
        /// </summary>
        static GameState Top(PadScript script)
        {
            return script.Game.gameStack.Peek();
        }

        [Fact]
        public void MainMenuMovesUpAndDownAndChoosesWithA()
        {
            // No save is passed, so the menu starts from a first-run profile.
            PadScript script = new PadScript();
            script.UntilMenu()
                .Press("DPadDown", 2).Press("DPadUp").Press("A")
                .Press("B")
                // Start chooses like A: Options again, and no level starts.
                .Press("Start").Do(() => Assert.IsType<MainMenuState>(Top(script)))
                .Press("B")
                .Press("LeftThumbstickDown").Press("DPadDown").Press("A")
                .Wait(50);

            // Returns only when the game stops reading input or the script's lines end.
            string output = Play.Run(script);

            // Down, down, up lands on Options; from there two more downs reach Exit.
            Assert.Contains(NL + "Slingshot Invert: ON | Sensitivity | {05.00} | WideScreen: ON | Reset Save Game File" + NL, output);
            // Choosing Exit stops the game, so the 50 empty frames queued after that A are never
            // read; a count of 50 shows the game quit on that very press.
            Assert.Equal(50, script.LinesLeft);
        }

        [Fact]
        public void CreditsOpenFromTheMenuScrollUpAndBReturns()
        {
            // Written by the Do step on the game's thread, then checked after the run.
            short heightAfterAWhile = 0;
            PadScript script = new PadScript();
            // Two downs from the top reach Credits; the value is read after the A press, its
            // release frame and 100 waits.
            script.UntilMenu()
                .Press("DPadDown", 2).Press("A")
                .Wait(100)
                .Do(() => heightAfterAWhile = Play.Field<short>(Play.Field<CreditsState>(script.Game, "creditsState"), "initial_height"))
                .Press("B")
                .Do(() => Assert.IsType<MainMenuState>(Top(script)))
                .Wait(5);

            string output = Play.Run(script);

            // The credits' opening text is printed once they open.
            Assert.Contains(NL + "CREDITS |  | GAME DEVELOPERS |", output);
            // The last line of the credits ends with a blank line, so the whole scroll was
            // printed.
            Assert.Contains("| Bye. | Press B to Return" + NL + NL, output);
            // Credits start at the 768 screen height and rise; the range expects 99 to 102 pixels
            // of climb after about 101 frames.
            Assert.InRange(heightAfterAWhile, 768 - 102, 768 - 99);
        }

        [Fact]
        public void MainMenuOptionsSetSensitivityWidescreenInvertAndResetTheSave()
        {
            float highest = 0, lowest = 0;
            // A save with progress, a time trial and an advanced clear, so the reset has something
            // to wipe.
            Scores save = Play.Scores(5);
            save.time_trial[2] = 900;
            save.advanced_complete[1] = true;
            PadScript script = new PadScript();
            // Line holds a button every frame with no release, unlike Press, so 200 held frames
            // drive sensitivity to its top, near 10, and then to its bottom, near 2.5. After that,
            // each Down and A steps to widescreen, then invert, then the save reset.
            script.UntilMenu()
                .Press("DPadDown").Press("A")
                .Line("DPadRight", 200).Do(() => highest = Input.sensitivity)
                .Line("LeftThumbstickLeft", 200).Do(() => lowest = Input.sensitivity)
                .Press("DPadDown").Press("A")
                .Do(() =>
                {
                    // Turning widescreen off rebuilds the back buffer and render target at 1024 by
                    // 768 at once.
                    Assert.False(TheFactory.isWidescreen);
                    Assert.Equal(1024, TheFactory.graphics.GraphicsDevice.PresentationParameters.BackBufferWidth);
                    Assert.Equal(768, TheFactory.Stage1RenderTarget.Height);
                })
                .Press("DPadDown").Press("A")
                .Do(() => Assert.True(Input.Inverse))
                .Press("DPadDown").Press("A")
                .Press("B")
                .Do(() => Assert.IsType<MainMenuState>(Top(script)))
                .Wait(5);

            string output = Play.Run(script, save);

            Assert.InRange(highest, 9.99f, 10.05f);
            Assert.InRange(lowest, 2.45f, 2.51f);
            // Invert prints OFF now that Inverse is true, the opposite word to the flag, and
            // sensitivity keeps its lowest value.
            Assert.Contains(NL + "Slingshot Invert: OFF | Sensitivity | {02.50} | WideScreen: OFF | Reset Save Game File" + NL, output);
            // Reads back the file the reset wrote: highest level 0, -1 in every time trial and no
            // advanced clears.
            Scores reset = Play.ReadSave();
            Assert.Equal(0, reset.highestLevel);
            Assert.All(reset.time_trial, time => Assert.Equal(-1, time));
            Assert.All(reset.advanced_complete, Assert.False);
        }

        [Fact]
        public void SavedProgressDecidesWhichLevelsOpen()
        {
            PadScript script = new PadScript();
            // With highestLevel 3, four rights reach level 4, whose A is refused and leaves the
            // menu showing; one left to level 3 then starts it.
            script.UntilMenu()
                .Press("A")
                .Press("DPadRight", 4)
                .Press("A")
                .Do(() => Assert.IsType<MainMenuState>(Top(script)))
                .Press("DPadLeft").Press("A")
                .Do(() => Assert.IsType<InGameState>(Top(script)))
                .Wait(5);

            Play.Run(script, Play.Scores(3));

            Assert.Equal(3, GameState.currentLevel);
            // Mode 0 is story mode, the first entry in the mode list.
            Assert.Equal(0, GameState.mode);
        }

        [Fact]
        public void LevelSelectPagesThroughTenLevelsAndOpensOnlyUnlockedModes()
        {
            PadScript script = new PadScript();
            // Ten rights stop at the last level, 9.
            script.UntilMenu()
                .Press("A").Press("DPadRight", 10);
            // Level 9 is the last; story is open up to 5, time trial below 5, advanced from 10.
            script.Press("A").Press("DPadDown").Press("A").Press("DPadDown").Press("A")
                .Do(() => Assert.IsType<MainMenuState>(Top(script)))
                .Press("B").Press("A")
                .Do(() => Assert.IsType<MainMenuState>(Top(script)))
                .Press("LeftThumbstickLeft", 7).Press("DPadUp").Press("A")
                .Do(() => Assert.IsType<InGameState>(Top(script)))
                .Wait(5);

            Play.Run(script, Play.Scores(5));

            // Level 2 and mode 1 show that B then A kept the earlier picks: seven lefts from level
            // 9 reach 2, and one up from Advanced reaches Time Trial, which opens below level 5.
            Assert.Equal(2, GameState.currentLevel);
            Assert.Equal(1, GameState.mode);
        }

        [Fact]
        public void PauseMenuPausesResumesSelectsLevelsSetsOptionsAndReturnsToTheMenu()
        {
            PadScript script = new PadScript();
            // Level 1 starts on a one-level save; Start opens and closes the pause menu, and three
            // "Disconnected" frames open it with no press at all.
            script.UntilMenu()
                .Press("A").Press("DPadRight").Press("A").Wait(60)
                .Press("Start")
                .Do(() => Assert.IsType<InGameMenu>(Top(script)))
                .Press("Start")
                .Do(() => Assert.IsType<InGameState>(Top(script)))
                .Line("Disconnected", 3)
                .Do(() => Assert.IsType<InGameMenu>(Top(script)))
                .Press("DPadDown", 2).Press("A")
                .Press("DPadDown").Press("A").Press("B").Press("Back").Wait(1)
                // The running level is rebuilt for 1024x768: the exit lift is back at x 900.
                .Do(() => Assert.Equal(900, InGameState.entityList[1001].Position.X))
                .Press("Start").Press("DPadDown").Press("A").Press("A").Wait(1)
                .Do(() => Assert.Equal(0, GameState.currentLevel))
                .Wait(5)
                .Press("Start").Press("DPadDown", 3).Press("A")
                .Do(() => Assert.IsType<MainMenuState>(Top(script)))
                .Wait(5);

            // The save reaches level 1, so the right from level 0 picks an open level.
            string output = Play.Run(script, Play.Scores(1));

            Assert.Contains(NL + "Controller is Disconnected" + NL, output);
            // The pause menu's options line, printed after widescreen was turned off there.
            Assert.Contains(NL + "Slingshot Invert: ON | Sensitivity | {05.00} | WideScreen: OFF | Reset Save Game File" + NL, output);
            // The pause menu's level list prints this mode row.
            Assert.Contains(NL + " - Accept |  - Cancel | Story Mode | Time Trial | Advanced Mode" + NL, output);
            // Leaving for the main menu plays the music cue and then the menu sound, the last
            // things printed.
            Assert.EndsWith("sound: Music Cue" + NL + "sound: Main Menu" + NL, output);
            // Returning to the main menu clears every entity of the level.
            Assert.Empty(InGameState.entityList);
        }
    }
}
