using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TheFactory.Tests
{
    public class BoundingBoxTests
    {
        [Fact]
        public void OverlapIsPushedOutAlongTheShorterAxis()
        {
            BoundingBox left = new BoundingBox(new Vector2(0, 0), 32, 32);
            BoundingBox right = new BoundingBox(new Vector2(30, 10), 32, 32);
            Vector2 push;
            BoundingBox.getMinimumCollisionDistance(left, right, out push);
            Assert.Equal(new Vector2(-2, 0), push);
        }
    }
}
