/*
 * A decal whose rotation grows by speed on every Update, e.g. 0.05 reaches 1.0 after 20 updates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
	public class RotatingDecal : Decal //automatically rotating decal
	{
		float speed;

		/// <summary>
		/// Takes rotation before scale but hands scale first to Decal.
		/// </summary>
		public RotatingDecal(ref Texture2D preloadedTexture, int x, int y, float iRotation, float iScale, float iSpeed, byte InBackground) : base(ref preloadedTexture, x, y, iScale, iRotation, InBackground)
		{
			speed = iSpeed;
		}

		public override void Update() //override update to add extra functionality.
		{
			rotation += speed;
		}
	}
}
