using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace TheFactory
{
	/// <summary>
	/// A simple class that all entities in the game will use
	/// </summary>
	public abstract class Entity
	{
		//Miscellaneous
		public bool isFacingRight = true;
		public float lightRange;

		/// <summary>
		/// OnCollision gets the other entity's index into InGameState.entityList. Displacement is
		/// passed by ref, so an override can change it before it is applied.
		/// </summary>
		public abstract void OnUpdate();
		public abstract void OnCollision(ushort otherIndex, ref Vector2 displacement);

		public ushort index;
		public Vector2 velocity;

		//Used for animations
		protected bool animated;
		//Will eventually contain the entities animations
		protected Rectangle frame_source;
		/// <summary>
		/// frame_width and frame_height are still zero when the base constructor runs. A subclass
		/// that sets animated must set them and rebuild frame_source, or it draws an empty
		/// rectangle.
		/// </summary>
		protected short frame_height;
		protected short frame_width;
		protected byte current_frame;
		protected byte anim_timer;
		protected byte num_frames;
		protected byte animation_speed; //Higher = slower

		public bool alreadyCollided;
		public bool State;
		public bool pickedUp;

		/// <summary>
		/// By default, initialize the object with a position and texture
		/// </summary>
		public Entity(ref Texture2D texture, float x, float y, bool isStatic)
		{
			entityTexture = texture; //Due to the sheer amount of duplicate textures, it makes more sense maintain
			//references to existing textures than to create new ones.
			position.X = x;
			position.Y = y;
			// The box is sized to the whole texture. On a sprite sheet it therefore spans every
			// frame, not one.
			boundingBox = new BoundingBox (texture.Width, texture.Height);
			boundingBox.Teleport (ref position);
			isFixed = isStatic;
			center = Vector2.Zero;

			// The source rectangle is 0 by 0 here because the frame size is not set yet.
			frame_source = new Rectangle (0, 0, frame_width, frame_height);
		}

		protected Vector2 position;
		protected float Rotation;
		public Texture2D entityTexture;

		public Vector2 center;
		public BoundingBox boundingBox;

		//Stops the entity from performing physics calculations
		public bool isFixed;

		public void Stop ()
		{
			velocity.X = 0;
			velocity.Y = 0;
		}

		/// <summary>
		/// Stop the X movement of a given entity
		/// </summary>
		public void StopX ()
		{
			velocity.X = 0;
		}

		/// <summary>
		/// The setter goes through Teleport so the bounding box stays in step. Writing the position
		/// field directly leaves the box stale until something re-teleports it.
		/// </summary>
		public Vector2 Position {
			get {
				return position;
			}
			set {
				Teleport (ref value);
			}

		}

		/// <summary>
		/// Add to the existing velocity of the object (useful for things like wind)
		/// </summary>
        public void offsetVelocity(Vector2 offsetVelocity)
        {
            velocity.X += offsetVelocity.X;
            velocity.Y += offsetVelocity.Y;
        }

        /// <summary>
        /// Teleport to a position - useful for initialization
        /// </summary>
        public void Teleport(ref Vector2 position)
        {
            this.position = position;
            boundingBox.Teleport(ref position);
        }

        /// <summary>
        /// Set the velocity of the entity
        /// </summary>
        public void setVelocity(float x, float y)
        {
            velocity.X = x;
            velocity.Y = y;
        }
        /// <summary>
        /// Set the velocity of the entity
        /// </summary>
        public void setVelocity(ref Vector2 other)
        {
            velocity.X = other.X;
            velocity.Y = other.Y;
        }

        /// <summary>
        /// Set the position of the entity
        /// <remarks>This also changes the position of the bounding box</remarks>
        /// </summary>
        public void setPosition(float x, float y)
        {
            position.X = x;
            position.Y = y;
            boundingBox.Teleport(ref position);
        }

        /// <summary>
        /// Relatively move the position
        /// <remarks>This typically is used for collision correction or when client is controlling movement</remarks>
        /// </summary>
        public void Move(ref Vector2 adjustment)
        {
            // The box is shifted by the same amount instead of re-teleported, so box and position
            // must already agree before this call.
            position.X = position.X + adjustment.X;
            position.Y = position.Y + adjustment.Y;
            boundingBox.Move(ref adjustment);
        }
		public List<short> oldGrids = new List<short> ();
		public List<short> newGrids = new List<short> ();

		/// <summary>
		/// Each axis is clamped to ±16 on its own, so diagonal speed can still reach about 22.6
		/// (16·√2).
		/// </summary>
		public void ClampVel ()
		{
			if (velocity.X > 16f) {
                velocity.X = 16f;
			}
			if (velocity.X < -16f) {
                velocity.X = -16f;
			}
			if (velocity.Y > 16f) {
                velocity.Y = 16f;
			}
			if (velocity.Y < -16f) {
                velocity.Y = -16f;
			}
		}

        /// <summary>
        /// Make the animated frames actually animate
        /// </summary>
        public void UpdateAnimatedFrame()
        {
			// The frame advances once every animation_speed + 1 calls. For example, a speed of 3
			// moves to the next frame on every 4th call.
			anim_timer++;
			if (anim_timer > animation_speed) {
				anim_timer = 0;
				current_frame++;
				// num_frames - 1 is an int, so with num_frames 0 the test is always true and
				// current_frame stays 0.
				if (current_frame > num_frames - 1)
					current_frame = 0;
				frame_source.X = current_frame * frame_width;
			}
		}

		/// <summary>
		/// Make the animated frames to animate in reverse
		/// </summary>
		public void UpdateAnimatedFrameReverse ()
		{
			anim_timer++;
			if (anim_timer > animation_speed) {
				anim_timer = 0;
				current_frame++;
				if (current_frame > num_frames - 1)
					current_frame = 0;
				// The counter still runs forward, but the column is mirrored. With 4 frames,
				// counts 0 to 3 show columns 3, 2, 1, 0.
				frame_source.X = (num_frames - current_frame - 1) * frame_width;
			}
		}

		/// <summary>
		/// Actually draws the texture
		/// </summary>
		public virtual void Draw (ref SpriteBatch batch)
		{
			if (!animated) {
				// center is only refreshed when drawing, so between Draw calls it lags behind
				// position.
				center.X = position.X + entityTexture.Width * 0.5f;
				center.Y = position.Y + entityTexture.Height * 0.5f;
				if (isFacingRight) {
					batch.Draw (entityTexture, position, null, Color.White, this.Rotation, Vector2.Zero, 1.0f, SpriteEffects.None, 0.1f);
				} else {
					batch.Draw (entityTexture, position, null, Color.White, this.Rotation, Vector2.Zero, 1.0f, SpriteEffects.FlipHorizontally, 0.1f);
				}
			} else {
				center.X = position.X + frame_width * 0.5f;
				center.Y = position.Y + frame_height * 0.5f;
				if (isFacingRight) {
                    // Animated sprites ignore Rotation and always draw unrotated.
                    batch.Draw(entityTexture, position, frame_source, Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0.1f);
				} else {
                    batch.Draw(entityTexture, position, frame_source, Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.FlipHorizontally, 0.1f);
				}
			}
		}

		/// <summary>
		/// Changes the radius of the light
		/// </summary>
        public void SetLightRadius(float newRadius)
        {
            lightRange = newRadius;
        }
	}
}
