using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace TheFactory
{
    /// <summary>
    /// Visual representation of a particle
    /// Typically is used for feedback regarding background
    /// </summary>
    public class Particle
    {
        /// <summary>
        /// This static scratch value is shared by all particles and is only valid inside one Update
        /// call.
        /// </summary>
        protected static int temp;
        /// <summary>
        /// Store the particle's maximum life span
        /// </summary>
        protected ushort lifespan;
        /// <summary>
        /// Store the particle's current life timer
        /// </summary>
        protected ushort lifeTimer;
        /// <summary>
        /// Store the horizontal/vertical velocity ratios
        /// </summary>
        protected Vector2 velocity;
        /// <summary>
        /// Store the texture in the source
        /// </summary>
        protected Texture2D particleTexture;
        /// <summary>
        /// Store the position of the particle
        /// </summary>
        protected Vector2 position;
        /// <summary>
        /// Store the origin of rotation
        /// </summary>
        protected Vector2 origin;
        /// <summary>
        /// Store the current rotation
        /// </summary>
        protected float rotation;
        /// <summary>
        /// Store the current alpha value
        /// </summary>
        protected Color particleColor;

        /// <summary>
        /// 0 if infront of the player, else if behind of the player
        /// </summary>
        public byte background;
        /// <summary>
        /// Store whether this instance of the particle is currently in use
        /// </summary>
        public bool active;

        /// <summary>
        /// Construct a particle object with a supplied texture, position, lifetime, initial velocity, rotation, and background status.
        /// </summary>
        /// <param name="preloadedTexture">Texture used to represent the particle</param>
        /// <param name="x">X coordinate of the top-left of the particle</param>
        /// <param name="y">Y coordinate of the top-left of the particle</param>
        /// <param name="startLife">The length of the lifetime counter</param>
        /// <param name="initialVelocity">The velocity of the particle at inception</param>
        /// <param name="rotation">The rotation of the texture about its center</param>
        /// <param name="inBackground">Whether the particle should appear in front of (0) or behind the player</param>
        public Particle(ref Texture2D preloadedTexture, int x, int y, ushort startLife, Vector2 initialVelocity, float rotation, byte inBackground)
        {
            particleTexture = preloadedTexture;
            position = new Vector2(x, y);
            lifeTimer = 0;
            lifespan = startLife;
            velocity.X = initialVelocity.X;
            velocity.Y = initialVelocity.Y;
            particleColor = Color.White;
            this.rotation = rotation;
            origin.X = particleTexture.Width * 0.5f;
            origin.Y = particleTexture.Height * 0.5f;
            background = inBackground;
            active = true;
        }

        /// <summary>
        /// Increment lifespan, fade in/out
        /// </summary>
        public virtual void Update()
        {
            lifeTimer++;
            // A lifespan of 0 or 1 deactivates the particle on its first update.
            if (lifeTimer >= lifespan)
            {
                active = false;
            }
            else
            {
                if (InGameState.AmbientLight != 0)
                {
                    // With ambient light on, alpha is 2 per remaining tick, so fading starts in
                    // the last 127 ticks. For example, 50 ticks left gives alpha 100.
                    temp = 2 * (lifespan - lifeTimer);
                    if (temp < 255)
                    {
                        particleColor = new Color(255, 255, 255, (byte)(temp));
                    }
                }
                else
                {
                    // In darkness the fade is 10 per remaining tick and covers only the last 25
                    // ticks.
                    temp = 10 * (lifespan - lifeTimer);
                    if (temp < 255)
                    {
                        particleColor = new Color(255, 255, 255, (byte)(temp));
                    }
                }
            }
        }

        /// <summary>
        /// Draw the particle's texture at the designated origin
        /// </summary>
        public virtual void Draw(ref SpriteBatch Batch)
        {
            Batch.Draw(particleTexture, position, null, particleColor, rotation, origin, 1f, SpriteEffects.None, 0.01f);
        }

        /// <summary>
        /// Adjust the position of the particle relatively
        /// </summary>
        /// <param name="xAdj">X motion (positive for right direction)</param>
        /// <param name="yAdj">Y motion (positive for down direction)</param>
        public void Move(float xAdj, float yAdj)
        {
            position.X += xAdj;
            position.Y += yAdj;
        }

        /// <summary>
        /// Adjust the position of the particle using an external vector object
        /// </summary>
        /// <param name="displacement">Stores the x and y changes of the particle</param>
        public void Move(ref Vector2 displacement)
        {
            position.X += displacement.X;
            position.Y += displacement.Y;
        }

        /// <summary>
        /// Resets all relevant particle attributes, used for eventual recycling
        /// </summary>
        public virtual void resetParticle(ref Texture2D pTexture, ushort pLifeSpan, float p_x, float p_y, float v_x, float v_y, byte pBackground)
        {
            // Reset leaves rotation and origin alone. The origin stays centered on the texture
            // given to the constructor.
            active = true;
            particleTexture = pTexture;
            lifespan = pLifeSpan;
            lifeTimer = 0;
            position.X = p_x;
            position.Y = p_y;
            velocity.X = v_x;
            velocity.Y = v_y;
            particleColor = Color.White;
            background = pBackground;
        }
    }
}
