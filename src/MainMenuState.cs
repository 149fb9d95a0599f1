/*
 * Runs the title screen as a GameState with three screens chosen by two flags: the main menu, an
 * options page and a level selector, each with its own Update branch and a matching Draw branch.
 * Initialize fixes the starting selection and screen positions, LoadContent loads the textures and
 * sets loaded, and then Update and Draw run each frame. Those two share the selection bytes, the
 * eased gear and selector values and the flicker state. Update also polls TryLoadGame until a save
 * is read from a chosen storage device into TheFactory.scores, which the level selector uses to
 * lock levels and show medals. The options page edits Input settings, switches resolution through
 * setWidescreen and can reset and rewrite the save.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;

namespace TheFactory
{
    /*Main menu settings*/
    public class MainMenuState : GameState
    {

        /// <summary>
        /// Full-screen art for the main menu; in widescreen it is drawn at wideBackgroundPos,
        /// otherwise at the origin.
        /// </summary>
        Texture2D MainMenuBack;
        Texture2D level_select_back; //background for level select
        Texture2D glow; //selection glow
        Texture2D lock_image; //lock image
        Texture2D left_trim;
        Texture2D right_trim;
        Texture2D advancedLogo;
        Texture2D leftArrow;
        Texture2D rightArrow;
        /// <summary>
        /// One highlight per menu entry, indexed by menu_choice, which Update maps as 0 level
        /// select, 1 options, 2 pushCredits and 3 popThis; only the current one is drawn, tinted by
        /// fade.
        /// </summary>
        Texture2D[] SG_Light;
        /// <summary>
        /// Loaded as Level_Thumb0 to Level_Thumb9 and indexed by the level number level_page * 4 +
        /// level_choice, so valid indices are 0 to 9.
        /// </summary>
        Texture2D[] Level_Thumb; //thumbnails of levels
        /// <summary>
        /// Index 0 is the gear drawn twice beside the sensitivity slider, index 1 the plain knob
        /// drawn when the slider is not the selected option.
        /// </summary>
        Texture2D[] slider_parts;
        /// <summary>
        /// The gear turns toward the current entry while Selector slides vertically to it; both are
        /// eased in Update.
        /// </summary>
        Texture2D selectorGear, Selector;
        Texture2D gearShadow;

        Texture2D options_background;
        Texture2D top_trim, bottom_trim;
        Texture2D slider_gauge;
        Texture2D o_top_trim, o_right_trim, o_bottom_trim, o_left_trim;
        Texture2D button_up, button_down;
        Texture2D stopwatch;
        Texture2D advancedCheck;
        Texture2D gold, silver, bronze;
        Texture2D l_top_trim, l_right_trim, l_bottom_trim, l_left_trim;
        Texture2D a_button, b_button;
        Texture2D glowButtonUp, glowButtonDown;
        Texture2D glowSlider;

        /// <summary>
        /// Destination rectangle for the level-select glow; Draw moves its X and Y to the chosen
        /// column and mode row, and the glow texture is stretched to its 196 by 148 size.
        /// </summary>
        Rectangle level_selector; //selector for a level

        /// <summary>
        /// Y the selector slides toward, recomputed on each main-menu Update from menu_choice.
        /// </summary>
        float targetY;
        /// <summary>
        /// Angles in degrees; they are converted with ToRadians only when drawn.
        /// </summary>
        float gearRotation, targetGearRotation;
        /// <summary>
        /// Phase of the sine that scales how much brightness each flicker call removes; it advances
        /// only while flickering and is not reset after Initialize.
        /// </summary>
        float sinTimer;

        /// <summary>
        /// gearOrigin is the pivot inside the gear texture, so the gear turns about that point
        /// rather than its top-left corner.
        /// </summary>
        Vector2 gearPosition, selectorPosition, gearOrigin;
        Vector2 thumbnail_temp;
        /// <summary>
        /// Standard-layout anchors; each wide_ counterpart is this value plus wideBackgroundPos,
        /// computed once in Initialize.
        /// </summary>
        Vector2 right_trim_pos, sens_pos, wide_sens_pos;
        /// <summary>
        /// Filled in Initialize as SG_LightPos shifted by wideBackgroundPos.
        /// </summary>
        Vector2[] wideSG_LightPos;
        Vector2[] SG_LightPos;
        /// <summary>
        /// wideBackgroundPos (128,16) is half the size difference between the 1280x800 and 1024x768
        /// back buffers set in setWidescreen, so adding it to a standard position centres the
        /// standard layout on the wider screen.
        /// </summary>
        Vector2 wideBackgroundPos, wideGearPos, wideSelectorPos;
        Vector2 top_trim_pos, bottom_trim_pos, sens_text_pos, wide_sens_text_pos, sens, wide_sens, wide_button, button, button_text, wide_button_text;
        Vector2 temp, a_button_pos, b_button_pos, wide_a_button_pos, wide_b_button_pos;
        /// <summary>
        /// Recomputed on each options Update from Input.sensitivity: entries 0 and 1 are the two
        /// gear centres, entry 2 the knob's top-left corner.
        /// </summary>
        Vector2[] slider_positions;
        /// <summary>
        /// Centre of the gear texture, used as its rotation origin and, halved, as an offset in the
        /// gear positions; it reads the texture's size, so it is set only after that texture is
        /// loaded.
        /// </summary>
        Vector2 slider_center;

        /// <summary>
        /// menu_choice is the highlighted main-menu entry, kept in 0 to 3 by Update; i is a shared
        /// counter used by the while loops in Initialize, LoadContent, the save reset in Update and
        /// the thumbnail loops in Draw.
        /// </summary>
        byte menu_choice, i;
        /// <summary>
        /// fade is the highlighted light's brightness, used for every colour channel; fadeTimer
        /// counts Update calls in the current phase and fadeRand is that phase's length in calls.
        /// </summary>
        byte fade, fadeTimer, fadeRand;
        //Level Selector values
        byte level_page; //which section of level selection user is on
        /// <summary>
        /// Column within the page, 0 to 3; the level number is level_page * 4 + level_choice.
        /// </summary>
        byte level_choice; //which level user is on
        /// <summary>
        /// Row of the glow in the level selector, kept in 0 to 2 and copied into GameState.mode
        /// when a level starts.
        /// </summary>
        byte mode_choice; //story, time trial, or advanced
        /// <summary>
        /// 0 is the sensitivity slider, 1 the widescreen button, 2 the invert button handled by the
        /// final else branch in Update, 3 the save reset; kept in 0 to 3.
        /// </summary>
        byte options_choice; //which option you're on

		/// <summary>
		/// False means the light stays fully lit for fadeRand calls; true means it loses random
		/// brightness on each call for fadeRand calls.
		/// </summary>
		bool flicker; //indicator for flicker mode

        /// <summary>
        /// Static, so once any instance has loaded the save, later instances skip TryLoadGame.
        /// </summary>
        static bool isLoaded = false; //indicator for externally loading game save
        /// <summary>
        /// The pending storage selector request from TryLoadGame; it is kept across calls so the
        /// same request is polled until it completes.
        /// </summary>
        public static IAsyncResult result = null;

        /// <summary>
        /// Together with isOptions selects the active screen; with neither set the main menu runs,
        /// and Update tests isOptions before falling through to the level selector.
        /// </summary>
        bool isSelectingLevel;
        bool isOptions;

        /// <summary>
        /// Sets the starting selection, the flicker state and the fixed screen positions; wide
        /// positions are derived here from the standard ones, so changing a standard position moves
        /// its wide counterpart too.
        /// </summary>
        public override void Initialize()
        {
            //initialize gear to first selection
            gearOrigin = new Vector2(160, 160);
            // Equals targetGearRotation for entry 0 (12 + 63.5 * 0), so the gear does not swing on
            // the first frame.
            gearRotation = 12;
            menu_choice = 0;
            //initialize menu light positions
            gearPosition = new Vector2(165, 732);
            // Y matches targetY for entry 0, so the selector starts already in place.
            selectorPosition = new Vector2(295, 220);
            // Made here, not in LoadContent, which runs on the loader thread and may not have
            // reached them yet.
            wideSG_LightPos = new Vector2[4];
            SG_LightPos = new Vector2[4];
            for (byte i = 0; i < 4; i++)
            {
                // Lights stack 144 pixels apart, the same step as the selector's targetY, giving Y
                // values 224, 368, 512 and 656.
                SG_LightPos[i] = new Vector2(992, 224 + 144 * i);
            }
            wideBackgroundPos = new Vector2(128, 16);
            i = 0;
            while (i < 4)
            {
                // The same (128,16) shift as wideBackgroundPos, applied per component.
                wideSG_LightPos[i].X = SG_LightPos[i].X + 128;
                wideSG_LightPos[i].Y = SG_LightPos[i].Y + 16;
                i++;
            }
            wideGearPos.X = gearPosition.X + 128;
            wideGearPos.Y = gearPosition.Y + 16;
            //initialize flicker effects
			fade = 255;
			fadeTimer = 0;
			sinTimer = 0;
			flicker = false;
			// The first steady phase lasts 60 to 254 calls, the range also used when a flicker
			// ends; Random.Next's upper bound is exclusive, so the result fits in a byte.
			fadeRand = (byte) TheFactory.rand.Next(60, 255);
            //initialize level selector
            level_page = 0;
            isSelectingLevel = false;
            level_choice = 0;
            // The size matches the glow's destination; later code changes only X and Y.
            level_selector = new Rectangle(0, 0, 196, 148);
            //initialize options
            isOptions = false;
            options_choice = 0;

            right_trim_pos = new Vector2(1152, 0);
            top_trim_pos = new Vector2(128, 0);
            bottom_trim_pos = new Vector2(128, 784);
            sens_pos = new Vector2(122, 284);
            // Each Vector2.Add here writes standard position plus (128,16) into the wide field,
            // e.g. sens_pos (122,284) gives wide_sens_pos (250,300).
            Vector2.Add(ref sens_pos, ref wideBackgroundPos, out wide_sens_pos);
            sens_text_pos = new Vector2(650, 300);
            Vector2.Add(ref sens_text_pos, ref wideBackgroundPos, out wide_sens_text_pos);
            sens = new Vector2(122, 250);
            Vector2.Add(ref sens, ref wideBackgroundPos, out wide_sens);
            button = new Vector2(122, 500);
            Vector2.Add(ref button, ref wideBackgroundPos, out wide_button);
            button_text = new Vector2(122, 450);
            Vector2.Add(ref button_text, ref wideBackgroundPos, out wide_button_text);

            // Positions of the A and B button icons in the level selector, each with a wide copy
            // from the same offset.
            a_button_pos = new Vector2(400, 720);
            Vector2.Add(ref a_button_pos, ref wideBackgroundPos, out wide_a_button_pos);
            b_button_pos = new Vector2(700, 720);
            Vector2.Add(ref b_button_pos, ref wideBackgroundPos, out wide_b_button_pos);
        }

        /// <summary>
        /// Allocates the texture arrays and slider_positions and loads each asset by name; options
        /// Update writes into slider_positions, so it relies on this having run.
        /// </summary>
        public override void LoadContent(ContentManager content)
        {
            SG_Light = new Texture2D[4];
            Level_Thumb = new Texture2D[10];
            slider_parts = new Texture2D[2];
            slider_positions = new Vector2[3];

            //load everything
            MainMenuBack = content.Load<Texture2D>("main_menu_back");
            SG_Light[0] = content.Load<Texture2D>("light_startgame");
            SG_Light[1] = content.Load<Texture2D>("light_options");
            SG_Light[2] = content.Load<Texture2D>("light_credits");
            SG_Light[3] = content.Load<Texture2D>("light_exit");
            selectorGear = content.Load<Texture2D>("gear");
            Selector = content.Load<Texture2D>("selector");
            gearShadow = content.Load<Texture2D>("gear_shadow");
            level_select_back = content.Load<Texture2D>("level_select");

            //load level thumbnails
            i = 0;
            while (i < 10)
            {
                // Asset names are built from the counter, Level_Thumb0 through Level_Thumb9,
                // matching the ten array slots.
                Level_Thumb[i] = content.Load<Texture2D>("Level_Thumb" + i);
                i++;
            }
            lock_image = content.Load<Texture2D>("lock");
            
            options_background = content.Load<Texture2D>("menu_options");
            left_trim = content.Load<Texture2D>("trim_left");
            right_trim = content.Load<Texture2D>("trim_right");
            top_trim = content.Load<Texture2D>("trim_top");
            bottom_trim = content.Load<Texture2D>("trim_bottom");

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


            // Half the gear texture's width and height, e.g. a texture 200 pixels wide gives X
            // 100; it is computed after the load because it reads the texture's size.
            slider_center = new Vector2(slider_parts[0].Width * .5f, slider_parts[0].Height * .5f);

            // Raised only after every Load above has returned.
            loaded = true; //game is loaded
        }

        /// <summary>
        /// Polls the save load, then runs exactly one of three branches chosen by isSelectingLevel
        /// and isOptions; the menu branch may set one of those flags, and the new screen takes over
        /// on the next call.
        /// </summary>
        public override void Update()
        {
            // Until a save has been read this calls TryLoadGame every frame; that method returns
            // at once while the Guide is visible or the selector is still open, so the menu keeps
            // running meanwhile.
            if (!isLoaded)
            {
                TryLoadGame("SaveGame.xml");
            }


            if (!isSelectingLevel && !isOptions)
            {
                //select or confirm menu choice
                if (Input.isButtonPressed(Buttons.DPadDown) || Input.isButtonPressed(Buttons.LeftThumbstickDown))
                {
                    // Down moves to the next entry, stopping at 3; each move restarts the flicker
                    // in a steady phase of 0 to 59 calls, shorter than the 60 to 254 used
                    // elsewhere, so the new light can start flickering sooner.
                    if (menu_choice < 3)
                    {
                        menu_choice++;
                        fadeRand = (byte)TheFactory.rand.Next(0, 60);
                        fadeTimer = 0;
                        flicker = false;
                    }
                }
                // Up mirrors down, stopping at entry 0, and restarts the flicker the same way.
                if (Input.isButtonPressed(Buttons.DPadUp) || Input.isButtonPressed(Buttons.LeftThumbstickUp))
                {
                    if (menu_choice > 0)
                    {
                        menu_choice--;
                        fadeRand = (byte)TheFactory.rand.Next(0, 60);
                        fadeTimer = 0;
                        flicker = false;
                    }
                }
                // The main menu acts on release of A or Start, while the level selector tests for
                // a press.
                if (Input.isButtonReleased(Buttons.A) || Input.isButtonReleased(Buttons.Start))
                {
                    // Opening level select or options only sets a local flag; credits and the last
                    // entry set static GameState flags for other code to act on.
                    switch (menu_choice)
                    {
                        case 0:
                            isSelectingLevel = true;
                            break;
                        case 1:
                            isOptions = true;
                            break;
                        case 2:
                            GameState.pushCredits = true;
                            break;
                        default:
                            GameState.popThis = true;
                            break;
                    }
                }

                //--selector system (for menu)--//
                targetY = 220 + 144 * menu_choice;
                // Each entry is 63.5 degrees further round, e.g. entry 2 targets 12 + 127 = 139; a
                // lerp factor of 0.15 closes 15 percent of the remaining gap per call, so going
                // from 12 toward 75.5 the first call reaches about 21.5.
                targetGearRotation = 12 + 63.5f * menu_choice;
                gearRotation = MathHelper.Lerp(gearRotation, targetGearRotation, .15f);
                selectorPosition.Y = MathHelper.Lerp(selectorPosition.Y, targetY, .15f);

                //flicker effects
                if (!flicker)
                {
                    // Steady phase: the light is held at full brightness for fadeRand calls, then
                    // a flicker phase of 0 to 59 calls begins.
                    if (fadeTimer < fadeRand)
                    {
                        fade = 255;
                        fadeTimer++;
                    }
                    else
                    {
                        fadeRand = (byte)TheFactory.rand.Next(0, 60);
                        fadeTimer = 0;
                        flicker = true;
                    }
                }
                else
                {
                    if (fadeTimer < fadeRand)
                    {
                        // Each flicker call subtracts a random share of |sin(sinTimer)| * 255 from
                        // fade, e.g. with sinTimer near 1.57 the ceiling is 254 and near 0 it is
                        // close to 0; fade is not restored inside this phase, so reductions build
                        // on each other until the next steady phase sets 255.
                        fade -= (byte)(TheFactory.rand.NextDouble() * ((int)(Math.Abs(Math.Sin(sinTimer) * 255))));
                        sinTimer += .05f;
                        fadeTimer++;
                    }
                    else
                    {
                        // The flicker ends and the next steady phase lasts 60 to 254 calls.
                        fadeRand = (byte)TheFactory.rand.Next(60, 255);
                        fadeTimer = 0;
                        flicker = false;
                    }
                }
            }


            else if (isOptions)
            {
                // B returns to the main menu; the rest of this branch still runs for this call.
                if (Input.isButtonPressed(Buttons.B))
                {
                    isOptions = false;
                }
                // Option movement acts on release, unlike the main menu's press test.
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
                    // Sensitivity changes by 0.05 on each call in which left or right is reported
                    // down, and the bounds stop it near 2.5 and 10; from 5.0, about 50 such calls
                    // reach 7.5.
                    if (Input.isButtonDown(Buttons.DPadLeft) || Input.isButtonDown(Buttons.LeftThumbstickLeft))
                    {
                        if (Input.sensitivity > 2.5)
                            Input.sensitivity -= .05f;
                    }
                    else if (Input.isButtonDown(Buttons.DPadRight) || Input.isButtonDown(Buttons.LeftThumbstickRight))
                    {
                        if (Input.sensitivity < 10)
                            Input.sensitivity += .05f;
                    }
                }
                else if (options_choice == 1)
                {
                    // A flips the resolution through setWidescreen, which also updates
                    // TheFactory.isWidescreen, so each release toggles it once.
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
                else if (options_choice == 3)
                {
                    if (Input.isButtonReleased(Buttons.A))
                    {
                        // Progress is cleared in memory first for all ten levels: highest level 0,
                        // each time trial -1 (the not-completed value the medal code tests) and
                        // each advanced flag false.
                        TheFactory.scores.highestLevel = 0;
                        i = 0;
                        while (i < 10)
                        {
                            TheFactory.scores.time_trial[i] = -1;
                            TheFactory.scores.advanced_complete[i] = false;
                            i++;
                        }

                        //Save the game

                        string filename = "SaveGame.xml";
                        // start; the game loop goes on while the Guide shows the selector, and
                        // the save is written in its callback once the player has chosen
                        if (!Guide.IsVisible)
                        {
                            // Skipped while the Guide is already visible; in that case the reset
                            // stays in memory and no file is written.
                            Guide.BeginShowStorageDeviceSelector(delegate(IAsyncResult result)
                            {
                                StorageDevice device;
                                StorageContainer container;
                                // The callback receives the chosen device here; a null or
                                // disconnected device skips the write, leaving the reset only in
                                // memory.
                                device = Guide.EndShowStorageDeviceSelector(result);
                                // Check to see whether a device was chosen and is connected.
                                if (device != null && device.IsConnected)
                                {
                                    // Opens the TheFactory container, the same name TryLoadGame
                                    // reads from, and builds the full path under it, so this
                                    // writes the file that start-up loads.
                                    container = device.OpenContainer("TheFactory");
                                    filename = Path.Combine(container.Path, filename);

                                    // Create the file.
                                    FileStream stream = File.Create(filename);

                                    // Convert the object to xml data and put it in the stream
                                    XmlSerializer serializer = new XmlSerializer(typeof(Scores));
                                    // Serializes the whole Scores object; File.Create truncates,
                                    // so any earlier save is overwritten.
                                    serializer.Serialize(stream, TheFactory.scores);

                                    // Close the file
                                    stream.Close();
                                    container.Dispose();
                                }
                            }, null);
                        }
                    }
                }
                else
                {
                    // Any other choice, which in range can only be 2, toggles Input.Inverse on A
                    // release.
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

                // The slider geometry is rebuilt every options call, so it follows both
                // sensitivity changes and a resolution switch made this frame.
                if (TheFactory.isWidescreen)
                {
                    // Same 44-pixels-per-unit formula as the standard layout with different base
                    // offsets; these positions do not use wideBackgroundPos.
                    slider_positions[0].X = 188 + 44 * Input.sensitivity + slider_center.X * 0.5f;
                    slider_positions[0].Y = 300 + slider_center.Y * .5f;
                    slider_positions[1].X = 270 + 44 * Input.sensitivity + slider_center.X * 0.5f;
                    slider_positions[1].Y = 300 + slider_center.Y * .5f;
                    slider_positions[2].X = 198 + 44 * Input.sensitivity;
                    slider_positions[2].Y = 300;
                }
                else
                {
                    // At sensitivity 5 the knob X is 50 + 44 * 5 = 270 and the first gear centre X
                    // is 38 + 220 + slider_center.X * 0.5.
                    slider_positions[0].X = 38 + 44 * Input.sensitivity + slider_center.X * 0.5f;
                    slider_positions[0].Y = 284 + slider_center.Y * .5f;
                    slider_positions[1].X = 120 + 44 * Input.sensitivity + slider_center.X * 0.5f;
                    slider_positions[1].Y = 282 + slider_center.Y * .5f;
                    slider_positions[2].X = 50 + 44 * Input.sensitivity;
                    slider_positions[2].Y = 282;
                }
            }


            else
            {
                // B returns to the main menu, but the input checks below still run for this call.
                if (Input.isButtonPressed(Buttons.B))
                {
                    isSelectingLevel = false;
                }
                //select or confirm level choice
                if (Input.isButtonPressed(Buttons.DPadRight) || Input.isButtonPressed(Buttons.LeftThumbstickRight))
                {
                    // Right moves one column and caps the level number at 9; reaching column 4
                    // rolls to column 0 of the next page, e.g. page 1 column 3 (level 7) goes to
                    // page 2 column 0 (level 8), and page 2 column 1 (level 9) goes no further.
                    if (level_choice < 4 && (level_page * 4 + level_choice) < 9)
                    {
                        level_choice++;
                        if (level_choice == 4 && level_page < 3)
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
                        // Decrementing a byte at 0 wraps to 255, which marks stepping off the left
                        // edge: the choice moves to column 3 of the previous page, or stays at
                        // column 0 on page 0.
                        level_choice--;
                        if (level_choice == 255)
                        {
                            if (level_page > 0)
                            {
                                level_page--;
                                level_choice = 3;
                            }
                            else
                                level_choice = 0;
                        }
                    }
                }
                if (Input.isButtonPressed(Buttons.DPadDown) || Input.isButtonPressed(Buttons.LeftThumbstickDown))
                {
                    // Up and down pick the mode row, kept in 0 to 2.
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
                // Story needs highestLevel at least the level, time trial needs highestLevel above
                // it and a level above 0, advanced needs highestLevel of 10 or more and a level
                // above 0; with highestLevel 3, story allows levels 0 to 3 and time trial 1 to 2.
                if (Input.isButtonPressed(Buttons.A) || Input.isButtonPressed(Buttons.Start))
                {
                    //check for which modes and levels are available
                    if ((mode_choice == 0 && TheFactory.scores.highestLevel >= (level_page * 4 + level_choice)) //story mode
                     || (mode_choice == 1 && (TheFactory.scores.highestLevel > (level_page * 4 + level_choice)) && (level_page * 4 + level_choice) > 0) //time trial
                     || (mode_choice == 2 && TheFactory.scores.highestLevel >= 10 && (level_page * 4 + level_choice) > 0)) //advanced mode
                    {
                        // The level number and mode go into GameState statics, pushNext is raised,
                        // and the selector closes so the main menu is active when this state runs
                        // again.
                        GameState.currentLevel = (byte)(level_page * 4 + level_choice);
                        GameState.mode = mode_choice;
                        GameState.pushNext = true;
                        isSelectingLevel = false;
                    }
                    
                }
            }
        }

        /// <summary>
        /// Polled from Update until isLoaded is set: it starts the storage selector once, checks on
        /// each call whether it has finished, then reads the named file from the TheFactory
        /// container into TheFactory.scores. It never waits; each early return leaves the state so
        /// a later call continues from there.
        /// </summary>
        public static void TryLoadGame(string filename)
        {
            // Nothing is started or finished while the Guide is on screen.
            if (Guide.IsVisible)
            {
                return;
            }
            // result stays set between calls, so at most one selector request started here is
            // pending at a time.
            if (result == null)
            {
                result = Guide.BeginShowStorageDeviceSelector(null, null);
            }
            if (result.IsCompleted)
            {
                // A cancelled selector gives null; a new request starts at once, so the player is
                // asked again until a device is chosen.
                TheFactory.device = Guide.EndShowStorageDeviceSelector(result);
                if (null == TheFactory.device)
                {
                    result = null;
                    result = Guide.BeginShowStorageDeviceSelector(null, null);
                    return;
                }

                StorageContainer container;
                FileStream stream = null;
                container = TheFactory.device.OpenContainer("TheFactory");
                // The file name becomes a path inside the container.
                filename = Path.Combine(container.Path, filename);
                if (!isLoaded)
                {
                    // Check to see whether the save exists.
                    if (File.Exists(filename))
                    {
                        // Open the file.
                        stream = File.OpenRead(filename);
                        // Read the data from the file.
                        XmlSerializer serializer2 = new XmlSerializer(typeof(Scores));
                        // Replaces the whole Scores object with the one read from the file.
                        TheFactory.scores = (Scores)serializer2.Deserialize(stream);
                        // Close the file.
                        stream.Close();

                    }
                    else
                    {
                        // Without a save file only highestLevel is set on the existing scores
                        // object; its other fields keep their values.
                        TheFactory.scores.highestLevel = 0;
                    }//if file doesn't exist

                    container.Dispose();
                }//if not loaded
                // Set whether or not the file existed, so Update stops calling this method.
                isLoaded = true;
            }
        }

        /// <summary>
        /// Draws the screen picked by the same flags Update uses, each in a standard and a
        /// widescreen variant, then overlays the disconnected-controller warning if needed. Each
        /// branch opens and ends its own Deferred batch, so sprites stack in call order.
        /// </summary>
        public override void Draw(ref SpriteBatch spriteBatch)
        {
            if (!isSelectingLevel && !isOptions)
            {
                if (TheFactory.isWidescreen)
                {
                    // Only the selector's wide position is derived per frame, because
                    // selectorPosition moves in Update.
                    wideSelectorPos.X = selectorPosition.X + 128;
                    wideSelectorPos.Y = selectorPosition.Y + 16;
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
                    spriteBatch.Draw(MainMenuBack, wideBackgroundPos, Color.White);
                    // Only the current entry's light is drawn, with fade in every channel
                    // including alpha, so lowering fade darkens and fades it together.
                    spriteBatch.Draw(SG_Light[menu_choice], wideSG_LightPos[menu_choice], new Color(fade, fade, fade, fade));
                    spriteBatch.Draw(left_trim, Vector2.Zero, Color.White);
                    spriteBatch.Draw(right_trim, right_trim_pos, Color.White);
                    spriteBatch.Draw(top_trim, top_trim_pos, Color.White);
                    spriteBatch.Draw(bottom_trim, bottom_trim_pos, Color.White);
                    // The gear rotates about gearOrigin by gearRotation converted from degrees;
                    // its shadow follows unrotated, and with Deferred sorting the later call draws
                    // on top whatever layer depth is passed.
                    spriteBatch.Draw(selectorGear, wideGearPos, null, Color.White, MathHelper.ToRadians(gearRotation), gearOrigin, 1, SpriteEffects.None, 0);
                    spriteBatch.Draw(gearShadow, wideGearPos, null, Color.White, 0, gearOrigin, 1, SpriteEffects.None, 1);
                    spriteBatch.Draw(Selector, wideSelectorPos, Color.White);
                    spriteBatch.End();
                }
                else
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
                    spriteBatch.Draw(MainMenuBack, Vector2.Zero, Color.White);
                    spriteBatch.Draw(SG_Light[menu_choice], SG_LightPos[menu_choice], new Color(fade, fade, fade, fade));
                    spriteBatch.Draw(selectorGear, gearPosition, null, Color.White, MathHelper.ToRadians(gearRotation), gearOrigin, 1, SpriteEffects.None, 0);
                    spriteBatch.Draw(gearShadow, gearPosition, null, Color.White, 0, gearOrigin, 1, SpriteEffects.None, 1);
                    spriteBatch.Draw(Selector, selectorPosition, Color.White);
                    spriteBatch.End();
                }
            }


            else if (isOptions)
            {
                // The selected option swaps its control to a glow texture; the rest of the page is
                // the same in both layouts apart from trims and offsets.
                if (TheFactory.isWidescreen)
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
                    spriteBatch.Draw(o_left_trim, Vector2.Zero, Color.White);
                    spriteBatch.Draw(o_right_trim, right_trim_pos, Color.White);
                    spriteBatch.Draw(o_top_trim, top_trim_pos, Color.White);
                    spriteBatch.Draw(o_bottom_trim, bottom_trim_pos, Color.White);

                    spriteBatch.Draw(options_background, wideBackgroundPos, Color.White);
                    spriteBatch.Draw(slider_gauge, wide_sens_pos, Color.White);

                    // Both gears use the same angle, Input.sensitivity * 2 radians, so at
                    // sensitivity 5 they sit at 10 radians.
                    spriteBatch.Draw(slider_parts[0], slider_positions[0], null,
                        Color.White, (Input.sensitivity * 2), slider_center, 1, SpriteEffects.None, 0);
                    spriteBatch.Draw(slider_parts[0], slider_positions[1], null,
                        Color.White, (Input.sensitivity * 2), slider_center, 1, SpriteEffects.None, 0);
                    // The knob swaps to glowSlider when option 0 is selected.
                    if (options_choice == 0)
                    {
                        spriteBatch.Draw(glowSlider, slider_positions[2], Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(slider_parts[1], slider_positions[2], Color.White);
                    }

                    // The widescreen button glows when option 1 is selected.
                    if (options_choice == 1)
                    {
                        spriteBatch.Draw(glowButtonDown, wide_button, Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(button_down, wide_button, Color.White);
                    }

                    // temp is a shared scratch vector set before every use; the invert button,
                    // reset button and several labels get fixed positions here rather than in
                    // Initialize.
                    temp.X = 500;
                    temp.Y = 564;
                    // The invert button shows its up or down texture by Input.Inverse and uses the
                    // glowing pair when option 2 is selected.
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

                    // The reset button glows when option 3 is selected.
                    temp.X = 800;
                    temp.Y = 600;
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
                    // The wide branch always shows widescreen ON and the standard branch OFF,
                    // since the branch itself follows TheFactory.isWidescreen.
                    spriteBatch.DrawString(TheFactory.Console, "WideScreen: ON", wide_button_text, Color.LightGreen);
                    temp.X = 700;
                    temp.Y = 580;
                    spriteBatch.DrawString(TheFactory.Console, "Reset Save Game File", temp, Color.White);
                    spriteBatch.End();
                }
                else
                {
                    // The standard layout draws no trims and uses the unshifted positions.
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
                    spriteBatch.Draw(options_background, Vector2.Zero, Color.White);
                    spriteBatch.Draw(slider_gauge, sens_pos, Color.White);

                    spriteBatch.Draw(slider_parts[0], slider_positions[0], null,
                        Color.White, (Input.sensitivity * 2), slider_center, 1, SpriteEffects.None, 0);
                    spriteBatch.Draw(slider_parts[0], slider_positions[1], null,
                        Color.White, (Input.sensitivity * 2), slider_center, 1, SpriteEffects.None, 0);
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
                    spriteBatch.DrawString(TheFactory.Console, "WideScreen: OFF", button_text, Color.LightGreen);

                    temp.X = 572;
                    temp.Y = 564;
                    spriteBatch.DrawString(TheFactory.Console, "Reset Save Game File", temp, Color.White);
                    spriteBatch.End();
                }
            }

            else
            {
                // Three rows, story, time trial and advanced, of up to four levels for the current
                // page, with locks, medals and completion checks read from TheFactory.scores, then
                // page arrows and the glow.
                if (TheFactory.isWidescreen)
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

                    // The background is drawn before the trims, so the trims overlap its edges.
                    spriteBatch.Draw(level_select_back, wideBackgroundPos, Color.White);

                    spriteBatch.Draw(l_left_trim, Vector2.Zero, Color.White);
                    spriteBatch.Draw(l_right_trim, right_trim_pos, Color.White);
                    spriteBatch.Draw(l_top_trim, top_trim_pos, Color.White);
                    spriteBatch.Draw(l_bottom_trim, bottom_trim_pos, Color.White);

                    // The A and B icons are drawn at 1.5 scale from their top-left corner.
                    spriteBatch.Draw(a_button, wide_a_button_pos, null, Color.White, 0, Vector2.Zero, 1.5f, SpriteEffects.None, 0);
                    spriteBatch.Draw(b_button, wide_b_button_pos, null, Color.White, 0, Vector2.Zero, 1.5f, SpriteEffects.None, 0);

                    temp.X = 570;
                    temp.Y = 750;
                    spriteBatch.DrawString(TheFactory.Console, " - Accept", temp, Color.LightGreen);
                    temp.X = 870;
                    spriteBatch.DrawString(TheFactory.Console, " - Cancel", temp, Color.LightGreen);

                    //----MODES----//
                    temp.X = 300;
                    temp.Y = 40;
                    spriteBatch.DrawString(TheFactory.Console, "Story Mode", temp, Color.LightGreen);
                    temp.Y = 280;
                    spriteBatch.DrawString(TheFactory.Console, "Time Trial", temp, Color.LightGreen);
                    temp.Y = 520;
                    spriteBatch.DrawString(TheFactory.Console, "Advanced Mode", temp, Color.LightGreen);
                    //----------------//

                    //-----THUMBNAILS----//
                    i = (byte)(4 * level_page);

                    // Covers the page's four levels clipped at 10, so page 2 draws only levels 8
                    // and 9; i % 4 gives the column, e.g. level 9 sits at X 158 + 255 = 413.
                    while (i < Math.Min((4 * level_page + 4), 10))
                    {
                        //--THUMBNAILS--//
                        if ((i) <= TheFactory.scores.highestLevel)
                        {
                            // Story row: levels up to and including highestLevel show their
                            // thumbnail, matching the check in Update.
                            thumbnail_temp.X = 158 + 255 * (i % 4);
                            thumbnail_temp.Y = 86;
                            spriteBatch.Draw(Level_Thumb[i], thumbnail_temp, Color.White);
                        }
                        else
                        {
                            // A locked slot draws the lock 45 pixels right of and 8 below the
                            // thumbnail position.
                            thumbnail_temp.X = 203 + 255 * (i % 4);
                            thumbnail_temp.Y = 94;
                            spriteBatch.Draw(lock_image, thumbnail_temp, Color.White);
                        }
                        // Level 0 has no time trial or advanced slot, matching the level-above-0
                        // tests in Update; this also keeps timeTrialTimes[i - 1] from being read
                        // at index -1.
                        if (i != 0)
                        {
                            //Time Trial//
                            if (i < TheFactory.scores.highestLevel)
                            {
                                // Time trial row needs highestLevel above i, the same rule Update
                                // applies.
                                thumbnail_temp.X = 158 + 255 * (i % 4);
                                thumbnail_temp.Y = 326;
                                spriteBatch.Draw(Level_Thumb[i], thumbnail_temp, Color.White);

                                //--Stopwatch--//
                                thumbnail_temp.X = 158 + 255 * (i % 4);
                                thumbnail_temp.Y = 326;
                                // The marker compares the stored time with the level's target T =
                                // timeTrialTimes[i - 1]: -1 or above 3T shows the stopwatch, up to
                                // T gold, up to 2T silver, up to 3T bronze; with T = 30, a time of
                                // 45 gives silver and 100 the stopwatch.
                                if (TheFactory.scores.time_trial[i] == -1 || // Level haven't been completed
                                    TheFactory.scores.time_trial[i] > TheFactory.timeTrialTimes[i - 1] * 3)
                                {
                                    spriteBatch.Draw(stopwatch, thumbnail_temp, Color.White);
                                }
                                //--Gold Medal--//
                                else if (TheFactory.scores.time_trial[i] <= TheFactory.timeTrialTimes[i - 1])
                                {
                                    spriteBatch.Draw(gold, thumbnail_temp, Color.White);
                                }
                                //--Silver Medal--//
                                else if (TheFactory.scores.time_trial[i] <= TheFactory.timeTrialTimes[i - 1] * 2)
                                {
                                    spriteBatch.Draw(silver, thumbnail_temp, Color.White);
                                }
                                //--Bronze Medal--//
                                else if (TheFactory.scores.time_trial[i] <= TheFactory.timeTrialTimes[i - 1] * 3)
                                {
                                    spriteBatch.Draw(bronze, thumbnail_temp, Color.White);
                                }
                            }
                            else
                            {
                                // Locked time-trial and advanced slots place the lock with a
                                // 260-pixel column step.
                                thumbnail_temp.X = 203 + 260 * (i % 4);
                                thumbnail_temp.Y = 334;
                                spriteBatch.Draw(lock_image, thumbnail_temp, Color.White);
                            }
                            //---------------//
                            //advanced mode//
                            if (TheFactory.scores.highestLevel >= 10)
                            {
                                // The advanced row unlocks for every level at once when
                                // highestLevel reaches 10; advancedLogo is drawn over each
                                // thumbnail.
                                thumbnail_temp.X = 158 + 255 * (i % 4);
                                thumbnail_temp.Y = 566;
                                spriteBatch.Draw(Level_Thumb[i], thumbnail_temp, Color.White);
                                spriteBatch.Draw(advancedLogo, thumbnail_temp, Color.White);

                                //--Completion Symbol--//
                                if (TheFactory.scores.advanced_complete[i])
                                {
                                    // The check mark sits up and to the right of the thumbnail
                                    // when that level's advanced flag is set.
                                    thumbnail_temp.X = 280 + 255 * (i % 4);
                                    thumbnail_temp.Y = 546;
                                    spriteBatch.Draw(advancedCheck, thumbnail_temp, Color.White);
                                }
                            }
                            else
                            {
                                thumbnail_temp.X = 203 + 260 * (i % 4);
                                thumbnail_temp.Y = 574;
                                spriteBatch.Draw(lock_image, thumbnail_temp, Color.White);
                            }
                        }
                        i++;
                    }
                    //---------------------//


                    //----SELECTOR----//
                    if (level_page > 0)
                    {
                        // Left arrows show on pages after the first, one at each of two heights
                        // 240 apart.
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
                    // The glow follows the selection with the thumbnails' spacing, 255 pixels per
                    // column and 240 per mode row, e.g. column 2 of time trial lands at (668,
                    // 326).
                    level_selector.X = 158 + 255 * level_choice;
                    level_selector.Y = 86 + 240 * mode_choice;
                    spriteBatch.Draw(glow, level_selector, Color.White);
                    //----------------//

                    spriteBatch.End();
                }
                else
                {
                    // Same layout as the wide branch without trims, with base X 30 instead of 158
                    // and each Y 16 lower.
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

                    spriteBatch.Draw(level_select_back, Vector2.Zero, Color.White);

                    spriteBatch.Draw(a_button, a_button_pos, null, Color.White, 0, Vector2.Zero, 1.5f, SpriteEffects.None, 0);
                    spriteBatch.Draw(b_button, b_button_pos, null, Color.White, 0, Vector2.Zero, 1.5f, SpriteEffects.None, 0);

                    temp.X = 442;
                    temp.Y = 734;
                    spriteBatch.DrawString(TheFactory.Console, " - Accept", temp, Color.LightGreen);
                    temp.X = 742;
                    spriteBatch.DrawString(TheFactory.Console, " - Cancel", temp, Color.LightGreen);

                    //----MODES----//
                    temp.X = 44;
                    temp.Y = 24;
                    spriteBatch.DrawString(TheFactory.Console, "Story Mode", temp, Color.LightGreen);
                    temp.Y = 264;
                    spriteBatch.DrawString(TheFactory.Console, "Time Trial", temp, Color.LightGreen);
                    temp.Y = 504;
                    spriteBatch.DrawString(TheFactory.Console, "Advanced Mode", temp, Color.LightGreen);
                    //----------------//

                    //-----THUMBNAILS----//
                    i = (byte)(4 * level_page);

                    // Same page range as the wide loop, so page 2 again draws only levels 8 and 9.
                    while (i < Math.Min((4 * level_page + 4), 10))
                    {
                        //--THUMBNAILS--//
                        if ((i) <= TheFactory.scores.highestLevel)
                        {
                            thumbnail_temp.X = 30 + 255 * (i % 4);
                            thumbnail_temp.Y = 70;
                            spriteBatch.Draw(Level_Thumb[i], thumbnail_temp, Color.White);
                        }
                        else
                        {
                            thumbnail_temp.X = 75 + 255 * (i % 4);
                            thumbnail_temp.Y = 78;
                            spriteBatch.Draw(lock_image, thumbnail_temp, Color.White);
                        }
                        if (i != 0)
                        {
                            //Time Trial//
                            if (i < TheFactory.scores.highestLevel)
                            {
                                thumbnail_temp.X = 30 + 255 * (i % 4);
                                thumbnail_temp.Y = 310;
                                spriteBatch.Draw(Level_Thumb[i], thumbnail_temp, Color.White);

                                //--Stopwatch--//
                                thumbnail_temp.X = 30 + 255 * (i % 4);
                                thumbnail_temp.Y = 310;
                                if (TheFactory.scores.time_trial[i] == -1 || // Level haven't been completed
                                    TheFactory.scores.time_trial[i] > TheFactory.timeTrialTimes[i - 1] * 3)
                                {
                                    spriteBatch.Draw(stopwatch, thumbnail_temp, Color.White);
                                }
                                //--Gold Medal--//
                                else if (TheFactory.scores.time_trial[i] <= TheFactory.timeTrialTimes[i - 1])
                                {
                                    spriteBatch.Draw(gold, thumbnail_temp, Color.White);
                                }
                                //--Silver Medal--//
                                else if (TheFactory.scores.time_trial[i] <= TheFactory.timeTrialTimes[i - 1] * 2)
                                {
                                    spriteBatch.Draw(silver, thumbnail_temp, Color.White);
                                }
                                //--Bronze Medal--//
                                else if (TheFactory.scores.time_trial[i] <= TheFactory.timeTrialTimes[i - 1] * 3)
                                {
                                    spriteBatch.Draw(bronze, thumbnail_temp, Color.White);
                                }
                            }
                            else
                            {
                                thumbnail_temp.X = 75 + 260 * (i % 4);
                                thumbnail_temp.Y = 318;
                                spriteBatch.Draw(lock_image, thumbnail_temp, Color.White);
                            }
                            //---------------//
                            //advanced mode//
                            if (TheFactory.scores.highestLevel >= 10)
                            {
                                thumbnail_temp.X = 30 + 255 * (i % 4);
                                thumbnail_temp.Y = 550;
                                spriteBatch.Draw(Level_Thumb[i], thumbnail_temp, Color.White);
                                spriteBatch.Draw(advancedLogo, thumbnail_temp, Color.White);

                                //--Completion Symbol--//
                                if (TheFactory.scores.advanced_complete[i])
                                {
                                    thumbnail_temp.X = 152 + 255 * (i % 4);
                                    thumbnail_temp.Y = 530;
                                    spriteBatch.Draw(advancedCheck, thumbnail_temp, Color.White);
                                }
                            }
                            else
                            {
                                thumbnail_temp.X = 75 + 260 * (i % 4);
                                thumbnail_temp.Y = 558;
                                spriteBatch.Draw(lock_image, thumbnail_temp, Color.White);
                            }
                        }
                        i++;
                    }
                    //---------------------//


                    //----SELECTOR----//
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
                    // Column 1 of advanced mode gives (285, 550).
                    level_selector.X = 30 + 255 * level_choice;
                    level_selector.Y = 70 + 240 * mode_choice;
                    spriteBatch.Draw(glow, level_selector, Color.White);
                    //----------------//

                    spriteBatch.End();
                }
            }

            // Drawn after whichever screen ran, in its own batch, so the warning sits on top.
            if (Input.Disconnected)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
                if (TheFactory.isWidescreen)
                {
                    spriteBatch.DrawString(TheFactory.Error, "Controller is Disconnected", wideBackgroundPos, Color.Red);
                }
                else
                {
                    spriteBatch.DrawString(TheFactory.Error, "Controller is Disconnected", new Vector2(50, 0), Color.Red);
                }
                spriteBatch.End();
            }
        }//Draw

        /// <summary>
        /// Switches the back buffer between 1280x800 and 1024x768 and rebuilds the screen-sized
        /// render targets; a request for the current mode returns before anything changes.
        /// </summary>
        public void setWidescreen(bool isNowWidescreen)
        {
            if (isNowWidescreen && !TheFactory.isWidescreen)
            {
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

            TheFactory.isWidescreen = isNowWidescreen;
            // ApplyChanges must come before the targets are built, because they take their size
            // from the device's PresentationParameters.
            TheFactory.graphics.ApplyChanges();
            // Both stages are created anew at the new back buffer size with one level and a
            // Vector4 surface format; the previous objects are replaced, not resized.
            TheFactory.Stage1RenderTarget = new RenderTarget2D(
                TheFactory.graphics.GraphicsDevice,
                TheFactory.graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
                TheFactory.graphics.GraphicsDevice.PresentationParameters.BackBufferHeight,
                1, SurfaceFormat.Vector4);
            TheFactory.Stage2RenderTarget = new RenderTarget2D(
                TheFactory.graphics.GraphicsDevice,
                TheFactory.graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
                TheFactory.graphics.GraphicsDevice.PresentationParameters.BackBufferHeight,
                1, SurfaceFormat.Vector4);
            // ShaderTexture copies Stage1's width, height and format, so it matches that target
            // after the switch.
            TheFactory.ShaderTexture = new Texture2D(TheFactory.graphics.GraphicsDevice,
                    TheFactory.Stage1RenderTarget.Width, TheFactory.Stage1RenderTarget.Height, 1,
                    TextureUsage.None, ((RenderTarget)TheFactory.Stage1RenderTarget).Format);
            // Stores the device's current render target 0 in TheFactory.temp once the new targets
            // exist.
            TheFactory.temp = (RenderTarget2D)TheFactory.graphics.GraphicsDevice.GetRenderTarget(0);
        }
    }
}
