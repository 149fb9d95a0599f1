/*
 * Builds a row of Platform entities 32 px apart, registers them in InGameState, and keeps only
 * their indices. Each update reads the State of two switch entities. Each platform then moves 1 px
 * per update toward a target height staggered 16 px per index: down when either switch differs
 * from OnIsUp, up when both match.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    class FullSwitchingFloor : Entity
    {
        private ushort switch_number1;
        private ushort switch_number2;
        /// <summary>
        /// Indices into InGameState.entityList, not the platforms themselves.
        /// </summary>
        private ushort[] floor;
        private bool OnIsUp;

        public FullSwitchingFloor(ref Texture2D preloadedTexture, float x, float y, bool OnUp, ushort length, ushort switch_num, ushort switch_num2) :
            base(ref preloadedTexture, x, y, true)
        {
            floor = new ushort[length];
            switch_number1 = switch_num;
            switch_number2 = switch_num2;

            for (ushort a = 0; a < length; a++)
            {
                floor[a] = InGameState.AddEntity(new Platform(ref preloadedTexture, x + 32 * a, y));
            }
            OnIsUp = OnUp;
        }

        public override void OnUpdate()
        {
            // Platform a moves down until its Y reaches Position.Y + 16a, so platform 2 stops 32
            // px below this entity.
            if (InGameState.entityList[switch_number1].State != OnIsUp ||
                InGameState.entityList[switch_number2].State != OnIsUp)
            {
                for (ushort a = 0; a < floor.Length; a++)
                {
                    if (InGameState.entityList[floor[a]].Position.Y < this.Position.Y + 16 * a)
                    {
                        InGameState.entityList[floor[a]].setVelocity(0, 1);
                    }
                    else
                    {
                        InGameState.entityList[floor[a]].Stop();
                    }
                }
            }
            else if (InGameState.entityList[switch_number1].State == OnIsUp &&
                    InGameState.entityList[switch_number2].State == OnIsUp)
            {
                for (ushort a = 0; a < floor.Length; a++)
                {
                    if (InGameState.entityList[floor[a]].Position.Y > this.Position.Y - 16 * a)
                    {
                        InGameState.entityList[floor[a]].setVelocity(0, -1);
                    }
                    else
                    {
                        InGameState.entityList[floor[a]].Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Empty, so touching the controller entity has no effect.
        /// </summary>
        public override void OnCollision(ushort otherIndex, ref Vector2 displacement) { }
    }
}
