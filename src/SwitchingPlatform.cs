#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion
namespace TheFactory
{
    class SwitchingPlatform : MovingPlatform
    {
        ushort switch_number;
        /// <summary>
        /// Starts false, so a switch that is already on at the first update counts as a rising edge
        /// and selects other_direction.
        /// </summary>
        bool last_state;
        short first_direction, other_direction;
        public SwitchingPlatform(ref Texture2D preTexture, float x, float y, float maxX, float maxY, float minX, float minY, short initial_direction, short otherDirection, ushort switch_num)
            : base(ref preTexture, x, y)
        {
            // Example without widescreen: position.X 100, minX 50, maxX 30 gives Min.X 50 and
            // Max.X 130. With widescreen both bounds move 128 further right, and the Y bounds move
            // 16 further down.
            if(TheFactory.isWidescreen)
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
            switch_number = switch_num;
            direction = first_direction = initial_direction;
            other_direction = otherDirection;
            // Codes 1 to 4 and -1 to -4 map to speed-2 velocities, and negating a code reverses
            // the vector (1 gives (-2,-2), -1 gives (2,2)). Any other code leaves velocity as the
            // base class set it.
            switch (direction)
            {
                case 1:
                    velocity.X = -2;
                    velocity.Y = -2;
                    break;
                case 2:
                    velocity.X = -2;
                    velocity.Y = 0;
                    break;
                case 3:
                    velocity.X = -2;
                    velocity.Y = 2;
                    break;
                case 4:
                    velocity.X = 0;
                    velocity.Y = 2;
                    break;
                case -1:
                    velocity.X = 2;
                    velocity.Y = 2;
                    break;
                case -2:
                    velocity.X = 2;
                    velocity.Y = 0;
                    break;
                case -3:
                    velocity.X = 2;
                    velocity.Y = -2;
                    break;
                case -4:
                    velocity.X = 0;
                    velocity.Y = -2;
                    break;
            }
        }
        public override void OnCollision(ushort otherIndex, ref Vector2 displacement)
        {
            // Crates and Actors do not flip or push the platform. Any other overlap with a nonzero
            // displacement reverses direction and moves the platform out by that displacement.
            if (!((InGameState.entityList[otherIndex] is Crate) || (InGameState.entityList[otherIndex] is Actor)))
                if (displacement.X != 0 || displacement.Y != 0)
                    direction *= -1;
            if (!((InGameState.entityList[otherIndex] is Actor) || (InGameState.entityList[otherIndex] is Crate)))
                Move(ref displacement);
        }

        public override void OnUpdate()
        {
            // Syncs the collision box to the current position before anything else runs this
            // update.
            boundingBox.Teleport(ref position);
            // Only the transition matters: direction is reassigned when State differs from last
            // frame, not on every frame the switch is held.
            if (InGameState.entityList[switch_number].State)
            {
                if (!last_state)
                    direction = other_direction;
            }
            if (!InGameState.entityList[switch_number].State)
            {
                if (last_state)
                    direction = first_direction;
            }
            last_state = InGameState.entityList[switch_number].State;
            // In this class, velocity is recomputed from direction only here and in the
            // constructor, so a direction set by the switch takes effect through this switch
            // statement.
            if (position.X < Min.X || position.X > Max.X || position.Y < Min.Y || position.Y > Max.Y)
            {
                // Set before the reversal so that the countdown below begins in this same update.
                timer = 50;
                direction *= -1;
                switch (direction)
                {
                    case 1:
                        velocity.X = -2;
                        velocity.Y = -2;
                        break;
                    case 2:
                        velocity.X = -2;
                        velocity.Y = 0;
                        break;
                    case 3:
                        velocity.X = -2;
                        velocity.Y = 2;
                        break;
                    case 4:
                        velocity.X = 0;
                        velocity.Y = 2;
                        break;
                    case -1:
                        velocity.X = 2;
                        velocity.Y = 2;
                        break;
                    case -2:
                        velocity.X = 2;
                        velocity.Y = 0;
                        break;
                    case -3:
                        velocity.X = 2;
                        velocity.Y = -2;
                        break;
                    case -4:
                        velocity.X = 0;
                        velocity.Y = -2;
                        break;
                }
                // One step with the reversed velocity brings the platform back toward its
                // rectangle.
                Move(ref velocity);
            }
            // Timer starts at 50 and is decremented in this same update, so Stop is called on 50
            // consecutive updates.
            if (timer > 0)
            {
                timer--;
                Stop();
            }
        }
    }
}
