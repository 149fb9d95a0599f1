using System.Linq;
using Microsoft.Xna.Framework;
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
            for (int frame = 0; frame < 480; frame++)
            {
                state.Update();
                turned |= !robot.isFacingRight;
            }
            // The lift stops just above y 600 and the floor beside it is at 600, both shifted 16
            // down for widescreen; the robot is 56 high and walks at 2 a frame.
            Assert.InRange(robot.Position.Y + 56, 614f, 616f);
            Assert.Equal(0f, robot.velocity.Y);
            Assert.True(robot.Position.X > 128 + 150);
            Assert.True(turned);
        }
    }
}
