/*
 * A fixed floor or platform entity that kicks up dust when an Actor touches it. On a collision
 * with an Actor whose turnTimer is zero, it has a one-in-three chance per call of emitting one
 * dust particle at the actor's feet. The particle is taken from InGameState.dustParticlePool when
 * one is available and constructed otherwise, then added to InGameState.particleList.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    class Platform : Entity
    {
        /// <summary>
        /// A textbook decal/floor/platform.
        /// </summary>
        private static Vector2 temp;

        public Platform(ref Texture2D preloadedTexture, float x, float y)
            : base(ref preloadedTexture, x, y, true)
        {
            // temp is static and shared by every Platform, so each constructor zeroes it again.
            // Only its Y is written later, so X stays 0 for every dust particle built from it.
            temp.X = 0;
            temp.Y = 0;
        }

        public override void OnCollision(ushort otherIndex, ref Vector2 displacement)
        {
            if (InGameState.entityList[otherIndex] is Actor)
            {
                // Next(3) returns 0, 1 or 2, so a qualifying collision makes dust one time in
                // three. No dust is made while the actor's turnTimer is non-zero.
                if ((InGameState.entityList[otherIndex] as Actor).turnTimer == 0
                    && TheFactory.rand.Next(3) == 0)
                {
                    /// <summary>
                    /// Random upward velocity for the dust.
                    /// </summary>
                    temp.Y = (float)(-TheFactory.rand.NextDouble() * 0.75);

                    /// <summary>
                    /// Adjust the dust X-positions, based on the position and heading of the character. 
                    /// </summary>
                    if ((InGameState.entityList[otherIndex] as Actor).isFacingRight)
                    {
                        // Dust spawns 54 pixels below the actor's Position and 6 pixels right of
                        // it when facing right. When facing left the offset is 56 pixels, and that
                        // is the only difference between the two branches.
                        if (InGameState.dustParticlePool.Count == 0)
                        {
                            // Vector2 is a struct, so the new DustParticle receives a copy of
                            // temp, and later writes to the shared field do not reach it.
                            InGameState.particleList.Add(new DustParticle(ref InGameState.dustParticle,
                                (int)(InGameState.entityList[otherIndex].Position.X + 6),
                                (int)(InGameState.entityList[otherIndex].Position.Y + 54),
                                63,
                                TheFactory.rand.Next(180),
                                temp));
                        }
                        else
                        {
                            // A pooled dust particle is taken from the end of the list, so
                            // removing it shifts no other elements.
                            InGameState.dustParticlePool[InGameState.dustParticlePool.Count - 1].resetParticle(ref InGameState.dustParticle,
                                63,
                                InGameState.entityList[otherIndex].Position.X + 6,
                                InGameState.entityList[otherIndex].Position.Y + 54,
                                0,
                                temp.Y,
                                2);

                            // The Add must come before RemoveAt: both use index Count - 1, so
                            // removing first would make the Add pick a different particle.
                            InGameState.particleList.Add(InGameState.dustParticlePool[InGameState.dustParticlePool.Count - 1]);

                            InGameState.dustParticlePool.RemoveAt(InGameState.dustParticlePool.Count - 1);
                        }
                    }
                    else
                    {
                        if (InGameState.dustParticlePool.Count == 0)
                        {
                            InGameState.particleList.Add(new DustParticle(ref InGameState.dustParticle,
                                (int)(InGameState.entityList[otherIndex].Position.X + 56), 
                                (int)(InGameState.entityList[otherIndex].Position.Y + 54),
                                63,
                                TheFactory.rand.Next(180),
                                temp));
                        }
                        else
                        {
                            InGameState.dustParticlePool[InGameState.dustParticlePool.Count - 1].resetParticle(ref InGameState.dustParticle,
                                63,
                                InGameState.entityList[otherIndex].Position.X + 56,
                                InGameState.entityList[otherIndex].Position.Y + 54,
                                0,
                                temp.Y,
                                2);

                            InGameState.particleList.Add(InGameState.dustParticlePool[InGameState.dustParticlePool.Count - 1]);

                            InGameState.dustParticlePool.RemoveAt(InGameState.dustParticlePool.Count - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The platform never moves, so there is nothing to update.
        /// </summary>
        public override void OnUpdate()
        {
        }
    }
}
