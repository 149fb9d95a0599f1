/*
 * Runs the inherited MovingPlatform motion only while the entity at switch_number reports State
 * true; otherwise the platform is stopped in place each update.
 */
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    class OnOffPlatform : MovingPlatform
    {
        /// <summary>
        /// Index in InGameState.entityList of the switch whose State gates movement.
        /// </summary>
        ushort switch_number;
        public OnOffPlatform(ref Texture2D preloadedTexture, float x,float y, short initialDirection,float minX,float maxX,float minY,float maxY, ushort switch_num)
            : base(ref preloadedTexture, x, y, initialDirection, minX, maxX, minY, maxY)
        {
            switch_number = switch_num;    
        }

        public override void OnCollision(ushort otherIndex, ref Microsoft.Xna.Framework.Vector2 displacement)
        {
            base.OnCollision(otherIndex, ref displacement);
        }

        public override void OnUpdate()
        {
            if (InGameState.entityList[switch_number].State)
            {
                base.OnUpdate();
            }
            else
                Stop();
        }
    }
}
