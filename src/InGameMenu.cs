/*
 * Runs the pause menu shown during play, with three screens chosen by the isSelectingLevel and
 * isOptions flags: a four-entry list, an options page and a level and mode picker. Each frame
 * Update reads the controller through Input and moves between screens, and Draw renders the screen
 * the flags select, offset by (128,16) when TheFactory.isWidescreen is set. LoadContent must run
 * before Initialize, because Initialize writes into position arrays that only LoadContent
 * allocates. The menu shares TheFactory statics (scores, graphics, isWidescreen) and GameState
 * statics (popThis, currentLevel, mode) with the rest of the game. From the options page it can
 * change the screen resolution through setWidescreen and rewrite SaveGame.xml after resetting the
 * scores.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage; 

namespace TheFactory
{
    /// <summary>
    /// When both isSelectingLevel and isOptions are false the four-entry list is active. Only one
    /// of the two flags is set at a time, because each is set from the list and cleared with B.
    /// </summary>
    public class InGameMenu : GameState
    {

        /// <summary>
        /// Four overlay textures, one per list entry, indexed by menu_choice; only the selected
        /// entry's light is drawn.
        /// </summary>
        Texture2D [] SG_Light;

        /// <summary>
        /// Classic-layout positions of the four lights; wideSG_LightPos holds the same points
        /// shifted by (128,16).
        /// </summary>
        Vector2 [] SG_LightPos;
        Vector2 [] wideSG_LightPos;
        /// <summary>
        /// List entry 0..3: Update's switch maps 0 to resume, 1 to level select, 2 to options and 3
        /// (the default case) to popToMainMenu.
        /// </summary>
        byte menu_choice;
        /// <summary>
        /// Shared byte loop counter reused by LoadContent, the save reset in Update and both level
        /// loops in Draw; Initialize's first loop declares its own local i instead.
        /// </summary>
        byte i;
        Texture2D MainMenuBack;
        Vector2 backgroundPos;
        Vector2 wideBackgroundPos;
        /// <summary>
        /// Brightness and alpha of the selected light, 255 when steady; lowered at random during a
        /// flicker phase.
        /// </summary>
        byte fade;
        /// <summary>
        /// Frames counted in the current steady or flicker phase, compared with fadeRand to end the
        /// phase.
        /// </summary>
        byte fadeTimer;
        /// <summary>
        /// Length in frames of the current phase: 60..254 for a steady phase after a flicker, 0..59
        /// after a list move or when a flicker starts.
        /// </summary>
        byte fadeRand;
        /// <summary>
        /// Phase angle fed to Math.Sin while flickering, advanced 0.05 per flicker frame and reset
        /// only in Initialize.
        /// </summary>
        float sinTimer;
        /// <summary>
        /// True while the selected light is in a flicker phase, false while it is held steady.
        /// </summary>
        bool flicker;


        Texture2D level_select_back;
        /// <summary>
        /// Ten level thumbnails indexed by level number 0..9, loaded from assets Level_Thumb0 to
        /// Level_Thumb9.
        /// </summary>
        Texture2D [] Level_Thumb;
        Texture2D glow;
        Texture2D lock_image;

        /// <summary>
        /// Levels are shown four per page, so the level number is level_page * 4 + level_choice;
        /// page 2 holds only levels 8 and 9.
        /// </summary>
        byte level_page;
        /// <summary>
        /// Column 0..3 within the current page; Update wraps it to the neighbouring page at either
        /// edge.
        /// </summary>
        byte level_choice;
        /// <summary>
        /// Row 0..2 on the level screen, matching the labels Story Mode, Time Trial and Advanced
        /// Mode, and passed on as GameState.mode.
        /// </summary>
        byte mode_choice;
        /// <summary>
        /// Drawn over each advanced-row thumbnail once advanced mode is unlocked.
        /// </summary>
        Texture2D advancedLogo;
        Texture2D rightArrow;
        Texture2D leftArrow;

        /// <summary>
        /// Size 196x148; Draw moves it to the selected cell and draws the glow texture stretched
        /// into it.
        /// </summary>
        Rectangle level_selector;

        bool isSelectingLevel;

        // for options
        Texture2D [] slider_parts;
        /// <summary>
        /// Screen positions of two gears and the slider knob; Update recomputes their X from
        /// Input.sensitivity on every options frame.
        /// </summary>
        Vector2 [] slider_positions;
        Texture2D options_background;
        Texture2D slider_gauge;

        /// <summary>
        /// Scratch position reused for every thumbnail, lock and medal drawn in the level loops.
        /// </summary>
        Vector2 thumbnail_temp;

        // for psuedo riddle milestone displays
        Texture2D gold;
        Texture2D silver;
        Texture2D bronze;

        // for widescreen options menu
        Texture2D o_top_trim;
        Texture2D o_right_trim;
        Texture2D o_bottom_trim;
        Texture2D o_left_trim;

        /// <summary>
        /// With a 1280-wide back buffer, x 1152 places the right trim in the last 128 pixels,
        /// mirroring the 128-pixel left offset of the centred menu.
        /// </summary>
        Vector2 right_trim_pos;
        Vector2 sens_pos;
        Vector2 wide_sens_pos;

        /// <summary>
        /// The invert toggle shows button_up when Input.Inverse is true and button_down when it is
        /// false.
        /// </summary>
        Texture2D button_up;
        Texture2D button_down;
        /// <summary>
        /// Shown over a time-trial thumbnail that has no recorded time or whose time earns no
        /// medal.
        /// </summary>
        Texture2D stopwatch;
        /// <summary>
        /// Check mark shown next to an advanced-mode thumbnail when scores.advanced_complete is set
        /// for that level.
        /// </summary>
        Texture2D advancedCheck;

        Vector2 sens_text_pos;
        Vector2 wide_sens_text_pos;
        /// <summary>
        /// True while the options page is shown; cleared again by pressing B on that page.
        /// </summary>
        bool isOptions;

        // Template for trims will be reused in each stage in widescreen
        Texture2D l_top_trim;
        /// <summary>
        /// Shared by the level-select screen in widescreen; the options screen uses the o_ trims
        /// instead.
        /// </summary>
        Texture2D l_right_trim;
        Texture2D l_bottom_trim;
        Texture2D l_left_trim;

        /// <summary>
        /// Placed 128 pixels in so the top and bottom trims span the width between the side trims.
        /// </summary>
        Vector2 top_trim_pos;
        Vector2 bottom_trim_pos;

        Texture2D a_button;
        Texture2D b_button;

        /// <summary>
        /// Classic position of the "Sensitivity" label; wide_sens is the same point shifted by
        /// (128,16).
        /// </summary>
        Vector2 sens;
        Vector2 wide_sens;

        Vector2 wide_button;
        Vector2 button;

        Vector2 button_text;
        Vector2 wide_button_text;

        /// <summary>
        /// Options row 0..3: sensitivity slider, widescreen toggle, slingshot invert toggle and
        /// save reset.
        /// </summary>
        byte options_choice;

        Texture2D glowButtonUp;
        Texture2D glowButtonDown;
        Texture2D glowSlider;

        /// <summary>
        /// General scratch position; every draw that uses it sets X and Y first, since earlier
        /// draws leave other values in it.
        /// </summary>
        Vector2 temp;

        /// <summary>
        /// Classic positions of the A and B prompt icons on the level screen; the wide_ versions
        /// add (128,16).
        /// </summary>
        Vector2 a_button_pos;
        Vector2 b_button_pos;

        Vector2 wide_a_button_pos;
        Vector2 wide_b_button_pos;
        /// <summary>
        /// Resets selections and flicker state and computes every layout position; it writes into
        /// SG_LightPos and wideSG_LightPos, so LoadContent must already have allocated them.
        /// </summary>
        public override void Initialize()
        {
            menu_choice = 0;

            // Lights are spaced 67 pixels apart vertically: entry 0 sits at y 268 and entry 3 at
            // 268 + 201 = 469.
            for ( byte i = 0; i < 4; i++ )
            {
                SG_LightPos[i] = new Vector2(744, 268 + (67 * i));
            }

            wideBackgroundPos = new Vector2(128, 16);
            backgroundPos = new Vector2(200, 150);

            // Each widescreen light is the classic one moved by (128,16); for example entry 0 goes
            // from (744,268) to (872,284).
            for (i = 0; i < 4; i++)
            {
                wideSG_LightPos[i].X = SG_LightPos[i].X + 128;
                wideSG_LightPos[i].Y = SG_LightPos[i].Y + 16;
            }
            // The menu opens with the light fully on and holds it for 60..254 frames (Next
            // excludes its upper bound) before the first flicker.
            fade = 255;
            fadeTimer = 0;
            sinTimer = 0;
            flicker = false;
            fadeRand = (byte)(TheFactory.rand.Next(60, 255));

            level_page = 0;
            isSelectingLevel = false;
            level_choice = 0;
            // Only the position of this rectangle changes in Draw; its 196x148 size stays fixed.
            level_selector = new Rectangle(0, 0, 196, 148);

            isOptions = false;

            right_trim_pos = new Vector2(1152, 0);
            top_trim_pos = new Vector2(128, 0);
            // y 784 mirrors the 16-pixel top offset against an 800-high back buffer.
            bottom_trim_pos = new Vector2(128, 784);
            sens_pos = new Vector2(122, 284);
            // Each wide position is the classic one plus wideBackgroundPos (128,16); for example
            // sens_pos (122,284) becomes wide_sens_pos (250,300).
            Vector2.Add(ref sens_pos, ref wideBackgroundPos, out wide_sens_pos);
            sens_text_pos = new Vector2(650, 300);
            Vector2.Add(ref sens_text_pos, ref wideBackgroundPos, out wide_sens_text_pos);
            sens = new Vector2(122, 250);
            Vector2.Add(ref sens, ref wideBackgroundPos, out wide_sens);
            button = new Vector2(122, 500);
            Vector2.Add(ref button, ref wideBackgroundPos, out wide_button);
            button_text = new Vector2(122, 450);
            Vector2.Add(ref button_text, ref wideBackgroundPos, out wide_button_text);
            a_button_pos = new Vector2(400, 720);
            Vector2.Add(ref a_button_pos, ref wideBackgroundPos, out wide_a_button_pos);
            b_button_pos = new Vector2(700, 720);
            Vector2.Add(ref b_button_pos, ref wideBackgroundPos, out wide_b_button_pos);
            options_choice = 0;
        }

        /// <summary>
        /// Allocates every array before filling it; Initialize relies on SG_LightPos and
        /// wideSG_LightPos existing, and calling LoadContent again would replace them with zeroed
        /// arrays.
        /// </summary>
        public override void LoadContent(ContentManager content)
        {
            wideSG_LightPos = new Vector2[4];
            SG_Light = new Texture2D[4];
            SG_LightPos = new Vector2[4];
            Level_Thumb = new Texture2D[10];
            slider_parts = new Texture2D[2];
            slider_positions = new Vector2[3];

            MainMenuBack = content.Load<Texture2D>("menu_ingame_background");
            SG_Light[0] = content.Load<Texture2D>("ingame_light_resume");
            SG_Light[1] = content.Load<Texture2D>("ingame_light_selectlevel");
            SG_Light[2] = content.Load<Texture2D>("ingame_light_options");
            SG_Light[3] = content.Load<Texture2D>("ingame_light_mainmenu");

            level_select_back = content.Load<Texture2D>("level_select");

            // Thumbnail asset names are built from the level number, from "Level_Thumb0" to
            // "Level_Thumb9".
            for (i = 0; i < 10; i++)
            {
                Level_Thumb[i] = content.Load<Texture2D>("Level_Thumb" + i);
            }

            lock_image = content.Load<Texture2D>("lock");

            options_background = content.Load<Texture2D>("menu_options");

            // get option trims
            o_left_trim = content.Load<Texture2D>("options_trim_left");
            o_right_trim = content.Load<Texture2D>("options_trim_right");
            o_bottom_trim = content.Load<Texture2D>("options_trim_bottom");
            o_top_trim = content.Load<Texture2D>("options_trim_top");

            l_left_trim = content.Load<Texture2D>("l_trim_left");
            l_right_trim = content.Load<Texture2D>("l_trim_right");
            l_bottom_trim = content.Load<Texture2D>("l_trim_bottom");
            l_top_trim = content.Load<Texture2D>("l_trim_top");

            slider_parts[0] = content.Load<Texture2D>("gear_512");
            slider_parts[1] = content.Load<Texture2D>("slider_512");
            slider_gauge = content.Load<Texture2D>("gauge_512");
            button_up = content.Load<Texture2D>("button_up_128");
            button_down = content.Load<Texture2D>("button_down_128");
            stopwatch = content.Load<Texture2D>("stopwatch_thumb");
            advancedLogo = content.Load<Texture2D>("panic_icon");
            advancedCheck = content.Load<Texture2D>("check_small");
            a_button = content.Load<Texture2D>("A_Button");
            b_button = content.Load<Texture2D>("B_Button");

            glowButtonUp = content.Load<Texture2D>("glow_button_up_128");
            glowButtonDown = content.Load<Texture2D>("glow_button_down");
            glow = content.Load<Texture2D>("glow");
            glowSlider = content.Load<Texture2D>("glow_slider_512");

            gold = content.Load<Texture2D>("gold_perspective");
            silver = content.Load<Texture2D>("silver_perspective");
            bronze = content.Load<Texture2D>("bronze_perspective");

            leftArrow = content.Load<Texture2D>("arrow_left");
            rightArrow = content.Load<Texture2D>("arrow_right");

            // Set only after every texture has loaded.
            loaded = true;
        }


        /// <summary>
        /// Handles input for whichever screen the flags select; only one screen's input is read per
        /// frame.
        /// </summary>
        public override void Update()
        {
            if (!isSelectingLevel && !isOptions)
            {
                // Start or Back released on the list closes the menu at once; the return skips the
                // rest of this frame's list input and the flicker step.
                if (Input.isButtonReleased(Buttons.Start))
                {
                    popThis = true;
                    return;
                }
                if (Input.isButtonReleased(Buttons.Back))
                {
                    popThis = true;
                    return;
                }
                // Moving the selection sets a steady phase of only 0..59 frames, so the newly
                // selected light starts flickering sooner than at opening.
                if (Input.isButtonPressed(Buttons.DPadDown) || Input.isButtonPressed(Buttons.LeftThumbstickDown))
                {
                    // The selection stops at entry 3 and does not wrap to the top.
                    if (menu_choice < 3)
                    {
                        menu_choice++;

                        fadeRand = (byte)(TheFactory.rand.Next(0, 60));
                        fadeTimer = 0;
                        flicker = false;
                    }
                }

                if (Input.isButtonPressed(Buttons.DPadUp) || Input.isButtonPressed(Buttons.LeftThumbstickUp))
                {
                    if (menu_choice > 0)
                    {
                        menu_choice--;

                        fadeRand = (byte)(TheFactory.rand.Next(0, 60));
                        fadeTimer = 0;
                        flicker = false;
                    }
                }

                // A released acts on the current entry; entries 1 and 2 only switch screens, so
                // their input begins next frame.
                if (Input.isButtonReleased(Buttons.A) || Input.isButtonReleased(Buttons.Start))
                {
                    switch (menu_choice)
                    {
                        case 0:
                            {
                                popThis = true;
                                break;
                            }
                        case 1:
                            {
                                isSelectingLevel = true;
                                break;
                            }
                        case 2:
                            {
                                isOptions = true;
                                break;
                            }
                        default:
                            {
                                popToMainMenu = true;
                                break;
                            }
                    }
                }

                // Steady phase: fade is held at 255 for fadeRand frames, then a flicker phase of
                // 0..59 frames begins.
                if (!flicker)
                {
                    if (fadeTimer >= fadeRand)
                    {
                        fadeRand = (byte)(TheFactory.rand.Next(0, 60));
                        fadeTimer = 0;
                        flicker = true;
                    }
                    else
                    {
                        fade = 255;
                        fadeTimer++;
                    }
                }
                else
                {
                    // Flicker phase: when it ends, a steady phase of 60..254 frames follows, and
                    // fade returns to 255 on that phase's first frame.
                    if (fadeTimer >= fadeRand)
                    {
                        fadeRand = (byte)(TheFactory.rand.Next(60, 255));
                        fadeTimer = 0;
                        flicker = false;
                    }
                    else
                    {
                        // Each flicker frame removes a random share of |sin(sinTimer)| * 255; for
                        // example at sinTimer 0.5, sin is about 0.479, giving 122 after the int
                        // cast, so 0..121 is taken off fade.
                        fade -= (byte)((TheFactory.rand.NextDouble() * (int)Math.Abs(Math.Sin(sinTimer) * 255)));
                        sinTimer += .05f;
                        fadeTimer++;
                    }
                }
            }
            else
            {
                if (isOptions)
                {
                    // B leaves the options page; options_choice is kept for the next visit.
                    if (Input.isButtonPressed(Buttons.B))
                    {
                        isOptions = false;
                    }


                    // Options rows move on button release, unlike the list, which moves on press.
                    if (Input.isButtonReleased(Buttons.DPadDown) || Input.isButtonReleased(Buttons.LeftThumbstickDown))
                    {
                        if (options_choice < 3)
                        {
                            options_choice++;
                        }
                    }

                    if (Input.isButtonReleased(Buttons.DPadUp) || Input.isButtonReleased(Buttons.LeftThumbstickUp))
                    {
                        if (options_choice > 0)
                        {
                            options_choice--;
                        }
                    }

                    if (options_choice == 0)
                    {
                        // Holding the thumbstick changes sensitivity by 0.05 on every frame, while
                        // the D-pad changes it once per release.
                        if (Input.isButtonDown(Buttons.LeftThumbstickLeft) || Input.isButtonReleased(Buttons.DPadLeft))
                        {
                            // The value only drops while above 2.5 and only rises while below 10,
                            // so it can end at most one 0.05 step past either bound.
                            if (Input.sensitivity > 2.5f)
                            {
                                Input.sensitivity -= 0.05f;
                            }
                        }
                        else if (Input.isButtonDown(Buttons.LeftThumbstickRight) || Input.isButtonReleased(Buttons.DPadRight))
                        {
                            if (Input.sensitivity < 10)
                            {
                                Input.sensitivity += 0.05f;
                            }
                        }
                    }
                    else
                    {
      
                        if (options_choice == 1 )
                        {
                            // A flips the resolution by passing the opposite of the current mode
                            // to setWidescreen.
                            if (Input.isButtonReleased(Buttons.A))
                            {
                                if (TheFactory.isWidescreen)
                                {
                                    setWidescreen(false);
                                }
                                else
                                {
                                    setWidescreen(true);
                                }
                            }
                        }
                        else 
                        {
                            if (options_choice == 3)
                            {
                                if (Input.isButtonReleased(Buttons.A))
                                {
                                    // RESET THE SAVE FILE


                                    TheFactory.scores.highestLevel = 0;
                                    // Clears progress for all ten levels; -1 marks a level with no
                                    // time-trial record, which Draw shows as a stopwatch.
                                    for (i = 0; i < 10; i++)
                                    {
                                        TheFactory.scores.time_trial[i] = -1;
                                        TheFactory.scores.advanced_complete[i] = false;
                                    }

                                    // Captured by the callback below and reassigned there to the
                                    // full path inside the storage container.
                                    String filename = "SaveGame.xml";

                                    // The game loop goes on while the Guide shows the selector,
                                    // and the save is written in its callback once a device is
                                    // chosen.
                                    if (!Guide.IsVisible)
                                    {
                                        // The scores in memory are already reset at this point,
                                        // even if no storage device is chosen and nothing is
                                        // written.
                                        Guide.BeginShowStorageDeviceSelector(delegate(IAsyncResult result)
                                        {
                                            StorageDevice device = Guide.EndShowStorageDeviceSelector(result);
                                            // The file is written only to a chosen device that is
                                            // connected.
                                            if (device != null && device.IsConnected)
                                            {
                                                // The Scores object is written as XML to
                                                // SaveGame.xml in the "TheFactory" container,
                                                // replacing any existing file; it holds whatever
                                                // TheFactory.scores contains when the callback runs.
                                                StorageContainer container = device.OpenContainer("TheFactory");
                                                filename = Path.Combine(container.Path, filename);
                                                FileStream fileStream = File.Create(filename);
                                                XmlSerializer serializer = new XmlSerializer(typeof(Scores));
                                                serializer.Serialize(fileStream, TheFactory.scores);
                                                fileStream.Close();
                                                container.Dispose();
                                            }
                                        }, null);
                                    }
                                }
                            }
                            else
                            {
                                // Row 2: A toggles Input.Inverse.
                                if (Input.isButtonReleased(Buttons.A))
                                {
                                    if (Input.Inverse)
                                    {
                                        Input.Inverse = false;
                                    }
                                    else
                                    {
                                        Input.Inverse = true;
                                    }

                                }
                            }
                        }
                    }

                    // The slider moves 44 pixels per sensitivity unit; for example at sensitivity
                    // 5 in widescreen the gears sit at x 448 and 520 and the knob at x 460.
                    if (TheFactory.isWidescreen)
                    {
                        // set the slider positions for widescreen
                        slider_positions[0].X = 228 + (44 * Input.sensitivity);
                        slider_positions[0].Y = 300;         

                        slider_positions[1].X = 300 + (44 * Input.sensitivity);
                        slider_positions[1].Y = 300;
                        
                        slider_positions[2].X = 240 + (44 * Input.sensitivity);
                        slider_positions[2].Y = 300;    
                    }
                    else
                    {
                        // set the slider positions for classic screen aspect ratio
                        slider_positions[0].X = 200 + (44 * Input.sensitivity);
                        slider_positions[0].Y = 284;  

                        slider_positions[1].X = 272 + (44 * Input.sensitivity);
                        slider_positions[1].Y = 282;
                        
                        slider_positions[2].X = 212 + (44 * Input.sensitivity);
                        slider_positions[2].Y = 282;
                    }
                }
                else
                {
                    // B returns to the list without changing the level or mode.
                    if (Input.isButtonPressed(Buttons.B))
                    {
                        isSelectingLevel = false;
                    }

                    if (Input.isButtonPressed(Buttons.DPadRight) || Input.isButtonPressed(Buttons.LeftThumbstickRight))
                    {
                        // Right advances only while the level number is below 9, so level 9 is the
                        // last; stepping past column 3 wraps to column 0 of the next page, for
                        // example level 3 (page 0, column 3) becomes level 4 (page 1, column 0).
                        if ((level_choice < 4) && ((level_page * 4) + level_choice < 9))
                        {
                            level_choice++;
                            if ((level_choice == 4) && (level_page < 3))
                            {
                                level_page++;
                                level_choice = 0;
                            }
                        }
                    }

                    if (Input.isButtonPressed(Buttons.DPadLeft) || Input.isButtonPressed(Buttons.LeftThumbstickLeft))
                    {
                        if (level_choice >= 0)
                        {
                            // Decrementing byte 0 wraps to 255, which marks stepping off the left
                            // edge: go to column 3 of the previous page, or stay on column 0 of
                            // page 0. For example level 4 becomes level 3.
                            level_choice--;
                            if (level_choice == 255)
                            {
                                if (level_page > 0)
                                {
                                    level_page--;
                                    level_choice = 3;
                                }
                                else
                                {
                                    level_choice = 0;
                                }
                            }
                        }
                    }

                    // Mode rows stop at 0 and 2 without wrapping.
                    if (Input.isButtonPressed(Buttons.DPadDown) || Input.isButtonPressed(Buttons.LeftThumbstickDown))
                    {
                        if (mode_choice < 2)
                        {
                            mode_choice++;
                        }
                    }

                    if (Input.isButtonPressed(Buttons.DPadUp) || Input.isButtonPressed(Buttons.LeftThumbstickUp))
                    {
                        if (mode_choice > 0)
                        {
                            mode_choice--;
                        }
                    }
                    if (Input.isButtonPressed(Buttons.A) || Input.isButtonPressed(Buttons.Start))
                    {
                        // Story needs the level to be at most highestLevel; time trial needs it
                        // strictly below highestLevel and not level 0; advanced needs highestLevel
                        // of at least 10 and not level 0. With highestLevel 5, story allows 0..5,
                        // time trial 1..4 and advanced none, matching the locks that Draw shows.
                        if ((mode_choice == 0 && TheFactory.scores.highestLevel >= (level_page * 4) + level_choice)
                            || (mode_choice == 1 && TheFactory.scores.highestLevel > ((level_page * 4) + level_choice) && ((level_page * 4) + level_choice) > 0)
                            || (mode_choice == 2 && TheFactory.scores.highestLevel >= 10 && ((level_page * 4) + level_choice) > 0))
                        {                       
                                // set the seleted level to continue on with that one level + mode
                                GameState.currentLevel = (byte)((level_page * 4) + level_choice);
                                // The chosen level and mode are stored in GameState statics, and
                                // the menu asks to be popped with reloadLevel set, so the game
                                // continues with that level.
                                GameState.mode = mode_choice;
                                GameState.popThis = true;
                                reloadLevel = true;
                                isSelectingLevel = false; 

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each screen opens and closes its own SpriteBatch pass; the disconnect warning is drawn
        /// last in a separate pass, so it appears over any screen.
        /// </summary>
        public override void Draw(ref SpriteBatch spriteBatch)
        {
            if (!isSelectingLevel && !isOptions)
            {
                // The list screen first draws TheFactory.ShaderTexture at the origin as the
                // backdrop behind the menu panel.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(TheFactory.ShaderTexture, Vector2.Zero, Color.White);
                spriteBatch.End();

                if (TheFactory.isWidescreen)
                {
                    // The widescreen panel is moved by (128,16), from (200,150) to (328,166).
                    temp.X = backgroundPos.X + 128;
                    temp.Y = backgroundPos.Y + 16;
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(MainMenuBack, temp, Color.White);
                    // fade scales colour and alpha together, so the light both dims and turns
                    // transparent while it flickers.
                    spriteBatch.Draw(SG_Light[menu_choice], wideSG_LightPos[menu_choice], new Color(fade, fade, fade, fade));
                    spriteBatch.End();
                }
                else
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(MainMenuBack, backgroundPos, Color.White);
                    spriteBatch.Draw(SG_Light[menu_choice], SG_LightPos[menu_choice], new Color(fade, fade, fade, fade));
                    spriteBatch.End();
                }
            }
            else
            {
                if (isOptions)
                {


                    if (TheFactory.isWidescreen)
                    {
                        spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                        // In widescreen the trims fill the border around the 1024x768 area placed
                        // at (128,16), then the options background is drawn inside it.
                        spriteBatch.Draw(o_left_trim, Vector2.Zero, Color.White);
                        spriteBatch.Draw(o_right_trim, right_trim_pos, Color.White);
                        spriteBatch.Draw(o_top_trim, top_trim_pos, Color.White);
                        spriteBatch.Draw(o_bottom_trim, bottom_trim_pos, Color.White);
                        spriteBatch.Draw(options_background, wideBackgroundPos, Color.White);
                        spriteBatch.Draw(slider_gauge, wide_sens_pos, Color.White);


                        spriteBatch.Draw(slider_parts[0], slider_positions[0], Color.White);
                        spriteBatch.Draw(slider_parts[0], slider_positions[1], Color.White);

                        // The knob uses its glow texture while the slider row is selected; the two
                        // gears are drawn the same way either way.
                        if (options_choice == 0)
                        {
                            spriteBatch.Draw(glowSlider, slider_positions[2], Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(slider_parts[1], slider_positions[2], Color.White);
                        }

                        if (options_choice == 1)
                        {
                            spriteBatch.Draw(glowButtonDown, wide_button, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(button_down, wide_button, Color.White);
                        }

                        temp.X = 500; ;
                        temp.Y = 564;

                        // The invert button's up or down texture shows the current Input.Inverse
                        // value, and the glow variant shows that row 2 is selected.
                        if (options_choice == 2)
                        {
                            if (Input.Inverse)
                            {
                                spriteBatch.Draw(glowButtonUp, temp, Color.White);
                            }
                            else
                            {
                                spriteBatch.Draw(glowButtonDown, temp, Color.White);
                            }
                        }
                        else
                        {
                            if (Input.Inverse)
                            {
                                spriteBatch.Draw(button_up, temp, Color.White);
                            }
                            else
                            {
                                spriteBatch.Draw(button_down, temp, Color.White);
                            }
                        }

                        temp.X = 800;
                        temp.Y = 600;
                        // The reset button glows while row 3 is selected.
                        if (options_choice == 3)
                        {
                            spriteBatch.Draw(glowButtonUp, temp, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(button_up, temp, Color.White);
                        }

                        temp.X = 450;
                        temp.Y = 544;
                        if (Input.Inverse)
                        {
                            spriteBatch.DrawString(TheFactory.Console, "Slingshot Invert: OFF", temp, Color.LightGreen);
                        }
                        else
                        {
                            spriteBatch.DrawString(TheFactory.Console, "Slingshot Invert: ON", temp, Color.LightGreen);
                        }
                        spriteBatch.DrawString(TheFactory.Console, "Sensitivity", wide_sens, Color.LightGreen);
                        spriteBatch.DrawString(TheFactory.Console, Input.sensitivity.ToString("{00.00}"), wide_sens_text_pos, Color.LightGreen);
                        // This branch only runs in widescreen, so its label is fixed at ON; the
                        // classic branch prints OFF.
                        spriteBatch.DrawString(TheFactory.Console, "WideScreen: ON", wide_button_text, Color.LightGreen);

                        temp.X = 700;
                        temp.Y = 580;
                        spriteBatch.DrawString(TheFactory.Console, "Reset Save Game File", temp, Color.White);
                        
                        spriteBatch.End();
                    }
                    else
                    {
                        spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                        // Classic layout: no trims are drawn, and the options background fills the
                        // screen from the origin.
                        spriteBatch.Draw(options_background, Vector2.Zero, Color.White);
                        spriteBatch.Draw(slider_gauge, sens_pos, Color.White);


                        spriteBatch.Draw(slider_parts[0], slider_positions[0], Color.White);
                        spriteBatch.Draw(slider_parts[0], slider_positions[1], Color.White);

                        if (options_choice == 0)
                        {
                            spriteBatch.Draw(glowSlider, slider_positions[2], Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(slider_parts[1], slider_positions[2], Color.White);
                        }

                        if (options_choice == 1)
                        {
                            spriteBatch.Draw(glowButtonDown, button, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(button_down, button, Color.White);
                        }

                        // Same invert and reset buttons as the widescreen branch, at classic
                        // coordinates.
                        temp.X = 372;
                        temp.Y = 548;

                        if (options_choice == 2)
                        {
                            if (Input.Inverse)
                            {
                                spriteBatch.Draw(glowButtonUp, temp, Color.White);
                            }
                            else
                            {
                                spriteBatch.Draw(glowButtonDown, temp, Color.White);
                            }
                        }
                        else
                        {
                            if (Input.Inverse)
                            {
                                spriteBatch.Draw(button_up, temp, Color.White);
                            }
                            else
                            {
                                spriteBatch.Draw(button_down, temp, Color.White);
                            }
                        }

                        temp.X = 672;
                        temp.Y = 584;
                        if (options_choice == 3)
                        {
                            spriteBatch.Draw(glowButtonUp, temp, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(button_up, temp, Color.White);
                        }


                        temp.X = 322;
                        temp.Y = 528;
                        if (Input.Inverse)
                        {
                            spriteBatch.DrawString(TheFactory.Console, "Slingshot Invert: OFF", temp, Color.LightGreen);
                        }
                        else
                        {
                            spriteBatch.DrawString(TheFactory.Console, "Slingshot Invert: ON", temp, Color.LightGreen);
                        }

                        spriteBatch.DrawString(TheFactory.Console, "Sensitivity", sens, Color.LightGreen);
                        spriteBatch.DrawString(TheFactory.Console, Input.sensitivity.ToString("{00.00}"), sens_text_pos, Color.LightGreen);
                        // This branch only runs in classic mode, so its label is fixed at OFF.
                        spriteBatch.DrawString(TheFactory.Console, "WideScreen: OFF", button_text, Color.LightGreen);
                        temp.X = 572;
                        temp.Y = 564;
                        spriteBatch.DrawString(TheFactory.Console, "Reset Save Game File", temp, Color.White);
                        spriteBatch.End();
                    }

                }
                else
                {
                    // Level picker in widescreen: background and trims first, then prompts, row
                    // labels, the current page of cells, page arrows and finally the selector glow
                    // on top.
                    if (TheFactory.isWidescreen)
                    {
                        spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                        spriteBatch.Draw(level_select_back, wideBackgroundPos, Color.White);
                        spriteBatch.Draw(l_left_trim, Vector2.Zero, Color.White);
                        spriteBatch.Draw(l_right_trim, right_trim_pos, Color.White);
                        spriteBatch.Draw(l_top_trim, top_trim_pos, Color.White);
                        spriteBatch.Draw(l_bottom_trim, bottom_trim_pos, Color.White);


                        // The A and B prompts are drawn at 1.5 times their texture size.
                        spriteBatch.Draw(a_button, wide_a_button_pos, null, Color.White,0f, Vector2.Zero, 1.5f, SpriteEffects.None, 0f);
                        spriteBatch.Draw(b_button, wide_b_button_pos, null, Color.White, 0f, Vector2.Zero, 1.5f, SpriteEffects.None, 0f);
                        temp.X = 570;
                        temp.Y = 750;
                        spriteBatch.DrawString(TheFactory.Console, " - Accept", temp, Color.LightGreen);
                        temp.X = 870;
                        temp.Y = 750;
                        spriteBatch.DrawString(TheFactory.Console, " - Cancel", temp, Color.LightGreen);
                        

                        temp.X = 300;
                        temp.Y = 40;
                        // Row labels are 240 pixels apart, the same step used for the selector and
                        // thumbnail rows.
                        spriteBatch.DrawString(TheFactory.Console, "Story Mode", temp, Color.LightGreen);
                        temp.Y = 280;
                        spriteBatch.DrawString(TheFactory.Console, "Time Trial", temp, Color.LightGreen);
                        temp.Y = 520;
                        spriteBatch.DrawString(TheFactory.Console, "Advanced Mode", temp, Color.LightGreen);

                        // Covers the current page only, capped at level 9: page 1 draws levels
                        // 4..7 and page 2 draws only 8 and 9. Column X is 158 + 255 * (i % 4), so
                        // level 6 is drawn at x 668.
                        for (i = (byte)(4 * level_page); i < Math.Min((4 * level_page) + 4, 10); i++)
                        {
                            // Story cells unlock up to highestLevel; a locked cell shows the lock
                            // moved by (45,8) instead of the thumbnail.
                            if (i <= TheFactory.scores.highestLevel)
                            {
                                thumbnail_temp.X = 158 + (255 * (i % 4));
                                thumbnail_temp.Y = 86;
                                spriteBatch.Draw(Level_Thumb[i], thumbnail_temp, Color.White);
                            }
                            else
                            {
                                thumbnail_temp.X = 203 + (255 * (i % 4));
                                thumbnail_temp.Y = 94;
                                spriteBatch.Draw(lock_image, thumbnail_temp, Color.White);
                            }
                            // Level 0 has only a story cell; its time-trial and advanced cells
                            // stay empty.
                            if (i != 0)
                            {
                                if (i < TheFactory.scores.highestLevel)
                                {
                                    thumbnail_temp.X = 158 + (255 * (i % 4));
                                    thumbnail_temp.Y = 326;
                                    spriteBatch.Draw(Level_Thumb[i], thumbnail_temp, Color.White);
                                    thumbnail_temp.X = 158 + (255 * (i % 4));
                                    thumbnail_temp.Y = 326;
                                    // timeTrialTimes is indexed by level minus one, since level 0
                                    // has no time trial. With no time or a time above three times
                                    // the target, a stopwatch is drawn over the thumbnail;
                                    // otherwise a medal is drawn: at most 1x gold, 2x silver, 3x
                                    // bronze. For example, with a target of 30, 25 gives gold, 50
                                    // silver, 80 bronze and 95 a stopwatch.
                                    if (TheFactory.scores.time_trial[i] == -1 || TheFactory.scores.time_trial[i] > TheFactory.timeTrialTimes[i-1]*3)
                                    {
                                        spriteBatch.Draw(stopwatch, thumbnail_temp, Color.White);
                                    }
                                    else
                                    {
                                        if (TheFactory.scores.time_trial[i] <= TheFactory.timeTrialTimes[i-1])
                                        {
                                            spriteBatch.Draw(gold, thumbnail_temp, Color.White);
                                        }
                                        else if (TheFactory.scores.time_trial[i] <= TheFactory.timeTrialTimes[i-1]*2)
                                        {
                                            spriteBatch.Draw(silver, thumbnail_temp, Color.White);
                                        }
                                        else if (TheFactory.scores.time_trial[i] <= TheFactory.timeTrialTimes[i - 1] * 3)
                                        {
                                            spriteBatch.Draw(bronze, thumbnail_temp, Color.White);
                                        }
                                    }
                                }
                                else
                                {
                                    thumbnail_temp.X = 203 + (260 * (i % 4));
                                    thumbnail_temp.Y = 334;
                                    spriteBatch.Draw(lock_image, thumbnail_temp, Color.White);
                                }
                                // Advanced cells for every level from 1 onward unlock together
                                // once highestLevel reaches 10.
                                if (TheFactory.scores.highestLevel >= 10)
                                {
                                    thumbnail_temp.X = 158 + (255 * (i % 4));
                                    thumbnail_temp.Y = 566;
                                    spriteBatch.Draw(Level_Thumb[i], thumbnail_temp, Color.White);
                                    spriteBatch.Draw(advancedLogo, thumbnail_temp, Color.White);
                                    if (TheFactory.scores.advanced_complete[i] == true)
                                    {
                                        thumbnail_temp.X = 280 + (255 * (i % 4));
                                        thumbnail_temp.Y = 546;
                                        spriteBatch.Draw(advancedCheck, thumbnail_temp, Color.White);
                                    }
                                }
                                else
                                {
                                    thumbnail_temp.X = 203 + (260 * (i % 4));
                                    thumbnail_temp.Y = 574;
                                    spriteBatch.Draw(lock_image, thumbnail_temp, Color.White);
                                }
                            }

                        }

                        // A left arrow pair appears on both lower rows for any page after the
                        // first, and a right pair on pages 0 and 1.
                        if (level_page > 0)
                        {
                            temp.X = 228;
                            temp.Y = 260;
                            spriteBatch.Draw(leftArrow, temp, Color.White);
                            temp.Y += 240;
                            spriteBatch.Draw(leftArrow, temp, Color.White);
                        }

                        if (level_page < 2)
                        {
                            temp.X = 928;
                            temp.Y = 260;
                            spriteBatch.Draw(rightArrow, temp, Color.White);
                            temp.Y += 240;
                            spriteBatch.Draw(rightArrow, temp, Color.White);
                        }


                        // The glow follows the cell grid: column 2, time-trial row gives (158 +
                        // 510, 86 + 240) = (668,326), the same point as that cell's thumbnail.
                        level_selector.X = 158 + (255 * (level_choice));
                        level_selector.Y = 86 + (240 * (mode_choice));
                        spriteBatch.Draw(glow, level_selector, Color.White);


                        spriteBatch.End();
                    }
                    else
                    {


                        // Classic layout of the same picker from the origin. Thumbnail columns
                        // start at x 30, and the time-trial row shows a stopwatch over unlocked
                        // cells instead of medals.
                        spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                        spriteBatch.Draw(level_select_back, Vector2.Zero, Color.White);

                        spriteBatch.Draw(a_button, a_button_pos, null, Color.White, 0f, Vector2.Zero, 1.5f, SpriteEffects.None, 0f);
                        spriteBatch.Draw(b_button, b_button_pos, null, Color.White, 0f, Vector2.Zero, 1.5f, SpriteEffects.None, 0f);

                        temp.X = 442;
                        temp.Y = 734;
                        spriteBatch.DrawString(TheFactory.Console, " - Accept", temp, Color.LightGreen);
                        temp.X = 742;
                        spriteBatch.DrawString(TheFactory.Console, " - Cancel", temp, Color.LightGreen);


                        temp.X = 44;
                        temp.Y = 24;
                        spriteBatch.DrawString(TheFactory.Console, "Story Mode", temp, Color.LightGreen);
                        temp.Y = 264;
                        spriteBatch.DrawString(TheFactory.Console, "Time Trial", temp, Color.LightGreen);
                        temp.Y = 504;
                        spriteBatch.DrawString(TheFactory.Console, "Advanced Mode", temp, Color.LightGreen);

                        // Same page range and column step as the widescreen loop; level 6 is drawn
                        // at x 30 + 510 = 540.
                        for (i = (byte)(4 * level_page); i < Math.Min((4 * level_page) + 4, 10); i++)
                        {
                            if (i <= TheFactory.scores.highestLevel)
                            {
                                thumbnail_temp.X = 30 + (255 * (i % 4));
                                thumbnail_temp.Y = 70;
                                spriteBatch.Draw(Level_Thumb[i], thumbnail_temp, Color.White);
                            }
                            else
                            {
                                thumbnail_temp.X = 75 + (255 * (i % 4));
                                thumbnail_temp.Y = 78;
                                spriteBatch.Draw(lock_image, thumbnail_temp, Color.White);
                            }
                            if (i != 0)
                            {
                                if (i < TheFactory.scores.highestLevel)
                                {
                                    thumbnail_temp.X = 30 + (255 * (i % 4));
                                    thumbnail_temp.Y = 310;
                                    spriteBatch.Draw(Level_Thumb[i], thumbnail_temp, Color.White);
                                    thumbnail_temp.X = 30 + (255 * (i % 4));
                                    thumbnail_temp.Y = 310;
                                    spriteBatch.Draw(stopwatch, thumbnail_temp, Color.White);
                                }
                                else
                                {
                                    thumbnail_temp.X = 75 + (260 * (i % 4));
                                    thumbnail_temp.Y = 318;
                                    spriteBatch.Draw(lock_image, thumbnail_temp, Color.White);
                                }
                                // Highest level is actually 10 so advanced is unlocked
                                if (TheFactory.scores.highestLevel >= 10)
                                {
                                    thumbnail_temp.X = 30 + (255 * (i % 4));
                                    thumbnail_temp.Y = 550;
                                    spriteBatch.Draw(Level_Thumb[i], thumbnail_temp, Color.White);
                                    spriteBatch.Draw(advancedLogo, thumbnail_temp, Color.White);
                                    if (TheFactory.scores.advanced_complete[i] == true)
                                    {
                                        thumbnail_temp.X = 152 + (255 * (i % 4));
                                        thumbnail_temp.Y = 530;
                                        spriteBatch.Draw(advancedCheck, thumbnail_temp, Color.White);
                                    }
                                }
                                else
                                {
                                    thumbnail_temp.X = 75 + (260 * (i % 4));
                                    thumbnail_temp.Y = 558;
                                    spriteBatch.Draw(lock_image, thumbnail_temp, Color.White);
                                }
                            }

                        }

                        if (level_page > 0)
                        {
                            temp.X = 300;
                            temp.Y = 244;
                            spriteBatch.Draw(leftArrow, temp, Color.White);
                            temp.Y += 240;
                            spriteBatch.Draw(leftArrow, temp, Color.White);
                        }

                        if (level_page < 2)
                        {
                            temp.X = 700;
                            temp.Y = 244;
                            spriteBatch.Draw(rightArrow, temp, Color.White);
                            temp.Y += 240;
                            spriteBatch.Draw(rightArrow, temp, Color.White);
                        }


                        // The classic selector for column 2, time-trial row is at (540,310),
                        // matching that cell's thumbnail.
                        level_selector.X = 30 + (255 * (level_choice));
                        level_selector.Y = 70 + (240 * (mode_choice));
                        spriteBatch.Draw(glow, level_selector, Color.White);


                        spriteBatch.End();
                    }
                }
            }

            // The warning is placed at the menu panel's position for the current layout and drawn
            // in red with the Error font.
            if (Input.Disconnected)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                if (TheFactory.isWidescreen)
                {
                    spriteBatch.DrawString(TheFactory.Error, "Controller is Disconnected", wideBackgroundPos, Color.Red);
                }
                else
                {
                    spriteBatch.DrawString(TheFactory.Error, "Controller is Disconnected", backgroundPos, Color.Red);
                }
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Switches between 1280x800 and 1024x768 and rebuilds the size-dependent graphics
        /// resources. A request for the mode already active returns before anything is touched.
        /// </summary>
        public void setWidescreen(bool isNowWidescreen)
        {
            if (isNowWidescreen && !TheFactory.isWidescreen)
            {
                // 1280x800 leaves a (128,16) margin around a centred 1024x768 area, since (1280 -
                // 1024) / 2 = 128 and (800 - 768) / 2 = 16; all the wide positions in this class
                // use that offset.
                TheFactory.graphics.PreferredBackBufferWidth = 1280;
                TheFactory.graphics.PreferredBackBufferHeight = 800;
            }
            else if (!isNowWidescreen && TheFactory.isWidescreen)
            {
                TheFactory.graphics.PreferredBackBufferWidth = 1024;
                TheFactory.graphics.PreferredBackBufferHeight = 768;
            }
            else
            {
                return;
            }

            // The flag is updated before ApplyChanges, so the resolution the device applies and
            // the layout Draw uses change together.
            TheFactory.isWidescreen = isNowWidescreen;
            TheFactory.graphics.ApplyChanges();

            // Create render targets to the backs of spriteblends
            TheFactory.Stage1RenderTarget = new RenderTarget2D(
                TheFactory.graphics.GraphicsDevice,
                TheFactory.graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
                TheFactory.graphics.GraphicsDevice.PresentationParameters.BackBufferHeight,
                1, SurfaceFormat.Color);

            // Both render targets are recreated from the new back-buffer size, so they match the
            // resized screen.
            TheFactory.Stage2RenderTarget = new RenderTarget2D(
               TheFactory.graphics.GraphicsDevice,
               TheFactory.graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
               TheFactory.graphics.GraphicsDevice.PresentationParameters.BackBufferHeight,
               1, SurfaceFormat.Color);

            // ShaderTexture takes its width, height and format from Stage1RenderTarget, so it must
            // be created after that target.
            TheFactory.ShaderTexture = new Texture2D(
               TheFactory.graphics.GraphicsDevice,
               TheFactory.Stage1RenderTarget.Width,
               TheFactory.Stage1RenderTarget.Height,
               1, TextureUsage.None,
               TheFactory.Stage1RenderTarget.Format);

            // Stores the render target now bound at slot 0 in TheFactory.temp, then sets
            // InGameState.resetLevel so the level is reset after the resolution change.
            TheFactory.temp = (RenderTarget2D)TheFactory.graphics.GraphicsDevice.GetRenderTarget(0);
            InGameState.resetLevel = true;
            
        }
    }
}
