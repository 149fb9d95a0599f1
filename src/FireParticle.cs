/*
 * Particle that rises each Update by lowering its vertical velocity by 0.15, while its horizontal
 * speed halves, for example 4, 2, 1, 0.5 over three frames.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    class FireParticle : Particle
    {
        public FireParticle(ref Texture2D preloadedTexture, int x, int y, ushort startLife,
            float rotation, Vector2 initialVelocity, byte background) : 
            base(ref preloadedTexture, x, y, startLife, initialVelocity, rotation, background) { }

        public override void Update()
        {
            velocity.Y -= 0.15f;
            velocity.X *= 0.5f;

            this.Move(ref velocity);

            base.Update();
        }
    }
}
