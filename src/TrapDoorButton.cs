/*
 * Door that slides 15 px per update while its trigger entity's State is true, up to one texture
 * width from its origin, and slides back when the State is false. The trigger is either a new
 * Button made by the first constructor or an existing entity index.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    class TrapDoorButton : Entity
    {
        private ushort triggeringButton;
        private Vector2 originalPosition;
        private bool slidesLeft;

        public TrapDoorButton(ref Texture2D up, ref Texture2D buttonUp, ref Texture2D buttonDown, float x, float y,
            float buttonX, float buttonY, bool goesLeft) : base(ref up, x, y, true)
        {
            // The Button is registered here and only its index is kept.
            this.triggeringButton = InGameState.AddEntity(new Button(ref buttonUp, ref buttonDown, buttonX, buttonY));
            originalPosition.X = x;
            originalPosition.Y = y;
            // The origin gets the 128, 16 widescreen offset.
            if (TheFactory.isWidescreen)
            {
                this.originalPosition.X += 128;
                this.originalPosition.Y += 16;
            }

            this.slidesLeft = goesLeft;
        }

        public TrapDoorButton(ref Texture2D up, float x, float y, bool goesLeft, ushort switch_num) :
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

            this.slidesLeft = goesLeft;
        }

        public override void OnUpdate()
        {
            // The box moves before position changes, so it trails the door by one update.
            boundingBox.Teleport(ref position);

            if (InGameState.entityList[triggeringButton].State)
            {
                if (slidesLeft)
                {
                    // The 15 px step can pass the limit. With origin 100 and width 64, the
                    // sequence 100, 85, … 40, 25 stops at 25, beyond the limit of 36.
                    if (position.X > originalPosition.X - this.entityTexture.Width)
                        position.X -= 15;
                }
                else
                {
                    if (position.X < originalPosition.X + this.entityTexture.Width)
                        position.X += 15;
                }
            }
            else if (slidesLeft)
            {
                // A door that slides left returns rightward until it reaches its origin again.
                if (position.X < originalPosition.X)
                    position.X += 15;
            }
            else if (position.X > originalPosition.X)
            {
                position.X -= 15;
            }
        }

        /// <summary>
        /// Empty, so contact has no effect on the door itself.
        /// </summary>
        public override void OnCollision(ushort otherIndex, ref Vector2 displacement) { }
    }
}
