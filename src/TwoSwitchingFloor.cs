/*
 * Builds a row of Platform entities and moves them vertically according to two switches. While
 * both switches are on, each platform travels 1 unit per update to an offset of 16 times its place
 * in the row, down or up depending on goesUp, which turns the row into steps. While either switch
 * is off, every platform travels back to the floor's own Y and stops there.
 */
using Microsoft.Xna.Framework.Graphics;

namespace TheFactory
{
    class TwoSwitchingFloor : Entity
    {
        bool up;
        ushort switch_number1, switch_number2;
        /// <summary>
        /// Entity-list indices of the platforms, in order from left to right.
        /// </summary>
        ushort[] floor;
        public TwoSwitchingFloor(ref Texture2D preloadedTexture, float x, float y, bool goesUp, ushort length, ushort switch_num1, ushort switch_num2)
            : base(ref preloadedTexture, x, y, true)
        {
            floor = new ushort[length];
            up = goesUp;
            this.switch_number1 = switch_num1;
            this.switch_number2 = switch_num2;
            for (ushort i = 0; i < length; i++)
            {
                // Platforms are placed 32 units apart starting at x, each registered as its own
                // entity.
                floor[i] = InGameState.AddEntity(new Platform(ref preloadedTexture, x + (32 * i), y));
            }
        }

        public override void OnUpdate()
        {
            if (!up)
            {
                if (!InGameState.entityList[switch_number1].State || !InGameState.entityList[switch_number2].State)
                {
                    for (ushort i = 0; i < floor.Length; i++)
                    {
                        if (InGameState.entityList[floor[i]].Position.Y > this.position.Y)
                        {
                            InGameState.entityList[floor[i]].setVelocity(0, -1);
                        }
                        else
                        {
                            InGameState.entityList[floor[i]].Stop();
                        }
                    }
                }
                // Both switches on: platform i sinks until it is 16·i below the floor, so with i =
                // 3 it stops 48 lower.
                if (InGameState.entityList[switch_number1].State && InGameState.entityList[switch_number2].State)
                {
                    for (ushort i = 0; i < floor.Length; i++)
                    {
                        if (InGameState.entityList[floor[i]].Position.Y < Position.Y + (16 * i))
                        {
                            InGameState.entityList[floor[i]].setVelocity(0, 1);
                        }
                        else
                        {
                            InGameState.entityList[floor[i]].Stop();
                        }
                    }
                }
            }
            else
            {
                // Either switch off: raised platforms sink back to the floor's Y. They never rise
                // from there, since in this mode they only ever move up.
                if (!InGameState.entityList[switch_number1].State || !InGameState.entityList[switch_number2].State)
                {
                    for (ushort i = 0; i < floor.Length; i++)
                    {
                        if (InGameState.entityList[floor[i]].Position.Y < this.position.Y)
                        {
                            InGameState.entityList[floor[i]].setVelocity(0, 1);
                        }
                        else
                        {
                            InGameState.entityList[floor[i]].Stop();
                        }
                    }
                }
                if (InGameState.entityList[switch_number1].State && InGameState.entityList[switch_number2].State)
                {
                    for (ushort i = 0; i < floor.Length; i++)
                    {
                        // Both switches on: platform i rises until it is 16·i above the floor; the
                        // first platform, with offset 0, stays put.
                        if (InGameState.entityList[floor[i]].Position.Y > Position.Y - (16 * i))
                        {
                            InGameState.entityList[floor[i]].setVelocity(0, -1);
                        }
                        else
                        {
                            InGameState.entityList[floor[i]].Stop();
                        }
                    }
                }
            }
        }

        public override void OnCollision(ushort otherIndex, ref Microsoft.Xna.Framework.Vector2 displacement)
        {
        }
    }
}
