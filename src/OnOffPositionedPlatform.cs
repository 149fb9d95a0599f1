/*
 * MovingPlatform whose direction sign follows a switch entity, checked before each base update:
 * positive while the switch is on, negative while it is off.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    class OnOffPositionedPlatform : MovingPlatform
    {
        private ushort switch_number;

        public OnOffPositionedPlatform(ref Texture2D preloadedTexture, float x, float y, short initialDirection,
            float minX, float maxX, float minY, float maxY, ushort switch_num) : 
            base(ref preloadedTexture, x,y, initialDirection, minX, maxX, minY, maxY)
        {
            this.switch_number = switch_num;
        }

        /// <summary>
        /// Only defers to the base, which undoes the step and stops.
        /// </summary>
        public override void OnCollision(ushort otherIndex, ref Vector2 displacement)
        {
            base.OnCollision(otherIndex, ref displacement);
        }

        public override void OnUpdate()
        {
            // Only the sign changes. -3 becomes 3 when on, and 3 becomes -3 when off, so the axis
            // of travel is kept.
            if (InGameState.entityList[switch_number].State == true)
            {
                this.direction = (short)Math.Abs(this.direction);
            }
            else if (this.direction > 0)
            {
                this.direction = (short)(this.direction * (-1));
            }
            base.OnUpdate();
        }

    }
}
