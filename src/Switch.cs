/*
 * Two-state entity toggled by colliding Actors. An Actor moving left turns it off, and any other
 * Actor turns it on. The sound flag is raised only when the state actually changes. Each update
 * steps the animation one frame toward the first frame when off or the last when on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    class Switch : Entity
    {
        public Switch(ref Texture2D switch_tex, float x, float y) : this(ref switch_tex, x, y, false) { }

        public Switch(ref Texture2D switch_tex, float x, float y, bool initialState) :
            base(ref switch_tex, x, y, true)
        {
            animated = true;
            State = initialState;
            // The texture is a strip of ten frames. The box covers only the bottom 7.5% of the
            // height, placed 92.5% down, so only the base triggers it.
            frame_source = new Rectangle(0, 0, (int)(switch_tex.Width * 0.1f), switch_tex.Height);
            boundingBox = new BoundingBox(switch_tex.Width * (0.1f), switch_tex.Height * (0.075f));
            // In widescreen both the box and the position get the 128, 16 offset.
            if (TheFactory.isWidescreen)
            {
                boundingBox.Teleport(position.X + 128, position.Y + (switch_tex.Height * (0.925f)) + 16);
                position.X += 128;
                position.Y += 16;
            }
            else
            {
                boundingBox.Teleport(position.X, position.Y + (switch_tex.Height * (0.925f)));
            }
        }

        public override void OnCollision(ushort otherIndex, ref Vector2 displacement)
        {
            if (InGameState.entityList[otherIndex] is Actor)
            {
                // A horizontal velocity of exactly zero counts as moving right and turns the
                // switch on.
                if (InGameState.entityList[otherIndex].velocity.X < 0)
                {
                    if (State)
                        GameState.playSwitchSound = true;
                    State = false;
                }
                else
                {
                    if (!State)
                        GameState.playSwitchSound = true;
                    State = true;
                }
            }
        }

        public override void OnUpdate()
        {
            if (!State)
            {
                // One frame per update, so a full swing across ten frames takes nine updates.
                if (frame_source.X > 0)
                {
                    frame_source.X -= frame_source.Width;
                }
            }
            else if (frame_source.X < entityTexture.Width - frame_source.Width)
            {
                frame_source.X += frame_source.Width;
            }
        }
    }
}
