/*
 * Decal that moves by a fixed velocity each update and wraps around a region spanning -100 to 1200
 * horizontally and -100 to 900 vertically.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    class MovingDecal : Decal
    {
        Vector2 velocity;

        public MovingDecal(ref Texture2D preloadedTexture, int x, int y, Vector2 speed, byte InBackground) :
            base(ref preloadedTexture, x, y, InBackground)
        {
            velocity = speed;
        }

        /// <summary>
        /// Same as the first constructor but also sets the rotation.
        /// </summary>
        public MovingDecal(ref Texture2D preloadedTexture, int x, int y, Vector2 speed, float rot, byte InBackground) :
            base(ref preloadedTexture, x, y, InBackground)
        {
            this.rotation = rot;
            velocity = speed;
        }

        public override void Update()
        {
            this.Move(ref velocity);
            // Leaving one side jumps to the other. For example, X 1202 becomes -100 and X -101
            // becomes 1200, and the same happens vertically at -100 and 900.
            if (decalDestination.X > 1200)
                decalDestination.X = -100;
            if (decalDestination.X < -100)
                decalDestination.X = 1200;

            if (decalDestination.Y < -100)
                decalDestination.Y = 900;
            if (decalDestination.Y > 900)
                decalDestination.Y = -100; 

            base.Update();
        }
    }
}
