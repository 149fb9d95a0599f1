/*
 * A sweat-drop emitter that follows InGameState.entityList[0], which must be an Actor. It sits 8
 * pixels to one side of that actor's centre and 28 pixels above it, and aims up and away from the
 * way the actor faces. While the actor is panicking it emits one GenParticle every eighth Update,
 * recycling from the pool when possible. When the actor turns, position, aim and spin glide
 * between the two mirrored setups instead of flipping at once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TheFactory
{
    public class RoboSweat : GenericParticleEmitter
    {
        /// <summary>
        /// 0 selects the facing-right setup and 1 the facing-left setup; values in between blend
        /// the two.
        /// </summary>
        protected float turnInterpolation;

        public RoboSweat(ref Texture2D particleTexture)
        {
            this.particleTexture = particleTexture;

            if ((InGameState.entityList[0] as Actor).isFacingRight)
            {
                decalDestination.X = (InGameState.entityList[0].center.X - 8);
                decalDestination.Y = InGameState.entityList[0].center.Y - 28;

                // 0.707106781 is 1/√2, so this is a unit vector pointing 45 degrees up and to the
                // left, away from a right-facing actor.
                direction.X = -0.707106781f;
                direction.Y = -0.707106781f;

                rotation = -(float)Math.PI / 3;
                rotationSpeed = -0.05f;

                turnInterpolation = 0.00f;
            }
            else
            {
                decalDestination.X = (InGameState.entityList[0].center.X + 8);
                decalDestination.Y = InGameState.entityList[0].center.Y - 28;

                direction.X = 0.707106781f;
                direction.Y = -0.707106781f;

                rotation = (float)Math.PI / 3;
                rotationSpeed = 0.05f;

                turnInterpolation = 1.00f;
            }

            density = 8;
            // 7.5 equals 60 / density. Because densityCounter is a whole number, the check in
            // Update first passes at 8, so one particle leaves every 8 updates.
            densityFrequency = 7.5f;
            speed = 2;
            chaos = 1.00f;
            // With a lifespan of 20, GenParticle fades from the first tick. In the dark branch, 19
            // remaining ticks give alpha 190; with ambient light, alpha is 38 or less.
            lifespan = 20;

            acceleration.X = 0;
            // GenParticle scales this by age / 60. On its first tick an unskewed drop moves about
            // 2 * -0.707 + 8 / 60 ≈ -1.28 pixels vertically before the downward pull takes over.
            acceleration.Y = 8;
            scale = 1.00f;

            gravity = true;
            inBackground = 2;
        }

        public override void Update()
        {
            // While the actor is not panicking nothing moves or spawns, and densityCounter keeps
            // its count until panicking resumes.
            if ((InGameState.entityList[0] as Actor).isPanicing)
            {
                if ((InGameState.entityList[0] as Actor).isFacingRight)
                {
                    decalDestination.X = (InGameState.entityList[0].center.X - 8);
                    decalDestination.Y = InGameState.entityList[0].center.Y - 28;

                    // Each update moves turnInterpolation 0.025 toward the current side's target,
                    // so a full turn takes 40 updates. During the turn, SmoothStep blends
                    // position, direction, rotation and spin, overwriting the plain offset set
                    // just above.
                    if (turnInterpolation > 0)
                    {
                        turnInterpolation -= 0.025f;
                        decalDestination.X = MathHelper.SmoothStep(InGameState.entityList[0].center.X - 8, InGameState.entityList[0].center.X + 8, turnInterpolation);
                        direction.X = MathHelper.SmoothStep(-0.707106781f, 0.707106781f, turnInterpolation);
                        direction.Y = -0.707106781f;

                        rotation = MathHelper.SmoothStep(-(float)Math.PI / 3, (float)Math.PI / 3, turnInterpolation);
                        rotationSpeed = MathHelper.SmoothStep(-0.05f, 0.05f, turnInterpolation);
                    }
                }
                else
                {
                    decalDestination.X = (InGameState.entityList[0].center.X + 8);
                    decalDestination.Y = InGameState.entityList[0].center.Y - 28;

                    if (turnInterpolation < 1)
                    {
                        turnInterpolation += 0.025f;
                        decalDestination.X = MathHelper.SmoothStep(InGameState.entityList[0].center.X - 8, InGameState.entityList[0].center.X + 8, turnInterpolation);
                        direction.X = MathHelper.SmoothStep(-0.707106781f, 0.707106781f, turnInterpolation);
                        direction.Y = -0.707106781f;

                        rotation = MathHelper.SmoothStep(-(float)Math.PI / 3, (float)Math.PI / 3, turnInterpolation);
                        rotationSpeed = MathHelper.SmoothStep(-0.05f, 0.05f, turnInterpolation);
                    }
                }

                densityCounter++;
                if (densityCounter >= densityFrequency)
                {
                    densityCounter = 0;

                    // With chaos 1 each component shifts by the difference of two random values,
                    // between -1 and 1. A facing-right drop's X therefore falls between about
                    // -1.71 and 0.29.
                    skewedDirection.X = direction.X
                        + chaos * (float)TheFactory.rand.NextDouble()
                        - chaos * (float)TheFactory.rand.NextDouble();

                    skewedDirection.Y = direction.Y
                        + chaos * (float)TheFactory.rand.NextDouble()
                        - chaos * (float)TheFactory.rand.NextDouble();

                    //Create a good 'ol particle with all the stuff we've defined so far.
                    if (InGameState.genParticlePool.Count == 0)
                    {
                        InGameState.particleList.Add(new GenParticle(ref particleTexture,
                            decalDestination,
                            skewedDirection,
                            speed,
                            lifespan,
                            acceleration,
                            rotationSpeed,
                            gravity,
                            scale,
                            rotation,
                            inBackground));
                    }
                    else
                    {
                        (InGameState.genParticlePool[InGameState.genParticlePool.Count - 1] as GenParticle).resetGenParticle(ref particleTexture,
                            decalDestination.X,
                            decalDestination.Y,
                            skewedDirection.X,
                            skewedDirection.Y,
                            speed,
                            lifespan,
                            acceleration.X,
                            acceleration.Y,
                            rotationSpeed,
                            gravity,
                            scale,
                            rotation,
                            inBackground);

                        InGameState.particleList.Add(InGameState.genParticlePool[InGameState.genParticlePool.Count - 1]);

                        InGameState.genParticlePool.RemoveAt(InGameState.genParticlePool.Count - 1);
                    }

                }
            }
        }

        /// <summary>
        /// The emitter draws nothing itself; its particles live in InGameState.particleList.
        /// </summary>
        public override void Draw(ref SpriteBatch Batch)
        {
        }
    }
}
