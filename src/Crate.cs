/*
 * Simulates a pushable crate whose physics response lives in its collision handler. Each reported
 * contact can forward a button press, pass momentum to loose entities, bounce and damp the crate's
 * velocity, ride a moving platform or stacked crate, apply the separating displacement and puff
 * dust behind a pushing Actor. OnUpdate keeps the bounding box in step and recycles crates that
 * fall off the bottom.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace TheFactory
{
    public class Crate : Entity
    {
        /// <summary>
        /// Scratch vector shared by every crate and reused for momentum, dust velocity and the
        /// botAbove comparisons, so each use writes it before reading it.
        /// </summary>
        private static Vector2 temp; 

        public Crate(ref Texture2D preloadedTexture, float x, float y):base(ref preloadedTexture, x, y, false)
        {
            temp = Vector2.Zero;
        }

        public override void OnCollision(ushort otherIndex, ref Vector2 displacement)
        {
            //Determine what to do if a crate collides with other Entities
            if ((InGameState.entityList[otherIndex] is Button && displacement.Y < 0) || InGameState.entityList[otherIndex] is PButton)
            {
                //Activate button behavior on crate
                InGameState.entityList[otherIndex].OnCollision(index, ref displacement);

                // After pressing a button, which means resting on top and being pushed upward, the
                // crate loses half its X speed and all its vertical speed.
                velocity.X = velocity.X * 0.5f;
                velocity.Y = 0f;
            }

            //If collied with non-static object, lend momentum
            if (displacement.X != 0 && !InGameState.entityList[otherIndex].isFixed)
            {
                temp.Y = 0;
                // Passes on a quarter of the combined X speeds: this crate at 4 and the other at 0
                // gives the other +1.
                temp.X = (this.velocity.X + InGameState.entityList[otherIndex].velocity.X) * 0.25f;
                InGameState.entityList[otherIndex].offsetVelocity(temp);
            }

            if (displacement.Y != 0)
            {
                // Bounce on vertical contact: a Y speed of 6 becomes -3.
                velocity.Y = -velocity.Y * 0.5f;
            }

            //If velocity is extremely small, stop x momentum.
            if (velocity.X < 0.01 && velocity.X > -0.01)
            {
                // Speeds within ±0.01 snap to zero; otherwise each contact keeps 60% of the X
                // speed, so resting on the floor acts as friction.
                velocity.X = 0;
            }
            else
            {
                //Standard friction
                velocity.X = velocity.X * 0.6f;
            }

            //Special Case: moving platforms
            if (InGameState.entityList[otherIndex] is MovingPlatform)
            {
                if (displacement.Y != 0)
                {
                    this.setVelocity(ref InGameState.entityList[otherIndex].velocity);
                }
                else
                {
                    // On side contact, forwards a collision to the platform using index 0 (the
                    // entry botAbove measures) and a zero displacement.
                    InGameState.entityList[otherIndex].OnCollision(0, ref TheFactory.Zero);
                }
            }

            //Special case: two crates are in contact
            if (InGameState.entityList[otherIndex] is Crate)
            {
                // A positive Y means this crate is pushed down by the one above it, and that
                // vertical correction is dropped unless entity 0 stands over either crate.
                if (displacement.Y > 0 && !(((Crate)InGameState.entityList[otherIndex]).botAbove()) && !(this.botAbove()))
                {
                    //Allow X changes but not Y changes - use special unmovable crate logic
                    //Prevents glitches
                    displacement.Y = 0f;
                }

                if (this.position.Y < InGameState.entityList[otherIndex].Position.Y)
                {
                    //if this is above other crate, make it stickyyyyyyy
                    velocity.X = InGameState.entityList[otherIndex].velocity.X;
                }
            }

            // Must run after the crate-pair check so a zeroed vertical correction takes effect.
            // Because displacement is passed by ref, the caller also sees that change. The call
            // moves the position and the bounding box together.
            this.Move(ref displacement);

            //Dust Particle generation if on the move
            if (InGameState.entityList[otherIndex] is Actor && ((Actor)InGameState.entityList[otherIndex]).turnTimer == 0)
            {
                // One contact in five, while the Actor's turnTimer is zero, emits dust rising at
                // up to 0.75 per update.
                if (TheFactory.rand.Next(5) == 0)
                {
                    temp.X = 0;
                    temp.Y = (float)(-(TheFactory.rand.NextDouble() * 0.75));


                    if (((Actor)InGameState.entityList[otherIndex]).isFacingRight)
                    {
                        //generate left-side dust cloud
                        if (InGameState.dustParticlePool.Count == 0)
                        {
                            InGameState.particleList.Add(new DustParticle(ref InGameState.dustParticle, (int)(InGameState.entityList[otherIndex].Position.X + 6), (int)(InGameState.entityList[otherIndex].Position.Y + 54), 63, TheFactory.rand.Next(180), temp));
                        }
                        else
                        {
                            // Recycles the last pooled particle with lifespan 63 and velocity (0,
                            // temp.Y); taking it from the end keeps RemoveAt from shifting the
                            // list.
                            InGameState.dustParticlePool[InGameState.dustParticlePool.Count - 1].resetParticle(ref InGameState.dustParticle, 63, InGameState.entityList[otherIndex].Position.X + 6, InGameState.entityList[otherIndex].Position.Y + 54, 0f, temp.Y,2);
                            InGameState.particleList.Add(InGameState.dustParticlePool[InGameState.dustParticlePool.Count - 1]);
                            InGameState.dustParticlePool.RemoveAt(InGameState.dustParticlePool.Count - 1);
                        }
                    }
                    else
                    {
                         //generate right-side dust cloud
                        if (InGameState.dustParticlePool.Count == 0)
                        {
                            InGameState.particleList.Add(new DustParticle(ref InGameState.dustParticle, (int)(InGameState.entityList[otherIndex].Position.X + 56), (int)(InGameState.entityList[otherIndex].Position.Y + 54), 63, TheFactory.rand.Next(180), temp));
                        }
                        else
                        {
                            InGameState.dustParticlePool[InGameState.dustParticlePool.Count - 1].resetParticle(ref InGameState.dustParticle, 63, InGameState.entityList[otherIndex].Position.X + 56, InGameState.entityList[otherIndex].Position.Y + 54, 0, temp.Y, 2);
                            InGameState.particleList.Add(InGameState.dustParticlePool[InGameState.dustParticlePool.Count - 1]);
                            InGameState.dustParticlePool.RemoveAt(InGameState.dustParticlePool.Count - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when entity 0 is above this crate (its Y plus 56 is at least 10 pixels over the
        /// crate's top) and its 64-wide span overlaps the crate's 32-wide span. Crate at (100,200),
        /// entity at (60,130): 186 &lt;= 190, and neither 124 &lt; 100 nor 132 &lt; 60, so true. An
        /// entity at (30,130) gives 94 &lt; 100, so false.
        /// </summary>
        public bool botAbove()
        {
            temp.X = InGameState.entityList[0].Position.Y + 56;
            temp.Y = this.position.Y - 10;

            if (temp.X <= temp.Y)
            {
                temp.X = InGameState.entityList[0].Position.X + 64;
                temp.Y = this.position.X + 32;

                if (temp.X < position.X || temp.Y < InGameState.entityList[0].Position.X)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            else
            {
                return false;
            }

        }

        public override void OnUpdate()
        {
            // The box is synced before the wrap below, so a wrapped crate's box catches up on the
            // next call.
            boundingBox.Teleport(ref this.position);
            // Falling past Y 800 respawns the crate at -50 with no speed.
            if (this.position.Y > 800)
            {
                this.position.Y = -50;
                Stop();
            }

            // Rising past -50 clears all velocity.
            if (this.position.Y < -50)
            {
                Stop();
            }
        }
    }
}
