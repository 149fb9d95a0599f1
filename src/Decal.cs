using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    public class Decal
    {
        /// <summary>
        /// Stores whether the decal is in the background (value != 0) or foreground (value == 0) 
        /// </summary>
        public byte inBackground;
        /// <summary>
        /// Used to access the decal's texture asset
        /// </summary>
        protected Texture2D decalTexture;
        /// <summary>
        /// Store the top-left position of the decal on-screen
        /// </summary>
        public Vector2 decalDestination;
        /// <summary>
        /// Store the rotation of the decal
        /// </summary>
        protected float rotation;
        /// <summary>
        /// Draw recomputes this from the texture each call, so decalDestination is where the
        /// texture center lands, not its top-left.
        /// </summary>
        protected Vector2 origin;
        protected float scale = 1f;
        /// <summary>
        /// This leaves the texture null, so Draw fails unless a subclass assigns it.
        /// </summary>
        public Decal()
        {

        }

        /// <summary>
        /// Construct a basic decal with origin of rotation at the center of the texture
        /// </summary>
        /// <param name="preloadedTexture"> Texture of the decal </param>
        /// <param name="x">left-most value of the decal </param>
        /// <param name="y">Top-most value of the decal</param>
        /// <param name="iScale">Scale of the decal relative to texture size (float)</param>
        /// <param name="iRotation">Represents the rotation of the decal clockwise in degrees</param>
        /// <param name="InBackground">Represents the behind / in front of the player aspect of the decal (value != 0) = background</param>
        public Decal(ref Texture2D preloadedTexture, int x, int y, float iScale, float iRotation, byte InBackground)
        {
            decalTexture = preloadedTexture;
            scale = iScale;
            decalDestination = new Vector2(x, y);
            inBackground = InBackground;
            rotation = MathHelper.ToRadians(iRotation);
        }

        /// <summary>
        /// Construct a basic decal with origin at top left and no rotation or scale
        /// </summary>
        /// <param name="preloadedTexture">Texture of the decal</param>
        /// <param name="x">left-most value of the decal</param>
        /// <param name="y">top-most value of the decal</param>
        /// <param name="InBackground">Represents the stored information about whether the decal is behind or in front of the player</param>
        public Decal(ref Texture2D preloadedTexture, int x, int y, byte InBackground)
        {
            // This overload keeps rotation 0 and the field default scale of 1.
            decalTexture = preloadedTexture;
            decalDestination.X = x;
            decalDestination.Y = y;
            inBackground = InBackground;
        }

        /// <summary>
        /// Draw the decal texture to the screen
        /// Open to being overwritten within broader, more specific purposes
        /// </summary>
        /// <param name="Batch">The main spritebatch that draws to screen</param>
        public virtual void Draw(ref SpriteBatch Batch)
        {
            origin.X = decalTexture.Width * 0.5f;
            origin.Y = decalTexture.Height * 0.5f;
            // Foreground decals are tinted DarkGray at depth 0.99. Background ones are drawn White
            // at depth 0.01.
            if (inBackground == 0)
            {
                Batch.Draw(decalTexture, decalDestination, null, Color.DarkGray, rotation,
                    origin, scale, SpriteEffects.None, 0.99f);
            }
            else
            {
                Batch.Draw(decalTexture, decalDestination, null, Color.White, rotation,
                    origin, scale, SpriteEffects.None, 0.01f);
            }
        }

        /// <summary>
        /// Move the decal to a different point
        /// </summary>
        /// <param name="xAdj">Change in x position (positive = right orientation)</param>
        /// <param name="yAdj">Change in y position (positive = down orientation)</param>
        public void Move(float xAdj, float yAdj)
        {
            decalDestination.X += xAdj;
            decalDestination.Y += yAdj;
        }

        /// <summary>
        /// Move the decal using an external Vector holder
        /// </summary>
        /// <param name="displacement">Vector holding the relative change in position coordinates</param>
        public void Move(ref Vector2 displacement)
        {
            decalDestination.X += displacement.X;
            decalDestination.Y += displacement.Y;
        }

        /// <summary>
        /// Move the decal to a position
        /// </summary>
        /// <param name="newX">Left-most position of decal</param>
        /// <param name="newY">Top-most position of decal</param>
        public void Teleport(int newX, int newY)
        {
            decalDestination.X = newX;
            decalDestination.Y = newY;
        }

        /// <summary>
        /// The base decal is static, so this hook does nothing.
        /// </summary>
        public virtual void Update()
        {

        }
    }
}
