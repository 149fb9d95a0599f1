/*
 * Vertical version of TrapDoorButton. The texture is rotated 90°, and the box swaps width and
 * height and sits one texture height left of position. While the trigger is on, the door moves 15
 * px per update along Y up to one texture width. When slidesDown is true it moves toward smaller
 * Y, and it returns to the origin when the trigger is off.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    class VertTrapDoorButton : Entity
    {
        private ushort triggeringButton;
        private Vector2 originalPosition;
        private bool slidesDown;

        public VertTrapDoorButton(ref Texture2D up, float x, float y, bool goesDown, ushort switch_num) :
            base(ref up, x, y, true)
        {
            this.triggeringButton = switch_num;
            originalPosition.X = x;
            originalPosition.Y = y;
            if (TheFactory.isWidescreen)
            {
                this.originalPosition.X += 128;
                this.originalPosition.Y += 16;
            }

            this.slidesDown = goesDown;
            this.Rotation = MathHelper.ToRadians(90);
            // Dimensions are swapped to match the rotated image.
            boundingBox = new BoundingBox(up.Height, up.Width);
            boundingBox.Teleport(originalPosition.X - up.Height, originalPosition.Y);
        }

        public override void OnUpdate()
        {
            // The box is re-placed before this update's move, so it lags one step.
            boundingBox.Teleport(position.X - this.entityTexture.Height, position.Y);

            if (InGameState.entityList[triggeringButton].State)
            {
                if (slidesDown)
                {
                    // The limit uses texture width because that is the door's length along Y once
                    // rotated.
                    if (position.Y > originalPosition.Y - this.entityTexture.Width)
                        position.Y -= 15;
                }
                else
                {
                    if (position.Y < originalPosition.Y + this.entityTexture.Width)
                        position.Y += 15;
                }
            }
            else if (slidesDown)
            {
                if (position.Y < originalPosition.Y)
                    position.Y += 15;
            }
            else if (position.Y > originalPosition.Y)
            {
                position.Y -= 15;
            }
        }

        public override void OnCollision(ushort otherIndex, ref Vector2 displacement) { }


    }
}
