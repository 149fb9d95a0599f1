using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    class AnimatedDecal: Decal
    {
        /// <summary>
        /// Store the top left coordinate of the decal's source
        /// </summary>
        protected Rectangle frame_source;
        /// <summary>
        /// Store the number of frames in the decal's main texture
        /// </summary>
        protected byte num_frames;
        protected byte frame_timer;

        public AnimatedDecal(ref Texture2D preloadedTexture, int x, int y, float iScale, float iRotation, byte num_frames, byte InBackground) :
            base(ref preloadedTexture, x, y, iScale, iRotation, InBackground)
        {
            this.num_frames = num_frames;
            // The first frame is column 23. If there are fewer than 24 frames, the first advance
            // wraps to 0. Integer division drops leftover pixels, and num_frames 0 throws.
            frame_source = new Rectangle((preloadedTexture.Width / num_frames) * 23, 0, preloadedTexture.Width / num_frames, preloadedTexture.Height);
        }

        /// <summary>
        /// Go to the next frame in the animation (sprite sheet)
        /// </summary>
        public void UpdateAnimatedFrame()
        {
            frame_timer++;
            // The frame advances on every third call.
            if (frame_timer == 3)
            {
                frame_source.X += frame_source.Width;
                if (frame_source.X > decalTexture.Width - frame_source.Width)
                    frame_source.X = 0;
                frame_timer = 0;
            }
        }

        public override void Update()
        {
            this.UpdateAnimatedFrame();
        }

        /// <summary>
        /// Draw the animated part of the decal
        /// </summary>
        /// <param name="Batch">The primary spriteBatch of the game that draws to the device</param>
        public override void Draw(ref SpriteBatch Batch)
        {
            if (inBackground == 0)
            {
                // The origin is Vector2.Zero, so unlike the base decal, decalDestination is the
                // top-left corner. Both layers use depth 0.5.
                Batch.Draw(decalTexture, decalDestination, frame_source, Color.DarkGray, rotation,
                    Vector2.Zero, scale, SpriteEffects.None, 0.5f);
            }
            else
            {
                Batch.Draw(decalTexture, decalDestination, frame_source, Color.White, rotation,
                    Vector2.Zero, scale, SpriteEffects.None, 0.5f);
            }
        }
    }
}
