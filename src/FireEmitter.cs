/*
 * Turns a fixed point into a fire source by queuing new fire particles on every update. Each
 * Update call spawns `intensity` particles at decalDestination, each with a random horizontal
 * speed and a random lifetime. A particle is reused from the end of InGameState.fireParticlePool
 * when one is available, and created only when the pool is empty; either way it ends up in
 * InGameState.particleList. Draw is empty, so the emitter itself renders nothing.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion
namespace TheFactory
{
    public class FireEmitter : Decal
    {
        /// <summary>
        /// Static, so it is shared by all emitters; its Y is only ever set to zero here.
        /// </summary>
        static Vector2 temp;
        short direction;
        Texture2D fireParticle;
        static byte i = 0;
        byte intensity;
        public FireEmitter(ref Texture2D fireParticleTexture, float x, float y, byte intensity, short direction, byte background)
        {
            this.direction = direction;
            this.fireParticle = fireParticleTexture;
            // Resetting the shared vector here also affects other emitters.
            temp = Vector2.Zero;
            this.inBackground = background;
            // The spawn point is shifted by 128 and 16 from the given coordinates.
            decalDestination = new Vector2(x + 128, y + 16);
            this.intensity = intensity;
        }
        public override void Update()
        {
            for (i = 0; i < intensity; i++)
            {
                // With direction 3 this gives an X speed in [0, 3); a negative direction sends
                // particles the other way.
                temp.X = direction * (float)TheFactory.rand.NextDouble();
                if (InGameState.fireParticlePool.Count == 0)
                {
                    // The lifetime from rand.Next(20) + 30 falls between 30 and 49.
                    InGameState.particleList.Add(new FireParticle(ref this.fireParticle, (int)decalDestination.X, (int)(decalDestination.Y), (ushort)(TheFactory.rand.Next(20) + 30), 0, temp, this.inBackground));
                }
                else
                {
                    // Takes the last pooled particle so that the RemoveAt below removes the end of
                    // the list and does not shift the other entries.
                    InGameState.fireParticlePool[InGameState.fireParticlePool.Count - 1].resetParticle(ref this.fireParticle, (ushort)(TheFactory.rand.Next(20) + 30), decalDestination.X, decalDestination.Y, temp.X, temp.Y, this.inBackground);
                    InGameState.particleList.Add(InGameState.fireParticlePool[InGameState.fireParticlePool.Count - 1]);
                    InGameState.fireParticlePool.RemoveAt(InGameState.fireParticlePool.Count - 1);
                }
            }
        }
        public override void Draw(ref SpriteBatch Batch)
        {
        }
    }
}
