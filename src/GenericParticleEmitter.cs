using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TheFactory
{
    /// <summary>
    /// When a particle has a desired effect à la the Godzilla screaming effect, declare this class with the needed parameters.
    /// 
    /// You'll be less effort and much more control at the same time.
    /// </summary>
    public class GenericParticleEmitter : Decal
    {
        /// <summary>
        /// Used to create the chaos, randomly giving course instructions and calls for the individual particles to recalculate
        /// their direction.
        /// </summary>
        protected static Vector2 skewedDirection;

        /// <summary>
        /// Mainly used to calculate each particle velocities by multiplication
        /// </summary>
        protected Vector2 direction;

        /// <summary>
        /// Cached for particle spawning
        /// </summary>
        protected Texture2D particleTexture;

        /// <summary>
        /// Particle emission count per second.
        /// </summary>
        protected byte density;
        /// <summary>
        /// These hold the emission timing. densityFrequency is the number of frames per particle,
        /// worked out as 60 / density. For example, a density of 8 gives 7.5 frames per particle,
        /// and a density of 120 gives 0.5.
        /// </summary>
        protected byte densityCounter;
        protected float densityFrequency;
        protected float densityAccumulator;

        /// <summary>
        /// Multiplier on each component of the velocity
        /// </summary>
        protected float speed;

        /// <summary>
        /// Can be used to create Godzilla's effect.
        /// </summary>
        protected float chaos;

        /// <summary>
        /// Gonna need this, since we're creating objects of the Particle class itself and managing them with the list.
        /// </summary>
        protected ushort lifespan;

        /// <summary>
        /// Acceleration vector applied to all particles
        /// </summary>
        protected Vector2 acceleration;

        /// <summary>
        /// Rotation per tick
        /// </summary>
        protected float rotationSpeed;

        /// <summary>
        /// Should particles all be pulled towards the center of the earth?
        /// </summary>
        protected bool gravity;

        /// <summary>
        /// This is for subclasses that set every field themselves. RoboSweat does this and has to
        /// set densityFrequency to agree with density.
        /// </summary>
        protected GenericParticleEmitter() { }

        /// <summary>
        /// Constructor for an emitter applying no gravity, turning, or acceleration, and using the raw sprite.
        /// </summary>
        public GenericParticleEmitter(ref Texture2D particleTexture, float x, float y, float emissionAngle, byte particleDensity, float initialSpeed, float chaos, ushort lifespan, byte background)
        {
            this.particleTexture = particleTexture;

            this.decalDestination = new Vector2(x, y);
            // The emission angle is in radians. Y is negated because screen Y points down, so an
            // angle of π/2 emits straight up.
            this.direction = new Vector2((float)Math.Cos(emissionAngle),
                -(float)Math.Sin(emissionAngle));

            this.density = particleDensity;
            // A density of 0 makes this value infinite, and an infinite frequency means the
            // counter never reaches it.
            this.densityFrequency = 60f / density;
            this.speed = initialSpeed;
            this.chaos = chaos;
            this.lifespan = lifespan;
            this.inBackground = background;

            this.acceleration = Vector2.Zero;
            this.rotationSpeed = 0;
            this.gravity = false;
        }

        public GenericParticleEmitter(ref Texture2D particleTexture, float x, float y, float emissionAngle, byte particleDensity, float initialSpeed, float chaos, ushort lifespan, bool affectedByGravity, byte background)
        {
            this.particleTexture = particleTexture;

            this.decalDestination = new Vector2(x, y);
            this.direction = new Vector2((float)Math.Cos(emissionAngle),
                -(float)Math.Sin(emissionAngle));

            this.density = particleDensity;
            this.densityFrequency = 60f / density;
            this.speed = initialSpeed;
            this.chaos = chaos;
            this.lifespan = lifespan;
            this.gravity = affectedByGravity;
            this.inBackground = background;

            //Empty vector
            this.acceleration = Vector2.Zero;
            this.rotationSpeed = 0;
        }

        /// <summary>
        /// Constructor for a complex emissionline :)
        /// </summary>
        public GenericParticleEmitter(ref Texture2D particleTexture, float x, float y, float emissionAngle, byte particleDensity, float initialSpeed, float chaos, ushort lifespan, Vector2 accelerationPerTick, float rotationPerTick, float spriteScale, bool affectedByGravity, byte background)
        {
            this.particleTexture = particleTexture;

            this.decalDestination = new Vector2(x, y);
            this.direction = new Vector2((float)Math.Cos(emissionAngle),
                -(float)Math.Sin(emissionAngle));

            this.density = particleDensity;
            this.densityFrequency = 60f / density;
            this.speed = initialSpeed;
            this.chaos = chaos;
            this.lifespan = lifespan;

            this.acceleration = accelerationPerTick;
            this.rotationSpeed = rotationPerTick;
            this.scale = spriteScale;

            this.gravity = affectedByGravity;
            this.inBackground = background;
        }

        public override void Update()
        {
            // When the frequency is at least 1 frame per particle, the emitter emits at most one
            // particle per frame.
            if (densityFrequency >= 1)
            {
                densityCounter++;
                // The byte counter is compared with a float. With 7.5, emission happens on the 8th
                // frame, so the real rate is rounded down, to 7.5 emissions per second instead of
                // 8.
                if (densityCounter >= densityFrequency)
                {
                    densityCounter = 0;

                    // Each axis gets a jitter equal to chaos times the difference of two uniform
                    // samples. This gives a triangular spread over (-chaos, chaos) that peaks at
                    // zero.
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
            //More than one particle per frame
            else
            {
                densityCounter++;

                // In the burst mode the accumulator walks in steps of densityFrequency up to the
                // frame count. With 0.5, two particles come out each frame.
                while (densityAccumulator < densityCounter)
                {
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

                    densityAccumulator += densityFrequency;
                }

                // After every 60 frames the counter and the accumulator are both reset together,
                // so the counter stays inside the byte range and the two stay in step.
                if (densityCounter >= 60)
                {
                    densityCounter = 0;
                    densityAccumulator = 0;
                }
            }
        }

        /// <summary>
        /// The emitter draws nothing itself. Its particles are drawn through the particle list.
        /// </summary>
        public override void Draw(ref SpriteBatch Batch)
        {
        }
    }
}
