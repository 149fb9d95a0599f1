/*
 * Builds levels through GameContent and steps their InGameState directly, with no game loop. The
 * tests check that every level loads in each of its modes, that level one's robot follows its
 * route, that the intro's lift animation cycles through its whole strip, and that burst particles
 * spawn at their emitter. The levels share static lists, so each test rebuilds its level before
 * reading them.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace TheFactory.Tests
{
    public class LevelTests
    {
        [Fact]
        public void EveryLevelBuildsInEveryModeItHas()
        {
            for (byte level = 0; level <= 10; level++)
            {
                // Level 0 is built only in mode 0, and levels 1 to 10 in modes 0, 1 and 2, which
                // makes 31 builds.
                for (byte mode = 0; mode <= (level == 0 ? 0 : 2); mode++)
                {
                    InGameState state = GameContent.Build(level, mode);
                    // The exit check reads entity 1001 and the backdrop pass reads decal 1.
                    Assert.True(InGameState.entityList.ContainsKey(1001), "level " + level + " mode " + mode);
                    Assert.True(InGameState.decalList.Count >= 2);
                    state.Update();
                }
            }
        }

        [Fact]
        public void LevelOneRobotRidesItsLiftUpAndWalksTheFloorTurningAtTheLedge()
        {
            InGameState state = GameContent.Build(1, 0);
            Entity robot = InGameState.entityList[0];
            bool turned = false;
            // 480 frames is eight seconds at the game's 60 frames a second, enough for the robot
            // to ride the lift and walk.
            for (int frame = 0; frame < 480; frame++)
            {
                state.Update();
                // The robot only has to face left on some frame, so the test records any turn
                // rather than checking the final facing.
                turned |= !robot.isFacingRight;
            }
            // The lift stops just above y 600 and the floor beside it is at 600, both shifted 16
            // down for widescreen; the robot is 56 high and walks at 2 a frame.
            Assert.InRange(robot.Position.Y + 56, 614f, 616f);
            Assert.Equal(0f, robot.velocity.Y);
            Assert.True(robot.Position.X > 128 + 150);
            Assert.True(turned);
        }

        [Fact]
        public void IntroLiftStripShowsEachOfItsTenFramesInTurn()
        {
            GameContent.Build(0, 0);
            Texture2D strip = GameContent.Texture("AnimatedElevator");
            TimedDecal lift = InGameState.decalList.OfType<TimedDecal>().First(decal => Play.Field<Texture2D>(decal, "decalTexture") == strip);
            InGameState.levelTimer = 1000;
            HashSet<int> shown = new HashSet<int>();
            // Twenty updates must land on every frame of the strip and on no other offset, because
            // the set of sources shown is compared with all ten offsets.
            for (int tick = 0; tick < 20; tick++)
            {
                lift.Update();
                shown.Add(Play.Field<Rectangle>(lift, "frame_source").X);
            }
            // Frame i starts at i times the strip width over 10; for example, frame 3 of a
            // 640-wide strip starts at x 192.
            Assert.Equal(Enumerable.Range(0, 10).Select(frame => frame * strip.Width / 10), shown.OrderBy(x => x));
        }

        [Fact]
        public void BurstParticlesStartAtTheirEmitter()
        {
            GameContent.Build(1, 0);
            // A densityFrequency below 1 is how this test picks out a burst emitter among the
            // level's decals.
            GenericParticleEmitter burst = InGameState.decalList.OfType<GenericParticleEmitter>().First(emitter => Play.Field<float>(emitter, "densityFrequency") < 1);
            // The particle list is cleared first, so every particle checked comes from this one
            // Update.
            InGameState.particleList.Clear();
            burst.Update();
            Assert.NotEmpty(InGameState.particleList);
            Assert.All(InGameState.particleList, particle => Assert.Equal(burst.decalDestination, Play.Field<Vector2>(particle, "position")));
        }
    }
}
