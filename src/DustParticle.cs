/*
 * Moves a dust particle each update under a light gravity: upward speed decays by 0.025 per
 * update, but downward speed grows by only 0.005, so particles drift slowly down.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    class DustParticle : Particle
    {
        public DustParticle(ref Texture2D preloadedTexture, int x, int y, UInt16 startLife, float rotation, Vector2 initialVelocity)
            : base(ref preloadedTexture, x, y, startLife, initialVelocity, rotation, 2)
        {
        }

        public override void Update()
        {
            if (velocity.Y < 0)
            {
                velocity.Y += 0.025f;
            }
            else
            {
                velocity.Y += 0.005f;
            }
            Move(ref velocity);
            base.Update();
        }
    }
}
