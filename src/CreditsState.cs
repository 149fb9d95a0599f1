/*
 * Shows a scrolling list of credit lines. LoadContent fills a fixed array of strings and sets
 * loaded, which Game1 waits on before pushing this state. Initialize resets the scroll start each
 * time the state is pushed. Each Update moves every line up one pixel and raises GameState.popThis
 * when B is released, so Game1 pops the state. Draw places line i at initial_height + 40*i.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace TheFactory
{
    class CreditsState : GameState
    {
        SpriteFont creditsFont;
        /// <summary>
        /// Holds exactly num_credits entries. Draw reads Length on every one, so each index must be
        /// assigned in LoadContent.
        /// </summary>
        string[] CreditText;
        short initial_height;
        /// <summary>
        /// Sizes the array and bounds the draw loop. Adding a credit line means raising this count
        /// as well.
        /// </summary>
        short num_credits = 132;

        public CreditsState()
        {
        }

        public override void Initialize()
        {
            // Starts the first line at 768, the bottom edge of the 1024x768 back buffer, so the
            // list scrolls up into view.
            initial_height = 768;
        }

		public override void LoadContent(ContentManager content)
        {
            creditsFont = content.Load<SpriteFont>("ConsoleFont");
            CreditText = new String[num_credits];
            CreditText[0] = "CREDITS";
            CreditText[1] = "";
            CreditText[2] = "GAME DEVELOPERS";
            CreditText[3] = "Alex Morgan";
            CreditText[4] = "Sam Porter";
            CreditText[5] = "";
            CreditText[6] = "GAME TESTERS";
            CreditText[7] = "Jane Doe";
            CreditText[8] = "Casey Lane";
            CreditText[9] = "Drew Fields";
            CreditText[10] = "Chris Baker";
            CreditText[11] = "Taylor Reed";
            CreditText[12] = "Pat Quinn";
            CreditText[13] = "";
            CreditText[14] = "3D ARTIST";
            CreditText[15] = "Alex Morgan";


            CreditText[16] = "";
            CreditText[17] = "ORIGINAL MUSIC BY";
            CreditText[18] = "Jordan Hale";
            CreditText[19] = "Example Ensemble";
            CreditText[20] = "";
            CreditText[21] = "Riley Stone";
            CreditText[22] = "http://music.example";
            CreditText[23] = "";

            CreditText[24] = "EXAMPLE STUDIO PUBLIC RELATIONS";
            CreditText[25] = "Sam Porter";
            CreditText[26] = "";
            CreditText[27] = "MARKETING";
            CreditText[28] = "Rotary 'Mittens' Toaster";
            // Blanks indices 29 to 130 so they still take a 40-pixel row each. A few of them are
            // overwritten below to appear after long gaps; index 131 is set separately.
            for (ushort i = 29; i < 131; i++)
            {
                CreditText[i] = "";
            }
            // Index 64 lands at 768 + 2560 = 3328 pixels, so it reaches y 768 after 2560 updates.
            CreditText[64] = "Are you still here?"; //MAUUUUUUAHAHAHAHAHA
            CreditText[65] = "Seriously?";

            CreditText[95] = "Really now,";
            CreditText[96] = "this is just boring.";

            CreditText[130] = "I'm Leaving Now.";
            CreditText[131] = "Bye.";
            
            loaded = true;
        }

		#region Update and Draw
        public override void Update()
        {
            if (Input.isButtonReleased(Buttons.B))
            {
                GameState.popThis = true;
            }
            // Moves the whole list up one pixel per Update.
            initial_height -= 1;
        }

        public override void Draw(ref SpriteBatch spriteBatch)
        {
            if (TheFactory.isWidescreen)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
                for (ushort i = 0; i < num_credits; i++)
                {
                    // Subtracting the string length shifts longer lines only slightly left, e.g.
                    // "CREDITS" (7 characters) is drawn at x 593.
                    spriteBatch.DrawString(creditsFont, CreditText[i], new Vector2(600 - CreditText[i].Length, initial_height + (40*i)), Color.LightGreen);
                }
                spriteBatch.DrawString(creditsFont, "Press B to Return", new Vector2(200, 100), Color.LightGreen);
                spriteBatch.End();
            }
            else
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
                for (ushort i = 0; i < num_credits; i++)
                {
                    spriteBatch.DrawString(creditsFont, CreditText[i], new Vector2(600 - CreditText[i].Length, initial_height + (40 * i)), Color.LightGreen);
                }
                // Matches the widescreen branch except that the hint is drawn at x 100 instead of
                // 200.
                spriteBatch.DrawString(creditsFont, "Press B to Return", new Vector2(100, 100), Color.LightGreen);
                spriteBatch.End();
            }
        }
		#endregion
    }
}
