/*
 * Models a pressure button that stays pressed only while an Actor, or a Crate that is not picked
 * up, touches it. OnCollision sets the alreadyCollided latch and shows the lowered sprite. The
 * next OnUpdate either clears that latch or, if no contact came since, restores the raised state.
 * Each change of State raises a one-shot sound flag in GameState.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace TheFactory
{
    class Button: Entity
    {
        private Texture2D downTexture;
        private Texture2D upTexture;
        private float initialY;

        public Button(ref Texture2D up, ref Texture2D down, float x, float y): base(ref up, x, y, true)
        {
            this.downTexture = down;
            this.upTexture = up;
            // In widescreen mode the rest height sits 16 pixels below the constructed position,
            // and the entity moves there on its first OnUpdate.
            this.initialY = y;

            if (TheFactory.isWidescreen)
            {
                initialY += 16;
            }
        }

        public override void OnCollision(ushort otherIndex, ref Vector2 displacement)
        {
            if (InGameState.entityList[otherIndex] is Actor || InGameState.entityList[otherIndex] is Crate)
            {
                if (!InGameState.entityList[otherIndex].pickedUp)
                {
                    entityTexture = downTexture;
                    alreadyCollided = true;
                    // Keeps the bottom edge level: with a 32-tall up texture and a 16-tall down
                    // texture, the sprite drops 16 pixels.
                    position.Y = initialY + upTexture.Height - downTexture.Height;
                    boundingBox.Teleport(ref position);
                    if (!State)
                    {
                        State = true;
                        GameState.playButtonDownSound = true;
                    }
                }
            }
        }

        public override void OnUpdate()
        {
            if (!alreadyCollided)
            {
                entityTexture = upTexture;
                this.position.Y = this.initialY;
                if (State)
                {
                    State = false;
                    GameState.playButtonUpSound = true;
                }
            }
            else
            {
                alreadyCollided = false;
            }

            boundingBox.Teleport(ref position);
        }
    }
}
