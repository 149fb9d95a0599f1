using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    /// <summary>
    /// A door that slides sideways while a given pair of buttons is pressed, and slides back once they are released.
    /// </summary>
    class TwoTrapDoorButton : Entity
    {
        /// <summary>
        /// Index in Entity List of the button to look out for.
        /// </summary>
        private ushort triggeringButton1;
        /// <summary>
        /// Index in the entity list of the second button; the door opens only while both buttons
        /// report State as true.
        /// </summary>
        private ushort triggeringButton2;

        /// <summary>
        /// Coordinates at which to leave the door alone.
        /// </summary>
        Vector2 originalPosition;

        /// <summary>
        /// When the right button is pressed, the door can either slide left...
        /// </summary>
        bool slidesLeft;

        /// <summary>
        /// The two button indices are used unchecked as entity list indices on every update, so
        /// they must point at entities that exist for the life of the door.
        /// </summary>
        public TwoTrapDoorButton(ref Texture2D up, float x, float y, bool goesLeft, ushort button1, ushort button2)
            : base(ref up, x, y, true)
        {
            triggeringButton1 = button1;
            triggeringButton2 = button2;

            originalPosition.X = x;
            originalPosition.Y = y;

            // The closed position gets the same widescreen offset (128 across, 16 down) that the
            // moved door has to line up with, so that the door settles back on the spot where it
            // is drawn.
            if (TheFactory.isWidescreen)
            {
                originalPosition.X += 128;
                originalPosition.Y += 16;
            }

            slidesLeft = goesLeft;
        }

        public override void OnUpdate()
        {
            //Helps us position the outline decently
            this.boundingBox.Teleport(ref position);

            /// <summary>
            /// Needs to check each frame whether both buttons are pressed. If they are, slide the door open;
            /// otherwise slide it back to its original position (unless it already is in its right place).
            /// </summary>
            if (InGameState.entityList[triggeringButton1].State && InGameState.entityList[triggeringButton2].State)
            {
                //Slide Left
                if (slidesLeft)
                {
                    // Opening travel is one texture width. With a 64 pixel door at original X 300,
                    // it stops once X reaches 236 or less. Because the 15 pixel steps do not
                    // divide 64 evenly, it can stop up to 14 pixels past that point.
                    if (position.X > originalPosition.X - entityTexture.Width)
                    {
                        position.X -= 15;
                    }
                }
                //Slide Right
                else
                {
                    if (position.X < originalPosition.X + entityTexture.Width)
                    {
                        position.X += 15;
                    }
                }
            }
            else
            {
                //Slide right to close
                if (slidesLeft)
                {
                    // Closing also moves in 15 pixel steps and can overshoot the original X by up
                    // to 14 pixels. Any later change to the opening step size should keep this in
                    // mind.
                    if (position.X < originalPosition.X)
                    {
                        position.X += 15;
                    }
                }
                //Slide left to close
                else
                {
                    if (position.X > originalPosition.X)
                    {
                        position.X -= 15;
                    }
                }
            }
        }

        /// <summary>
        /// The door reacts to nothing that touches it. It is moved only by the button states.
        /// </summary>
        public override void OnCollision(ushort otherIndex, ref Vector2 displacement)
        {
        }
    }
}
