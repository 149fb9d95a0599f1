/*
 * An entity that snaps each update to the destination of the decal at index prey in
 * InGameState.decalList, sets State when either coordinate changed, and moves its bounding box to
 * the new position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    public class DecalFollower : Entity    //I don't know why we need this
    {
        /// <summary>
        /// Index into InGameState.decalList. It must be valid whenever OnUpdate runs.
        /// </summary>
        ushort prey = 0;

        public DecalFollower(ref Texture2D preloadedTexture, float x, float y, ushort prey)
            : base(ref preloadedTexture, x, y, true)
        {
            this.prey = prey;
        }
        public override void OnCollision(ushort otherIndex, ref Vector2 displacement)
        {
        }

        public override void OnUpdate()
        {
            if (position.X != InGameState.decalList[prey].decalDestination.X)
            {
                position.X = InGameState.decalList[prey].decalDestination.X;
                State = true;
            }
            if (position.Y != InGameState.decalList[prey].decalDestination.Y)
            {
                position.Y = InGameState.decalList[prey].decalDestination.Y;
                State = true;
            }
            // Runs every update, even when nothing moved.
            boundingBox.Teleport(ref position);
        }
    }
}
