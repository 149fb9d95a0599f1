/*
 * Decal with a public tint, set by GlowCrate, that starts fully transparent and is not drawn while
 * its alpha is zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    public class ModDecal : Decal
    {
        public Color theColor;

        public ModDecal(ref Texture2D preTexture, int x, int y, float iScale, float iRotation, byte inBackground) :
            base(ref preTexture, x, y, iScale, iRotation, inBackground)
        {
            this.theColor = Color.TransparentWhite;
        }

        public override void Draw(ref SpriteBatch Batch)
        {
            // Draws the whole texture (null source rectangle) at layer depth 0.01.
            if(this.theColor.A != 0)
            Batch.Draw(decalTexture, decalDestination, null, theColor, rotation, origin, this.scale, SpriteEffects.None, 0.01f);
        }
    }
}
