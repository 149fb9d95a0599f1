/*
 * Entity that patrols a box around its start. A direction code selects one of eight velocities of
 * 2 px per axis. Leaving the box negates the code, which reverses the motion, and pauses the
 * platform for 35 updates. Animation frames run forward or backward according to the velocity's
 * sign. A collision undoes the last step.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    public class MovingPlatform : Entity
    {
        /// <summary>
        /// Negating the code reverses the velocity: 1 is (-2,-2) and -1 is (2,2), 2 is (-2,0) and
        /// -2 is (2,0), 3 is (-2,2) and -3 is (2,-2), 4 is (0,2) and -4 is (0,-2). Any other value
        /// leaves velocity unchanged.
        /// </summary>
        protected short direction;
        protected Vector2 Min;
        protected Vector2 Max;
        /// <summary>
        /// Updates left in the pause after a bounce.
        /// </summary>
        protected byte timer;

        /// <summary>
        /// This constructor leaves animation, range and direction at their defaults.
        /// </summary>
        public MovingPlatform(ref Texture2D preloadedTexture, float x, float y) :
            base(ref preloadedTexture, x, y, true) { }
        public MovingPlatform(ref Texture2D preloadedTexture, float x, float y, short initialDirection,
            float minX, float maxX, float minY, float maxY) : base(ref preloadedTexture, x, y, true)
        {
            animated = true;
            num_frames = 6;
            frame_height = (byte)preloadedTexture.Height;
            // The texture is six equal horizontal frames. The byte casts cap frame size at 255 px.
            frame_width = (byte)(preloadedTexture.Width / num_frames);
            animation_speed = 1;
            frame_source = new Rectangle(0, 0, frame_width, frame_height);

            // Bounds are absolute. Example: position.X 300 with minX 50 and maxX 100 gives
            // 250–400, or 378–528 with the widescreen offset of 128.
            if (TheFactory.isWidescreen)
            {
                Min.X = position.X - minX + 128;
                Min.Y = position.Y - minY + 16;

                Max.X = position.X + maxX + 128;
                Max.Y = position.Y + maxY + 16;
            }
            else
            {
                Min.X = position.X - minX;
                Min.Y = position.Y - minY;

                Max.X = position.X + maxX;
                Max.Y = position.Y + maxY;
            }
            direction = initialDirection;

            // The box is sized to one frame, not to the whole strip.
            boundingBox = new BoundingBox(frame_width, frame_height);
            boundingBox.Teleport(ref position);
        }

        /// <summary>
        /// Steps back by the current velocity and stops. The next OnUpdate resets velocity from
        /// direction, so motion resumes the same way.
        /// </summary>
        public override void OnCollision(ushort otherIndex, ref Vector2 displacement) 
        {
            this.position.X += -this.velocity.X;
            this.position.Y += -this.velocity.Y;
            this.velocity.X = 0;
            this.velocity.Y = 0;
        }

        public override void OnUpdate()
        {
            if (this.velocity.X > 0 || this.velocity.Y < 0)
            {
                UpdateAnimatedFrame();
            }
            else if (this.velocity.X < 0 || this.velocity.Y > 0)
            {
                UpdateAnimatedFrameReverse();
            }
            boundingBox.Teleport(ref position);

            // On leaving the box the code is negated, the velocity is flipped and Move is called
            // with it, and a 35-update pause starts.
            if (position.X < Min.X || position.X > Max.X || position.Y < Min.Y || position.Y > Max.Y)
            {
                timer = 35;

                direction *= -1;
                this.velocity.X *= -1;
                this.velocity.Y *= -1;
                Move(ref this.velocity);
            }

            switch (direction)
            {
                case 1:
                    this.velocity.X = -2;
                    this.velocity.Y = -2;
                    break;
                case 2:
                    this.velocity.X = -2;
                    this.velocity.Y = 0;
                    break;
                case 3:
                    this.velocity.X = -2;
                    this.velocity.Y = 2;
                    break;
                case 4:
                    this.velocity.X = 0;
                    this.velocity.Y = 2;
                    break;
                case -1:
                    this.velocity.X = 2;
                    this.velocity.Y = 2;
                    break;
                case -2:
                    this.velocity.X = 2;
                    this.velocity.Y = 0;
                    break;
                case -3:
                    this.velocity.X = 2;
                    this.velocity.Y = -2;
                    break;
                case -4:
                    this.velocity.X = 0;
                    this.velocity.Y = -2;
                    break;
            }
            // Stop runs after velocity was set, so the platform holds still for this update and
            // the next 34.
            if (timer > 0)
            {
                timer--;
                this.Stop();
            }


        }

    }
}
