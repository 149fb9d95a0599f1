/*
 * Shows an animated decal only while the level timer is between an on tick and an off tick, both
 * inclusive. During that window each Update steps the frame and slides the drawn position toward a
 * destination, one axis at a time, at a fixed velocity. Outside the window the decal is marked
 * inactive. Draw reads the flag set by the last Update, so Update must run first for a change to
 * show in the same frame. Frames are equal-width horizontal slices of one texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    public class TimedDecal : Decal
    {
        // time in ticks between decals changing visibility
        private uint onTime;
        private uint offTime;

        // frame info
        private byte num_frames;
        byte frame_timer;
        byte frame_speed;

        // where to move
        private short destX;
        private short destY;
        /// <summary>
        /// Written only by Update and read only by Draw; false until the first Update that falls
        /// inside the window.
        /// </summary>
        bool active;
        bool reversed;


        Rectangle frame_source;
        Vector2 velocity;

        // modified constructor w/ frames (animated), non-repeating
        public TimedDecal(ref Texture2D preloadedTexture, short x, short y, short destX, short destY, Vector2 speed, byte num_frames, uint turnOnTime, uint turnOffTime, bool isReversed, byte frame_speed, byte InBackground)
            : base(ref preloadedTexture, x, y, 1f, 0f, InBackground)
        {
            this.num_frames = num_frames;
            // Frame width uses integer division: a 100 px texture with 3 frames gives 33 px
            // slices. A num_frames of zero throws a DivideByZeroException here.
            frame_source = new Rectangle(0, 0, preloadedTexture.Width / num_frames, preloadedTexture.Height);

            // init shit'
            onTime = turnOnTime;
            offTime = turnOffTime;
            active = false;
            reversed = isReversed;
            this.frame_speed = frame_speed;

            // offset for widescreen
            if (TheFactory.isWidescreen)
            {
                // In widescreen only the destination is shifted, by 128 horizontally and 16
                // vertically.
                this.destX = (short)(destX + 128);
                this.destY = (short)(destY + 16);
            }
            else
            {
                this.destX = destX;
                this.destY = destY;
            }

            velocity = speed;
        }

        // overloaded decal constructor ^^ (only animated)
        public TimedDecal(ref Texture2D preloadedTexture, short x, short y, short destX, short destY, Vector2 speed, byte num_frames, uint turnOnTime, uint turnOffTime, bool isReversed, byte frame_speed, float scale, float rotation, byte InBackground)
            : base(ref preloadedTexture, x, y, scale, rotation, InBackground)
        {
            this.num_frames = num_frames;
            frame_source = new Rectangle(0, 0, preloadedTexture.Width / num_frames, preloadedTexture.Height);

            onTime = turnOnTime;
            offTime = turnOffTime;
            active = false;
            reversed = isReversed;
            this.frame_speed = frame_speed;

            if (TheFactory.isWidescreen)
            {
                this.destX = (short)(destX + 128);
                this.destY = (short)(destY + 16);
            }
            else
            {
                this.destX = destX;
                this.destY = destY;
            }

            velocity = speed;
        }

        // update animations, if any
        public void UpdateAnimatedFrame()
        {
            // Counts calls since the last frame change; a frame_speed of 0 or 1 advances the frame
            // on every call.
            frame_timer++;
            if (frame_timer >= frame_speed)
            {
                frame_source.X += frame_source.Width;
                // Wraps to the first frame when the next slice would start past the last full
                // slice. For example, with a 100 px texture and 25 px frames, X goes 0, 25, 50,
                // 75, then 100 > 75 resets it to 0.
                if (frame_source.X > decalTexture.Width - frame_source.Width)
                {
                    frame_source.X = 0;
                }
                frame_timer = 0;
            }
        }

        public override void Update()
        {
            // if activated, move that shit!
            if (InGameState.levelTimer >= onTime && InGameState.levelTimer <= offTime)
            {
                // update animated frame
                UpdateAnimatedFrame();

                // handle movement
                if ((velocity.X > 0 && decalDestination.X < destX) || (velocity.X < 0 && decalDestination.X > destX))
                {
                    // An axis moves only while its velocity points toward the destination, so a
                    // zero velocity never moves. The step is not clamped, so it can overshoot:
                    // starting at X 0 with destX 10 and velocity 4, X becomes 4, 8, 12 and then
                    // stops.
                    decalDestination.X += velocity.X;
                }
                if ((velocity.Y > 0 && decalDestination.Y < destY) || (velocity.Y < 0 && decalDestination.Y > destY))
                {
                    decalDestination.Y += velocity.Y;
                }
                active = true;
            }
            else
            {
                active = false;
            }
        }


        public override void Draw(ref SpriteBatch Batch)
        {
            // only draw when it's on/active
            if (active)
            {
                // reversed mirrors the frame horizontally. An inBackground of 0 tints it DarkGray
                // and any other value draws it untinted. Every branch draws at layer depth 0.5.
                if (reversed)
                {
                    // draw animated decal
                    if (inBackground == 0)
                    {
                        Batch.Draw(decalTexture, decalDestination, frame_source, Color.DarkGray, rotation, Vector2.Zero, scale, SpriteEffects.FlipHorizontally, 0.5f);
                    }
                    else
                    {
                        Batch.Draw(decalTexture, decalDestination, frame_source, Color.White, rotation, Vector2.Zero, scale, SpriteEffects.FlipHorizontally, 0.5f);
                    }
                }
                else
                {
                    if (inBackground == 0)
                    {
                        Batch.Draw(decalTexture, decalDestination, frame_source, Color.DarkGray, rotation, Vector2.Zero, scale, SpriteEffects.None, 0.5f);
                    }
                    else
                    {
                        Batch.Draw(decalTexture, decalDestination, frame_source, Color.White, rotation, Vector2.Zero, scale, SpriteEffects.None, 0.5f);
                    }
                }

            }
        }
    }
}
