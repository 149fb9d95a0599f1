using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    /// <summary>
    /// Lift that starts once when touched by an actor, runs until it passes maxY, then stays
    /// stopped for good.
    /// </summary>
    class Elevator : Entity
    {

        short direction; // up if positive, else down
        float maxY;
        bool moving;
        bool moved;

        // yes, I know, I could have made a mover class and elevator class inherit but this shit works
        public Elevator(ref Texture2D preTexture, float x, float y, float MaxY, bool IsFacingRight, byte anim_speed) 
            : base(ref preTexture, x, y, true) 
        {
            // setup some stuff (duh)
            maxY = MaxY;
            moving = false;
            // Direction comes from the target versus the start y, before the widescreen offset is
            // added to maxY.
            if (maxY > y)
            {
                direction = 1;
            }
            else
            {
                direction = -1;
            }
            // moving offset for widescreen ^^
            if (TheFactory.isWidescreen)
            {
                maxY += 16.0f;
            }
            
            isFacingRight = IsFacingRight;

            // animation
            animated = true;
            num_frames = 10; // hardcoded
            frame_height = (short)preTexture.Height;
            // Texture is a strip of 10 equal frames, so each frame is a tenth of the width.
            frame_width = (short)(preTexture.Width * 0.1); // 1 / num_frames (num frames is 10) 
            animation_speed = anim_speed;
            frame_source = new Rectangle(0, 0, frame_width, frame_height);

            boundingBox = new BoundingBox(frame_width, frame_height);
            boundingBox.Teleport(ref position);
        }

        // on event that another entity had collision with us, get that bitch
        public override void OnCollision(UInt16 otherIndex, ref Vector2 displacement)
        {
            // only start moving when the player collides. Kills slow (?) moving whilst player is on it
            if (InGameState.entityList[otherIndex] is Actor && !moving && !moved)
            {
                moving = true;
                GameState.playElevatorStartSound = true; // play start sound
                
            }
        }

        // overloaded collision, this function is needed for the collision at the bottom of the boundiing box
        public void ActorCollision()
        {
            // if the actor jumps of the top of the elevator, we should not move
            if (!moving && !moved)
            {
                // Covers contact at the underside of the box, which OnCollision does not handle;
                // like OnCollision, it starts only a lift that is neither moving nor done.
                moving = true;
                GameState.playElevatorStartSound = true; // play start sound
            }
        }
        
        public override void OnUpdate()
        {
            // The box follows the position every tick, so collisions use the latest position.
            boundingBox.Teleport(ref position);

            // do the actual elevator magic
            if (moving)
            {
                State = true;
                // make em go
                setVelocity(0.0f, this.direction); // up = positive

                // do a hard check for where we are
                if (direction < 0 && maxY > position.Y)
                {
                    moving = false;
                    moved = true; // you know
                }

                if (direction > 0 && maxY < position.Y)
                {
                    moving = false;
                    moved = true; // you know
                    // Only this branch requests the stop sound.
                    GameState.playElevatorStopSound = true; // play stop sound
                }

                if (animated)
                {
                    UpdateAnimatedFrame();
                }
            }
            else
            {
                // Velocity is cleared every idle tick, so nothing else keeps the lift drifting.
                Stop();
                State = false;
            }
        }

        public bool isMoving() { return moving; }
    }
}
