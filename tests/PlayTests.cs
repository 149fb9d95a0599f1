/*
 * Plays levels through the pad and checks what follows: level clears, the saved highest level,
 * best times and advanced clears, the trial limit, the credits, sound cues and the slingshot
 * throw. PlayLevelOne holds a worked solution of level 1 as cursor moves, shared by the story and
 * time trial tests. The other tests skip the play by placing the robot with setPosition in a Do
 * step. Until and UntilShown steps cap how long each stage may take, so a stalled game fails with
 * its output instead of hanging.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace TheFactory.Tests
{
    public class PlayTests
    {
        static readonly string NL = Environment.NewLine;

        static Entity Robot
        {
            // The level's robot sits at key 0, the first key for moving entities.
            get { return InGameState.entityList[0]; }
        }

        /// <summary>
        /// Plays level 1 from its first frame, on the 4:3 layout shifted by (128, 16): the crate in
        /// the robot's way and the eight on the exit's block go to stacks that make a walkway from
        /// the pit to the exit, then a crate held under the robot's front carries it over the pit.
        /// </summary>
        static PadScript PlayLevelOne(PadScript script)
        {
            // All coordinates below are 4:3 layout points, shifted by (128, 16) to where the
            // running game has them.
            Func<float, float, PadScript> move = (x, y) => script.Move(x + 128, y + 16);
            // 300 empty frames let the level come in before the cursor moves.
            script.Wait(300);
            move(341, 584).Grab();
            // A crate is lifted to y 450 before crossing, clear of the others, then lowered to its
            // place.
            move(341, 450);
            move(464, 450);
            move(464, 560).Drop().Wait(5);
            // Each row is a crate's pick-up x and y, then its drop x and y; the first four rows
            // take the crates at y 568, the last four those at y 600.
            float[,] crates = { { 770, 568, 616, 560 }, { 802, 568, 661, 560 }, { 834, 568, 705, 560 }, { 866, 568, 737, 560 },
                                { 770, 600, 705, 520 }, { 802, 600, 737, 520 }, { 834, 600, 464, 520 }, { 866, 600, 548, 560 } };
            for (int i = 0; i < crates.GetLength(0); i++)
            {
                move(crates[i, 0], crates[i, 1]).Grab();
                move(crates[i, 0], 450);
                move(crates[i, 2], 450);
                move(crates[i, 2], crates[i, 3]).Drop().Wait(10);
            }
            // Waits until the robot has turned to face right past x 250, before the last crate is
            // taken.
            script.Until(() => Robot.isFacingRight && Robot.Position.X > 128 + 250);
            move(553, 680).Grab();
            move(553, 616);
            move(464, 616);
            // Once the robot reaches x 414, the held crate is moved right along with it.
            script.Until(() => Robot.Position.X >= 128 + 414);
            // At Move's 5 pixels per full tilt, 0.4 is 2 pixels a frame, so 62 frames carry the
            // cursor about 124 pixels; these lines don't update the script's cursor.
            return script.Line("LeftStick=0.4,0", 62).Drop();
        }

        [Fact]
        public void StoryIntroHandsOverToLevelOneWhoseClearLoadsLevelTwoAndSaves()
        {
            PadScript script = new PadScript();
            // Two A presses on a fresh profile start the story intro, which has 1400 frames to
            // reach level 1.
            script.UntilMenu().Press("A").Press("A")
                .Until(() => GameState.currentLevel == 1, 1400);
            PlayLevelOne(script)
                .Until(() => GameState.currentLevel == 2, 1500)
                .Wait(10);

            string output = Play.Run(script);

            // Lines the game prints as the robot takes on its tasks.
            Assert.Contains(" | Adding Job: Escort to Desired Location" + NL, output);
            Assert.Contains(NL + "Proceeding to remove the obstacles" + NL, output);
            // Checked in memory and in the file, so the clear was also saved.
            Assert.Equal(2, TheFactory.scores.highestLevel);
            Assert.Equal(2, Play.ReadSave().highestLevel);
        }

        [Fact]
        public void TimeTrialShowsTheTimerAndKeepsTheBestTime()
        {
            Scores save = Play.Scores(2);
            // A very large old best time, so the played time must replace it.
            save.time_trial[1] = 99999;
            PadScript script = new PadScript();
            // Right picks level 1 and down picks Time Trial.
            script.UntilMenu().Press("A").Press("DPadRight").Press("DPadDown").Press("A");
            PlayLevelOne(script)
                .Until(() => GameState.currentLevel == 2, 1500)
                .Wait(10);

            string output = Play.Run(script, save);

            int time = TheFactory.scores.time_trial[1];
            // The timer counts frames; the divisions by 60 and 3600 below read it as 60 a second,
            // so this is about 33 to 67 seconds.
            Assert.InRange(time, 2000, 4000);
            Assert.Equal(time, Play.ReadSave().time_trial[1]);
            // The display at exactly 1800 frames.
            Assert.Contains(NL + "0:30:0" + NL, output);
            // The timer stops at the time the robot entered the exit lift, and level 2's starts.
            string stopped = (time / 3600) + ":" + (time / 60 % 60) + ":" + Math.Floor(time % 60 * 1.6667f);
            // Minutes, seconds, then the frames left scaled to 0-98 by 1.6667; for example 2500
            // frames gives 0:41:66. Only sound lines may come between it and level 2's first shown
            // time, 0:0:1.
            Assert.Matches(NL + stopped + NL + "(sound: .*" + NL + ")*0:0:1" + NL, output);
        }

        [Fact]
        public void AdvancedLayoutBuildsAndAClearIsMarked()
        {
            PadScript script = new PadScript();
            // Advanced is two downs below Story; 400 frames let the layout build.
            script.UntilMenu().Press("A").Press("DPadRight").Press("DPadDown", 2).Press("A")
                .Wait(400)
                .Do(() =>
                {
                    // The advanced layout puts two metal blocks on the exit's block.
                    Assert.Contains(InGameState.entityList.Values, e => e is Platform && e.Position == new Vector2(753 + 128, 552 + 16));
                    // Mode 2 is Advanced, the third entry in the mode list.
                    Assert.Equal(2, GameState.mode);
                })
                .Do(() => Robot.setPosition(1028 + 16, 636 - 60))
                .Until(() => GameState.currentLevel == 2, 900)
                .Wait(10);

            // A save at level 10 opens advanced mode on level 1, as the level select test expects.
            Play.Run(script, Play.Scores(10));

            Assert.True(TheFactory.scores.advanced_complete[1]);
            Assert.True(Play.ReadSave().advanced_complete[1]);
            // The mode stays Advanced into level 2.
            Assert.Equal(2, GameState.mode);
        }

        [Fact]
        public void UnpaidCopyIsSentBackToTheMenuAtLevelFourAndAPaidOnePlaysOnPastLevelThree()
        {
            PadScript unpaid = new PadScript();
            // Trial mode comes from ResetStatics; starting level 4 is refused within 5 frames and
            // the menu returns.
            unpaid.UntilMenu().Press("A").Press("DPadRight", 4).Press("A")
                .Until(() => unpaid.Game.gameStack.Peek() is MainMenuState, 5)
                .Wait(5);
            Play.Run(unpaid, Play.Scores(4));
            // currentLevel already reads 4 even though the level was refused.
            Assert.Equal(4, GameState.currentLevel);

            PadScript paid = new PadScript();
            // As the first step it runs before the first frame is read, so the game starts as a
            // paid copy.
            paid.Do(() => Guide.IsTrialMode = false)
                .UntilMenu().Press("A").Press("DPadRight", 3).Press("A")
                .Wait(300)
                .Do(() => Robot.setPosition(1028 + 16, 646 - 60))
                .Until(() => GameState.currentLevel == 4, 400)
                .Wait(60);
            Play.Run(paid, Play.Scores(3));
            // Level 3's clear leads into level 4, which is still playing 60 frames later.
            Assert.IsType<InGameState>(paid.Game.gameStack.Peek());
            Assert.Equal(4, TheFactory.scores.highestLevel);
        }

        [Fact]
        public void ClearingLevelTenShowsTheCredits()
        {
            PadScript script = new PadScript();
            // Index 9 is the tenth level; a paid copy is needed past the trial limit.
            script.Do(() => Guide.IsTrialMode = false).UntilMenu().Press("A").Press("DPadRight", 9).Press("A").Wait(60)
                .Do(() => Robot.setPosition(146 + 16, 181 - 60))
                .Until(() => GameState.currentLevel == 10, 400)
                .UntilShown(NL + "CREDITS |  | GAME DEVELOPERS |", 1500)
                .Press("B").Wait(2)
                .Do(() => Assert.IsType<MainMenuState>(script.Game.gameStack.Peek()));

            Play.Run(script, Play.Scores(9));

            // The tenth level's clear leaves highestLevel at 11.
            Assert.Equal(11, TheFactory.scores.highestLevel);
        }

        [Fact]
        public void AudioThreadPlaysEachCueTheGameAsksForAndClearsItsFlag()
        {
            PadScript script = new PadScript();
            // The run waits for level 4 to play its Button Up cue, then the pause menu's level
            // list, which starts at level 0, takes seven rights to reach level 7.
            script.Do(() => Guide.IsTrialMode = false)
                .UntilMenu().Press("A").Press("DPadRight", 4).Press("A")
                .UntilShown("sound: Button Up", 900)
                .Press("Start").Press("DPadDown").Press("A").Press("DPadRight", 7);
            // Level 7's switch stands at (624, 334) and its base, at the bottom of the 48-high
            // sprite, is what the robot must land on.
            script.Press("A").Wait(2)
                .Do(() =>
                {
                    Robot.setPosition(624 + 128, 334 + 16 + 44 - 60);
                    // Zero velocity matters: the switch rule turns a switch off when the robot
                    // touching it walks left.
                    Robot.setVelocity(0, 0);
                })
                .UntilShown("sound: Switch", 60)
                .Wait(5);

            string output = Play.Run(script, Play.Scores(7));

            foreach (string cue in new[] { "Main Menu", "Music Cue", "Activate", "Deactivate", "Button Down", "Button Up", "Switch" })
            {
                // Putting NL in front of the output lets a cue on the first line match too; each
                // cue must be a whole line.
                Assert.Contains(NL + "sound: " + cue + NL, NL + output);
            }
            // Every flag is false again once its cue has been played.
            Assert.False(GameState.playElevatorStartSound || GameState.playElevatorStopSound || GameState.playSwitchSound
                || GameState.playButtonDownSound || GameState.playButtonUpSound || GameState.nextTrack);
        }

        [Fact]
        public void RightStickPulledBackAndLetGoFlingsTheCrateUnderTheCursor()
        {
            Vector2 before = Vector2.Zero;
            PadScript script = new PadScript();
            // Level 1, with the cursor over crate key 9 at its starting spot.
            script.UntilMenu().Press("A").Press("DPadRight").Press("A").Wait(300)
                .Move(341 + 128, 584 + 16)
                .Do(() => before = InGameState.entityList[9].Position)
                .Line("RightStick=-1,-0.5", 3).Wait(20);

            // Three frames pull the right stick down and left, then 20 released frames let the
            // crate fly.
            Play.Run(script, Play.Scores(1));

            // Pulled down and left, it flies up and right, like a slingshot.
            Assert.True(InGameState.entityList[9].Position.X > before.X + 100);
        }
    }
}
