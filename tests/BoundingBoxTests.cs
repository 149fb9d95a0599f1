/*
 * Checks the BoundingBox collision helpers on 32 by 32 boxes: how deep an overlap is pushed out,
 * where touching edges count, and how the slide variant weighs a narrow side overlap against a
 * shorter vertical one. The assembly attribute runs the test classes one at a time, because the
 * level tests share static game state through GameContent and InGameState.
 */
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TheFactory.Tests
{
    public class BoundingBoxTests
    {
        /// <summary>
        /// Returns the push that getMinimumCollisionDistance gives for the first box against the
        /// second, with both boxes 32 square at the given positions.
        /// </summary>
        static Vector2 Push(float x, float y, float otherX, float otherY)
        {
            Vector2 push;
            BoundingBox.getMinimumCollisionDistance(new BoundingBox(new Vector2(x, y), 32, 32), new BoundingBox(new Vector2(otherX, otherY), 32, 32), out push);
            return push;
        }

        [Fact]
        public void OverlapIsPushedOutAlongTheShorterAxis()
        {
            // The box at (0,0) overlaps the one at (30,10) by 2 across and 22 down, so it moves 2
            // left. The box at (10,29) overlaps the one at (0,0) by 22 across and 3 down, so it
            // moves 3 down.
            Assert.Equal(new Vector2(-2, 0), Push(0, 0, 30, 10));
            Assert.Equal(new Vector2(0, 3), Push(10, 29, 0, 0));
            // A tie keeps the X push.
            Assert.Equal(new Vector2(-4, 0), Push(0, 0, 28, 28));
        }

        [Fact]
        public void TouchingEdgesCollideWithoutAPushAndApartBoxesDoNot()
        {
            BoundingBox box = new BoundingBox(new Vector2(0, 0), 32, 32);
            BoundingBox touching = new BoundingBox(new Vector2(32, 0), 32, 32);
            Assert.True(BoundingBox.checkCollision(ref box, touching));
            // Edges that meet at x 32 count as a collision but need no push, and boxes half a
            // pixel apart miss. A rectangle that touches only the corner at (32,32) collides,
            // while one ending at x -1 does not.
            Assert.Equal(Vector2.Zero, Push(0, 0, 32, 0));
            Assert.False(BoundingBox.checkCollision(ref box, new BoundingBox(new Vector2(32.5f, 0), 32, 32)));
            Assert.True(BoundingBox.checkCollision(box, new Rectangle(32, 32, 10, 10)));
            Assert.False(BoundingBox.checkCollision(box, new Rectangle(-11, 0, 10, 10)));
        }

        [Fact]
        public void SlidePrefersSmallSideOverlapsOverShorterVerticalOnes()
        {
            Vector2 push;
            BoundingBox held = new BoundingBox(new Vector2(0, 0), 32, 32);
            // The overlaps here are 5 across and 3 down, and the 5-wide side push still wins. With
            // the box at x 25 the overlap is 7 wide and loses to the 3 down.
            BoundingBox.getMinimumSlideDistance(held, new BoundingBox(new Vector2(27, 29), 32, 32), out push);
            Assert.Equal(new Vector2(-5, 0), push);
            BoundingBox.getMinimumSlideDistance(held, new BoundingBox(new Vector2(25, 29), 32, 32), out push);
            Assert.Equal(new Vector2(0, -3), push);
        }
    }
}
