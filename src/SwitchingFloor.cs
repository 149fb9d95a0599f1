#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion
namespace TheFactory
{
    class SwitchingFloor : Entity
    {
        bool up;
        ushort switch_number;
        /// <summary>
        /// These are indices into InGameState.entityList, not the platforms themselves.
        /// </summary>
        ushort[] floor;
        public SwitchingFloor(ref Texture2D preloadedTexture, float x, float y, bool goesUp, ushort length, ushort switch_num) : base(ref preloadedTexture, x, y, true)
        {
            floor = new ushort[length];
            up = goesUp;
            switch_number = switch_num;
            for (ushort i = 0; i < length; i++)
            {
                // The platforms sit at x, x+32, x+64, and so on, all at height y.
                floor[i] = InGameState.AddEntity(new Platform(ref preloadedTexture, x+32*i, y));
            }
        }
        public override void OnUpdate()
        {
            if (!up)
            {
                // In this branch a tile sits below the floor's Y only after a downward staircase,
                // so it is lifted back until it reaches that Y.
                if (!InGameState.entityList[switch_number].State)
                    for (ushort i = 0; i < floor.Length; i++)
                    {
                        if (InGameState.entityList[floor[i]].Position.Y > position.Y)
                            InGameState.entityList[floor[i]].setVelocity(0, -1);
                        else
                            InGameState.entityList[floor[i]].Stop();
                    }
                if (InGameState.entityList[switch_number].State)
                    for (ushort i = 0; i < floor.Length; i++)
                    {
                        // Tile i's target is position.Y + 16*i, so with 4 tiles the targets are Y,
                        // Y+16, Y+32 and Y+48; tile 0 never moves.
                        if (InGameState.entityList[floor[i]].Position.Y < Position.Y + 16 * i)
                            InGameState.entityList[floor[i]].setVelocity(0, 1);
                        else
                            InGameState.entityList[floor[i]].Stop();
                    }
            }
            else
            {
                if (!InGameState.entityList[switch_number].State)
                    for (ushort i = 0; i < floor.Length; i++)
                    {
                        // Mirrors the branch above: raised tiles sink back to the floor's Y.
                        if (InGameState.entityList[floor[i]].Position.Y < position.Y)
                            InGameState.entityList[floor[i]].setVelocity(0, 1);
                        else
                            InGameState.entityList[floor[i]].Stop();
                    }
                if (InGameState.entityList[switch_number].State)
                    for (ushort i = 0; i < floor.Length; i++)
                    {
                        // Tile i climbs to position.Y - 16*i; tile 0 stays level with the floor.
                        if (InGameState.entityList[floor[i]].Position.Y > Position.Y - 16 * i)
                            InGameState.entityList[floor[i]].setVelocity(0, -1);
                        else
                            InGameState.entityList[floor[i]].Stop();
                    }
            }
        }

        public override void OnCollision(ushort otherIndex, ref Vector2 displacement)
        {
        }
    }
}
