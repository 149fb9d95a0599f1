/*
 * Drives a self-walking character. Each update it advances its animation and probes the space
 * ahead of and below it with small boxes. It turns back at walls and at ledges, steps up onto low
 * obstacles, and plays a fall animation when nothing is under it. OnCollision notifies switches,
 * buttons, platforms, crates and elevators, and sets the onElevator and onMovingObject flags that
 * the next OnUpdate consumes and clears. The walk lengths between recent turns decide whether the
 * actor panics, which speeds it up and swaps its sprites. Draw then picks one sheet by priority
 * from the state the update left.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    public class Actor : Entity
    {
        bool onElevator;
        bool onMovingObject;
        bool upHit;
        bool downHit;
        bool groundHit;
        bool frontHit;
        bool oldGroundHit;
        public bool isPanicing;
        public bool looking;
        /// <summary>
        /// True while the start-of-fall sequence is shown, played forward when leaving the ground
        /// and backward after landing; Draw then uses startFallTexture.
        /// </summary>
        bool startEndAnim;
        /// <summary>
        /// Shared by every Actor: the facing of the last actor to finish a normal update, which
        /// each new actor starts with.
        /// </summary>
        static bool lastDirection = true;
        /// <summary>
        /// Counts down the turn animation, from 51 for a normal turn or 41 for a panicked one;
        /// while above zero the actor is held still.
        /// </summary>
        public byte turnTimer;
        /// <summary>
        /// Airborne updates, capped at 10; the fall animation only starts at 10, so brief gaps
        /// under the feet don't trigger it.
        /// </summary>
        public byte fallTimer;
        /// <summary>
        /// Delay before lookFrame advances; it is reset to 1, so the idle animation moves one frame
        /// every other update.
        /// </summary>
        public byte lookTimer;
        /// <summary>
        /// 0, 1 or 2, choosing the look, blink or think sheet in Draw.
        /// </summary>
        public byte look_choice;

        Vector2 tempPosition;
        Rectangle turnFrame, startFallFrame, loopFallFrame, lookFrame;
        /// <summary>
        /// Top edge of the highest entity touching upCheck in the current scan; it starts at 2000
        /// so that any real top is smaller.
        /// </summary>
        float upDistance;

        Texture2D waitingTexture, walkingTexture, turningTexture, panicTurnTexture, blinkTexture, startFallTexture, fallLoopTexture, lookTexture, panicWalkTexture, thinkTexture;

        BoundingBox groundCheck, upCheck, turnCheck, downCheck, frontCheck;

        /// <summary>
        /// Walk lengths (rollTime) before each of the last turns, at most 5 entries, averaged to
        /// decide panic.
        /// </summary>
        List<ushort> turnHistory;

        /// <summary>
        /// rollTime counts animation updates since the last turn; panicTemp holds the history sum
        /// and then its average.
        /// </summary>
        UInt16 rollTime, panicTemp;

        public Actor(ref Texture2D walkTexture, ref Texture2D waitTexture, ref Texture2D turnTexture, ref Texture2D startDropTexture, ref Texture2D fallingLoopTexture, ref Texture2D lookingTexture, ref Texture2D blinkingTexture, ref Texture2D panicWalkTex, ref Texture2D panicTurnTex, ref Texture2D think, float x, float y)
            : base(ref walkTexture, x, y, false)
        {
            this.lightRange = 275;
            oldGroundHit = groundHit;
            turningTexture = turnTexture;
            waitingTexture = waitTexture;
            walkingTexture = walkTexture;
            startFallTexture = startDropTexture;
            fallLoopTexture = fallingLoopTexture;
            lookTexture = lookingTexture;
            panicWalkTexture = panicWalkTex;
            panicTurnTexture = panicTurnTex;
            blinkTexture = blinkingTexture;
            thinkTexture = think;
            this.animated = true;
            // The walk sheet is one row of 29 equal frames, so a frame is a 29th of its width.
            num_frames = 29;
            frame_height = (Int16)walkTexture.Height;
            frame_width = (Int16)(walkTexture.Width / num_frames);
            animation_speed = 1;
            frame_source = new Rectangle(0, 0, frame_width, frame_height);
            boundingBox = new BoundingBox(position, frame_width, frame_height);

            // Probe boxes given as width then height. groundCheck spans the feet, and frontCheck
            // spans the full height beside the body. turnCheck covers the upper 38 rows of that
            // strip and upCheck the 18 below it, so both lie inside frontCheck.
            groundCheck = new BoundingBox(frame_width - 2, 5);
            upCheck = new BoundingBox(3, 18);
            downCheck = new BoundingBox(40, 30);
            turnCheck = new BoundingBox(16, 38);
            frontCheck = new BoundingBox(16, 56);
            turnCheck.Teleport(position.X + frame_width, position.Y);
            upCheck.Teleport(position.X + frame_width, position.Y + turnCheck.height);
            downCheck.Teleport(position.X + frame_width, position.Y + frame_height);
            frontCheck.Teleport(position.X + frame_width, position.Y);
            onElevator = false;
            isFacingRight = lastDirection;
            turnTimer = 0;
            fallTimer = 0;

            // Frames per sheet: 25 turn, 10 start-fall, 18 fall-loop and 30 look; the blink and
            // think sheets are drawn with lookFrame too.
            turnFrame = new Rectangle(0, 0, turningTexture.Width / 25, turningTexture.Height);
            startFallFrame = new Rectangle(0, 0, startFallTexture.Width / 10, startFallTexture.Height);
            loopFallFrame = new Rectangle(0, 0, fallLoopTexture.Width / 18, fallLoopTexture.Height);
            lookFrame = new Rectangle(0, 0, lookTexture.Width / 30, lookTexture.Height);

            looking = false;
            lookTimer = 0;

            rollTime = 0;
            turnHistory = new List<ushort>(5);

            isPanicing = false;
        }

        /// <summary>
        /// displacement is the shift that separates this actor from entity otherIndex; a nonzero Y
        /// part means contact from above or below.
        /// </summary>
        public override void OnCollision(ushort otherIndex, ref Vector2 displacement)
        {
            if (InGameState.entityList[otherIndex] is Switch || InGameState.entityList[otherIndex] is Button)
            {
                // Only a negative Y shift, which moves the actor upward onto the switch or button,
                // forwards the contact to it.
                if (displacement.Y < 0)
                {
                    InGameState.entityList[otherIndex].OnCollision(this.index, ref displacement);
                }
            }
            if (InGameState.entityList[otherIndex] is Platform || InGameState.entityList[otherIndex] is Crate)
            {
                // Platforms and crates are notified with TheFactory.Zero instead of the actor's
                // displacement.
                InGameState.entityList[otherIndex].OnCollision(this.index, ref TheFactory.Zero);
            }
            if (displacement.Y != 0)
            {
                if (InGameState.entityList[otherIndex] is Elevator)
                {
                    // A stopped elevator is triggered through ActorCollision; a moving one sets
                    // onElevator, so that OnUpdate holds the actor still.
                    if (InGameState.entityList[otherIndex].velocity == Vector2.Zero)
                    {
                        (InGameState.entityList[otherIndex] as Elevator).ActorCollision();
                    }
                    if ((InGameState.entityList[otherIndex] as Elevator).isMoving())
                    {
                        onElevator = true;
                        entityTexture = waitingTexture;
                    }
                }
                if (InGameState.entityList[otherIndex].velocity != Vector2.Zero)
                {
                    if (InGameState.entityList[otherIndex] is MovingPlatform || InGameState.entityList[otherIndex] is OnOffPlatform || InGameState.entityList[otherIndex] is OnOffPositionedPlatform || InGameState.entityList[otherIndex] is SwitchingPlatform)
                    {
                        // The actor only counts as riding when the platform moves in its facing
                        // direction or vertically; in either case it takes the platform's
                        // velocity.
                        if (isFacingRight && InGameState.entityList[otherIndex].velocity.X > 0 ||
                            !isFacingRight && InGameState.entityList[otherIndex].velocity.X < 0 || InGameState.entityList[otherIndex].velocity.Y != 0)
                        {
                            onMovingObject = true;
                            entityTexture = waitingTexture;
                        }
                        velocity = InGameState.entityList[otherIndex].velocity;
                    }

                }
                // Vertical speed is cleared on any vertical contact, including the Y speed just
                // copied from a platform.
                velocity.Y = 0;
            }
            if (displacement.Y != 0 || displacement.X != 0)
            {
                Move(ref displacement);
            }
            if (InGameState.entityList[otherIndex] is Elevator || InGameState.entityList[otherIndex] is MovingPlatform || InGameState.entityList[otherIndex] is OnOffPlatform || InGameState.entityList[otherIndex] is OnOffPositionedPlatform || InGameState.entityList[otherIndex] is SwitchingPlatform)
            {
                // The Y speed was cleared above, so a descending platform would leave the actor
                // behind; the 2-unit nudge keeps it in contact.
                if (InGameState.entityList[otherIndex].velocity.Y > 0)
                {
                    this.position.Y = this.position.Y + 2;
                }
            }
        }

        /// <summary>
        /// The riding, turning and elevator branches skip all probing and steering; only the last
        /// branch walks, turns and tracks falling.
        /// </summary>
        public override void OnUpdate()
        {
            if (turnTimer > 0)
            {
                UpdateTurnAnimationFrame();
            }
            else
            {
                UpdateAnimatedFrame();
                rollTime++;
            }
            boundingBox.Teleport(ref position);

            if (onMovingObject)
            {
                // Landing on a moving object rewinds the start-fall frames one step per update and
                // holds the actor until frame 0 is reached.
                if (startFallFrame.X > 0)
                {
                    startFallFrame.X -= startFallFrame.Width;
                    startEndAnim = true;
                    this.StopX();
                }
                else if (startEndAnim)
                {
                    startEndAnim = false;
                }
                // Cleared every update, so the riding state lasts only while OnCollision keeps
                // setting it.
                onMovingObject = false;
            }
            else if (turnTimer > 0)
            {
                this.StopX();
            }
            else if (onElevator)
            {
                this.StopX(); onElevator = false;
            }
            else
            {
                // Averages the history once it has at least 3 entries: for 30, 40 and 50 the sum
                // is 120 and the average 40, which is below 45, so the actor panics.
                panicTemp = 0;
                for (byte i = 0; i < turnHistory.Count; ++i)
                {
                    panicTemp += turnHistory[i];
                }
                if (turnHistory.Count > 2)
                {
                    panicTemp /= (UInt16)turnHistory.Count;
                    if (panicTemp < 45)
                        isPanicing = true;
                    else
                        isPanicing = false;
                }
                // Walking sheets are swapped in every update here, undoing the waitingTexture set
                // while riding.
                if (entityTexture != walkingTexture && !isPanicing)
                {
                    entityTexture = walkingTexture;
                    frame_source.Height = walkingTexture.Height;
                }
                else if (isPanicing)
                {
                    entityTexture = panicWalkTexture;
                    frame_source.Height = panicWalkTexture.Height;
                }
                // frontCheck sits just beyond the leading side. The 40-wide downCheck below the
                // feet starts 32 units inside the body, so it reaches 8 units past the leading
                // edge to find floor ahead.
                if (isFacingRight)
                {
                    frontCheck.Teleport(position.X + frame_width, position.Y);
                    downCheck.Teleport(position.X + frame_width - 32, position.Y + frame_height);
                }
                else
                {
                    frontCheck.Teleport(position.X - frontCheck.width, position.Y);
                    downCheck.Teleport(position.X - downCheck.width + 32, position.Y + frame_height);
                }
                groundCheck.Teleport(position.X + 1, position.Y + frame_height);
                oldGroundHit = groundHit;
                // Hits are rebuilt from scratch every scan; oldGroundHit keeps last update's
                // ground result for UpdateFallingAnimation.
                upHit = false; downHit = false; groundHit = false; frontHit = false;
                upDistance = 2000;
                foreach (Entity entity in InGameState.entityList.Values)
                {
                    if (this != entity)
                    {
                        if (!frontHit)
                        {
                            // frontHit stays set once true; any entity that reaches turnCheck or
                            // upCheck also overlaps frontCheck, so scan order doesn't matter.
                            if (BoundingBox.checkCollision(ref frontCheck, entity.boundingBox))
                            {
                                frontHit = true;
                            }
                        }
                        if (frontHit)
                        {
                            if (isFacingRight)
                            {
                                turnCheck.Teleport(position.X + frame_width, position.Y);
                                upCheck.Teleport(position.X + frame_width, position.Y + turnCheck.height);
                            }
                            else
                            {
                                turnCheck.Teleport(position.X - turnCheck.width, position.Y);
                                upCheck.Teleport(position.X - upCheck.width, position.Y + turnCheck.height);
                            }
                            // A wall at body height: record the walk length (dropping the oldest
                            // of 5), reverse, and start a 51- or 41-update turn.
                            if (BoundingBox.checkCollision(ref turnCheck, entity.boundingBox))
                            {
                                if (turnHistory.Count >= 5)
                                    turnHistory.RemoveAt(0);
                                turnHistory.Add(rollTime);
                                rollTime = 0;
                                if (isFacingRight)
                                {
                                    isFacingRight = false;
                                }
                                else
                                {
                                    isFacingRight = true;
                                }
                                if (isPanicing)
                                    turnTimer = 41;
                                else
                                    turnTimer = 51;
                                UpdateTurnAnimationFrame();
                                // Ends the update early, so ground handling, speed and
                                // lastDirection wait until the turn finishes.
                                return;
                            }
                            else
                            {
                                if (BoundingBox.checkCollision(ref upCheck, entity.boundingBox))
                                {
                                    // Keeps the smallest top, i.e. the highest obstacle, since Y
                                    // grows downward.
                                    if (entity.boundingBox.min.Y < upDistance)
                                    {
                                        upDistance = entity.boundingBox.min.Y;
                                    }
                                    upHit = true;
                                }
                            }
                        }
                        if (!downHit)
                        {
                            if (BoundingBox.checkCollision(ref downCheck, entity.boundingBox))
                            {
                                downHit = true;
                            }
                        }
                        if (!groundHit)
                        {
                            if (BoundingBox.checkCollision(ref groundCheck, entity.boundingBox))
                            {
                                groundHit = true;
                            }
                        }
                    }
                }
                if (groundHit)
                {
                    fallTimer = 0;
                    if (startFallFrame.X > 0)
                    {
                        startFallFrame.X -= startFallFrame.Width;
                        startEndAnim = true;
                        this.StopX();
                    }
                    else if (startEndAnim)
                    {
                        startEndAnim = false;
                    }
                    if (upHit)
                    {
                        // Steps the actor up onto the obstacle: with a top at 400 and a frame
                        // height of 64, Y becomes 336.
                        position.Y = upDistance - frame_height;
                        velocity.Y = 0;
                    }
                    else if (!downHit)
                    {
                        // There is ground under the feet but none ahead, so the actor turns at the
                        // ledge. This uses the same bookkeeping as a wall turn but does not
                        // return, so the speed below is already set for the new direction.
                        if (turnHistory.Count >= 5)
                            turnHistory.RemoveAt(0);
                        turnHistory.Add(rollTime);
                        rollTime = 0;
                        if (isFacingRight)
                        {
                            isFacingRight = false;
                        }
                        else
                        {
                            isFacingRight = true;
                        }
                        if (isPanicing)
                            turnTimer = 41;
                        else
                            turnTimer = 51;
                        UpdateTurnAnimationFrame();
                    }
                    // When calm and on the first walk frame, the actor has a 1 in 50 chance per
                    // update to start one of three idle animations.
                    if (!looking && !isPanicing && frame_source.X == 0)
                    {
                        if (TheFactory.rand.Next(50) == 1)
                        {
                            looking = true;
                            look_choice = (byte)TheFactory.rand.Next(3);
                            lookFrame.X = 0;
                            // Starting at 2 holds the first frame one update longer than the rest.
                            lookTimer = 2;
                        }
                    }
                    if (looking)
                    {
                        if (lookTimer <= 0)
                        {
                            lookFrame.X += lookFrame.Width;
                            lookTimer = 1;
                        }
                        else
                            lookTimer--;
                        // Ends once the frame passes the last of the 30 look frames, after about
                        // 60 updates.
                        if (lookFrame.X >= lookTexture.Width)
                        {
                            looking = false;
                        }
                    }
                    // Panicked actors walk at 3 units per update, calm ones at 2.
                    if (isPanicing)
                    {
                        if (isFacingRight)
                            velocity.X = 3;
                        else
                            velocity.X = -3;
                    }
                    else if (isFacingRight)
                    {
                        velocity.X = 2;
                    }
                    else
                    {
                        velocity.X = -2;
                    }
                }
                else
                {
                    if (fallTimer < 10)
                    {
                        fallTimer++;
                    }
                    if (fallTimer == 10)
                    {
                        UpdateFallingAnimation();
                    }
                }
                // An actor that falls below 1050 reappears above the top at -50 with no vertical
                // speed.
                if (position.Y > 1050)
                {
                    velocity.Y = 0;
                    position.Y = -50;
                }
                lastDirection = isFacingRight;
            }
        }

        /// <summary>
        /// Sheets are chosen in priority order: turning, then falling or landing, then idle look,
        /// then panic walk, then normal walk.
        /// </summary>
        public override void Draw(ref SpriteBatch batch)
        {
            center.X = position.X + (frame_width * 0.5f);
            center.Y = position.Y + (frame_height * 0.5f);
            if (turnTimer != 0)
            {
                // The panic turn sheet is drawn at 90% scale and 12 units to the left.
                if (isPanicing && !onMovingObject && !onElevator)
                {
                    tempPosition.Y = position.Y;
                    if (isFacingRight)
                    {
                        tempPosition.X = position.X - 12;
                        batch.Draw(panicTurnTexture, tempPosition, turnFrame, Color.White, 0, Vector2.Zero, 0.9f, SpriteEffects.FlipHorizontally, 0.1f);
                    }
                    else
                    {
                        tempPosition.X = position.X - 12;
                        batch.Draw(panicTurnTexture, tempPosition, turnFrame, Color.White, 0, Vector2.Zero, 0.9f, SpriteEffects.None, 0.1f);
                    }
                }
                else
                {
                    if (isFacingRight)
                    {
                        // Turn sheets are flipped when isFacingRight is true, the opposite of
                        // every other sheet; isFacingRight already holds the direction being
                        // turned to.
                        batch.Draw(turningTexture, position, turnFrame, Color.White, 0, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 0.1f);
                    }
                    else
                    {
                        batch.Draw(turningTexture, position, turnFrame, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
                    }
                }
            }
            else if (groundHit == false && fallTimer == 10 || startEndAnim == true)
            {
                // This is reached after 10 airborne updates, or while the start-fall sequence
                // plays, including its rewind after landing; these sheets are drawn 16 units
                // higher.
                tempPosition.X = position.X;
                tempPosition.Y = position.Y - 16;
                if (startEndAnim)
                {
                    if (isFacingRight)
                    {
                        batch.Draw(startFallTexture, tempPosition, startFallFrame, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
                    }
                    else
                    {
                        batch.Draw(startFallTexture, tempPosition, startFallFrame, Color.White, 0, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 0.1f);
                    }
                }
                else
                {
                    if (isFacingRight)
                    {
                        batch.Draw(fallLoopTexture, tempPosition, loopFallFrame, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
                    }
                    else
                    {
                        batch.Draw(fallLoopTexture, tempPosition, loopFallFrame, Color.White, 0, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 0.1f);
                    }
                }
            }
            else if (looking)
            {
                // Idle sheets are drawn 8 units higher and all share lookFrame.
                tempPosition.X = position.X;
                tempPosition.Y = position.Y - 8;
                if (look_choice == 0)
                {
                    if (isFacingRight)
                    {
                        batch.Draw(lookTexture, tempPosition, lookFrame, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
                    }
                    else
                    {
                        batch.Draw(lookTexture, tempPosition, lookFrame, Color.White, 0, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 0.1f);
                    }
                }
                else if (look_choice == 1)
                {
                    if (isFacingRight)
                    {
                        batch.Draw(blinkTexture, tempPosition, lookFrame, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
                    }
                    else
                    {
                        batch.Draw(blinkTexture, tempPosition, lookFrame, Color.White, 0, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 0.1f);
                    }
                }
                else
                {
                    if (isFacingRight)
                    {
                        batch.Draw(thinkTexture, tempPosition, lookFrame, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
                    }
                    else
                    {
                        batch.Draw(thinkTexture, tempPosition, lookFrame, Color.White, 0, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 0.1f);
                    }
                }
            }
            else if (isPanicing && !onElevator && !onMovingObject)
            {
                // Panic walk frames are drawn 8 units higher than normal walking.
                tempPosition.X = position.X;
                tempPosition.Y = position.Y - 8;
                if (isFacingRight)
                {
                    batch.Draw(entityTexture, tempPosition, frame_source, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
                }
                else
                {
                    batch.Draw(entityTexture, tempPosition, frame_source, Color.White, 0, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 0.1f);
                }
            }
            else
            {
                if (isFacingRight)
                {
                    batch.Draw(entityTexture, position, frame_source, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
                }
                else
                {
                    batch.Draw(entityTexture, position, frame_source, Color.White, 0, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 0.1f);
                }
            }
        }

        /// <summary>
        /// Called once per airborne update after fallTimer reaches 10. It plays the 10-frame start
        /// sequence once, then cycles the fall loop.
        /// </summary>
        void UpdateFallingAnimation()
        {
            if (looking)
            {
                looking = false;
            }
            if (startFallFrame.X < startFallTexture.Width)
            {
                // If the previous update was grounded, both sequences restart from their first
                // frame.
                if (oldGroundHit == true)
                {
                    loopFallFrame.X = 0;
                    startFallFrame.X = 0;
                }
                else
                {
                    startFallFrame.X += startFallFrame.Width;
                }
                if (!startEndAnim)
                {
                    startEndAnim = true;
                }
            }
            else
            {
                loopFallFrame.X += loopFallFrame.Width;
                // Wraps to 0 once the frame gets within 8 units of the sheet's width.
                if (loopFallFrame.X >= fallLoopTexture.Width - 8)
                {
                    loopFallFrame.X = 0;
                }
                // Clearing this makes Draw switch from the start sheet to the loop sheet.
                if (startEndAnim)
                {
                    startEndAnim = false;
                }
            }
        }

        /// <summary>
        /// Advances one turn step per call. For a normal turn the timer goes from 51 to 50 on the
        /// first call, which sets frame 0. The frame then advances on each even value from 48 down
        /// to 2, giving 24 steps, so the last frame drawn is the 25th. A panicked turn goes from 41
        /// to 40, and 19 steps reach the 20th frame.
        /// </summary>
        void UpdateTurnAnimationFrame()
        {
            looking = false;
            if (onMovingObject || onElevator)
            {
                isPanicing = false;
                // Riding cancels panic, and a first entry of 1000 lifts the average well above 45;
                // for example 1000, 30 and 30 average to 353.
                turnHistory[0] = 1000;
            }
            if (isPanicing)
            {
                turnFrame.Width = panicTurnTexture.Width / 20;
                turnFrame.Height = panicTurnTexture.Height;
                // Switching to the 20-frame panic sheet mid-turn snaps X down to a whole frame of
                // the new width.
                if (turnFrame.X % turnFrame.Width != 0)
                    turnFrame.X -= turnFrame.X % turnFrame.Width;
            }
            else
            {
                turnFrame.Width = turningTexture.Width / 25;
                turnFrame.Height = turningTexture.Height;
            }
            turnTimer--;
            if ((turnTimer == 50 && !isPanicing) || (turnTimer == 40 && isPanicing))
            {
                turnFrame.X = 0;
            }
            else
                if (turnTimer % 2 == 0)
                {
                    turnFrame.X += turnFrame.Width;
                }
        }
    }
}
