/*
 * Crate that fades a ModDecal glow in by 10 per update while the cursor box overlaps it and it is
 * not picked up, and fades it out otherwise. The decal follows the crate at a fixed offset only
 * while it is visible.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    class GlowCrate : Crate
    {
        protected Texture2D glow;
        protected byte fade;
        /// <summary>
        /// Static, so every GlowCrate shares one flag. It is rewritten at the start of each
        /// OnUpdate before use.
        /// </summary>
        protected static bool cursorCollided;
        protected ushort decalNumber;
        protected short x_offset;
        protected short y_offset;

        public GlowCrate(ref Texture2D texture, ref Texture2D glow, int x, int y, short offsetX, short offsetY) : 
            base(ref texture, x, y)
        {
            this.x_offset = offsetX;
            this.y_offset = offsetY;

            // Only the decal's index is kept. It is later cast back to ModDecal to change its
            // tint.
            decalNumber = InGameState.AddDecal(new ModDecal(ref glow,
                x, y, 1f, 0, 2));
            fade = 0;
            this.glow = glow;
        }

        public override void OnUpdate()
        {
            BoundingBox.CursorCollision(boundingBox, out cursorCollided);

            if (cursorCollided && !pickedUp)
            {
                // fade climbs 0, 10, … 250 and stops there, because one more step would pass the
                // byte limit of 255.
                if (fade < 250)
                {
                    fade += 10;
                    (InGameState.decalList[decalNumber] as ModDecal).theColor = new Color(fade, fade, fade, fade);
                }
            }
            else
            {
                if (fade > 0)
                {
                    fade -= 10;
                    (InGameState.decalList[decalNumber] as ModDecal).theColor = new Color(fade, fade, fade, fade);
                }
            }

            // The glow is repositioned only while visible. At fade 0 it stays wherever it was last
            // placed.
            if (fade > 0)
            {
                InGameState.decalList[decalNumber].Teleport(
                    (int)this.position.X + x_offset,
                    (int)this.position.Y + y_offset);
            }

            base.OnUpdate();
        }
    }
}
