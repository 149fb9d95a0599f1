/*
 * A single particle that moves, spins and fades over a fixed number of update ticks, then marks
 * itself inactive. Emitters either construct one or, when InGameState.genParticlePool holds a
 * spare, call resetGenParticle to reinitialise a recycled instance with the same values the
 * constructor takes. Update must run once per tick for lifeTimer to advance, and Draw renders the
 * sprite around its centre.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TheFactory
{
    class GenParticle : Particle
    {
        protected Vector2 direction;
        protected float speed;
        protected Vector2 acceleration;
        protected float rotationSpeed;
        protected bool gravity;
        protected float scale;

        public GenParticle(ref Texture2D texture, Vector2 decalDestination, Vector2 direction,
            float speed, ushort lifespan, Vector2 acceleration, float rotationSpeed, bool gravity, float scale, float rotation, byte background)
            : base(ref texture, (int)decalDestination.X, (int)decalDestination.Y, lifespan,
            new Vector2(direction.X * speed,
                        direction.Y * speed),
            rotation, background)
        {
            this.particleTexture = texture;
            this.position = decalDestination;

            this.lifeTimer = 0;
            this.particleColor = Color.White;

            this.direction = direction;
            this.speed = speed;
            this.lifespan = lifespan;

            this.acceleration = acceleration;
            this.rotationSpeed = rotationSpeed;
            this.gravity = gravity;

            this.scale = scale;
            this.rotation = rotation;

            this.background = background;

            // The origin is the texture's centre, so rotation and scale pivot around the middle of
            // the sprite rather than its top-left corner.
            origin.X = particleTexture.Width * 0.5f;
            origin.Y = particleTexture.Height * 0.5f;

            active = true;
        }

        public override void Update()
        {
            //make it gradually disappear by fading it out.
            this.lifeTimer++;
            if (this.lifeTimer >= this.lifespan)
            {
                active = false;
            }
            else
            {
                // The acceleration term grows with age: with acceleration.Y = 8, a particle 30
                // ticks old moves 8 * 30 / 60 = 4 extra pixels down this tick, on top of direction
                // times speed.
                position.X += direction.X * speed + acceleration.X * lifeTimer / 60; 
                position.Y += direction.Y * speed + acceleration.Y * lifeTimer / 60;

                rotation += rotationSpeed;

                if (gravity)
                {
                    // Gravity raises acceleration.Y by 0.01 each tick, and the age-scaled term
                    // above then multiplies that growing value.
                    acceleration.Y += 0.01f;
                }

                if (InGameState.AmbientLight != 0)
                {
                    // With ambient light the fade covers only the last 127 ticks, at 2 alpha per
                    // remaining tick. In the dark branch it covers only the last 25 ticks, at 10
                    // per tick, so 5 ticks left gives alpha 50.
                    if (2 * (lifespan - lifeTimer) < 255) //fail alpha will turn color black
                    {
                        particleColor = new Color(255, 255, 255, (byte)(2 * (lifespan - lifeTimer)));
                    }
                }
                else
                {
                    if (10 * (lifespan - lifeTimer) < 255) //fail alpha will turn color black
                    {
                        particleColor = new Color(255, 255, 255, (byte)(10 * (lifespan - lifeTimer)));
                    }
                }
            }
        }

        public override void Draw(ref SpriteBatch Batch)
        {
            Batch.Draw(particleTexture, position, null, particleColor, rotation, origin, scale, SpriteEffects.None, 0.01f);
        }

        public void resetGenParticle(ref Texture2D pText, float p_x, float p_y, float d_x, float d_y,
            float pSpeed, ushort pLifeSpan, float a_x, float a_y, float rot_speed, bool grav, float pScale, float rot, byte inBackground)
        {
            active = true;
            particleTexture = pText;
            lifeTimer = 0;
            particleColor = Color.White;

            position.X = p_x; position.Y = p_y;
            direction.X = d_x; direction.Y = d_y;
            speed = pSpeed;
            lifespan = pLifeSpan;

            acceleration.X = a_x; acceleration.Y = a_y;
            rotationSpeed = rot_speed;
            gravity = grav;
            scale = pScale;
            rotation = rot;

            // Origin is recomputed from the new texture because a recycled particle may have
            // carried a different sprite before.
            origin.X = pText.Width * 0.5f;
            origin.Y = pText.Height * 0.5f;

            background = inBackground;
        }
    }
}
