/*
 * Runs one playable screen of the game: it builds each numbered level's entities, decals, lights
 * and console lines, then each frame steps physics, cursor pickup and throwing, collisions,
 * particles and the level exit, and draws the result in layers. Initialize fills the static
 * entityList, decalList and commandLine tables for currentLevel and mode, and rebuilds a 4×4
 * spatial grid (collisionGrid plus the indexHolder cell lists) that Update keeps in step as
 * entities move. Update joins a side thread that advances the timers, decals and particles, waits
 * for the previous frame's collision-flag reset, runs the entity pass, prunes dead particles, and
 * then starts the next reset thread so that it overlaps drawing. Draw, DrawBackground and PostDraw
 * read the same lists, and the lighting shader gets lights, lightRadius and fade from Initialize
 * and Update. LoadContent must run before Initialize, because every level passes the loaded
 * textures by ref.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using System.Collections.Generic;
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
    /// Most level state sits in static fields, so helpers such as AddEntity, AddDecal and
    /// RemoveParticle can be called without an instance. Every instance and every caller shares one
    /// entity table, one decal list and one particle list.
    /// </summary>
    class InGameState : GameState
    {
        /// <summary>
        /// Counts Update calls since the level loaded; updateOther adds 1 each frame. Console line
        /// keys, the time-trial timer text and the medal limits in PostDraw are all measured in
        /// these counts.
        /// </summary>
        public static int levelTimer;
        /// <summary>
        /// Runs 720 counts behind levelTimer, because Initialize sets it to -720 and both advance
        /// together. A console line keyed k therefore shows while levelTimer is from k to k + 719;
        /// a line keyed 200 shows for counts 200 through 919.
        /// </summary>
        private int hideTimer;
        /// <summary>
        /// Added to a free non-fixed entity's vertical velocity on each Update, before ClampVel.
        /// From rest the velocity runs 0.5, 1.0, 1.5 and so on, until ClampVel limits it.
        /// </summary>
        private const float gravity = 0.5f;
        /// <summary>
        /// Number of console lines visible this frame. updateOther computes it, and PostDraw counts
        /// it down to 0 as it stacks lines upward, so PostDraw has to run after updateOther in the
        /// same frame for the spacing to come out right.
        /// </summary>
        private ushort activeConsoleLines;
        /// <summary>
        /// Copy of levelTimer taken on the first Update in which the exit entity's State is true. A
        /// value of 0 means it has not been taken yet. Once it is set, the timer text, the
        /// time-trial record and the medal use it in place of levelTimer.
        /// </summary>
        private int finalTime;
        /// <summary>
        /// Records that finalTime has been taken, so later frames in which State is still true do
        /// not overwrite it. Only Initialize clears it.
        /// </summary>
        private bool oldState;

        // Widescreen Compensation Variables
        private byte letter;
        /// <summary>
        /// Loop counter used by particleUpdate on its own thread. Initialize declares a local j
        /// with the same name, so the level setup loops do not touch this field.
        /// </summary>
        private short j;
        /// <summary>
        /// Scratch vector. It holds the slide distance while a held entity is blocked, and the text
        /// and medal positions in PostDraw.
        /// </summary>
        Vector2 temp;
        /// <summary>
        /// Fade value sent to darkLightEffect. Initialize sets 0.2 by default and 1 for levels 5
        /// and 9, which also set AmbientLight to 0. Update lowers it as the exit entity nears the
        /// top or bottom edge.
        /// </summary>
        public static float fade;
        Vector2 TextPos;

        /// <summary>
        /// Static so that it can be reached without an instance. LoadContent fills it, and the
        /// level setup passes it to GenericParticleEmitter by ref.
        /// </summary>
        public static Texture2D dustParticle;

        /// <summary>
        /// Reset to 0.15 by each Initialize.
        /// </summary>
        public static float elevatorBlinker;
        /// <summary>
        /// Brightness factor for an ageing console line in PostDraw. It is used as a color scale
        /// only while it is below 1.
        /// </summary>
        private float tempFloat;

        /// <summary>
        /// Sixteen cells of a 4×4 grid, indexed as 4 * row + column and built once in the
        /// constructor. Row 0 starts at y = -100, so entities placed slightly above the screen
        /// (such as level 4's Actor at y -75) still fall in a cell.
        /// </summary>
        public static Rectangle[] collisionGrid = new Rectangle[16];
        /// <summary>
        /// For each grid cell, the entityList keys of the entities whose bounding box overlaps it.
        /// The code adds and removes keys here together with the matching cell in each entity's
        /// newGrids, so the two lists describe the same membership.
        /// </summary>
        public static List<ushort>[] indexHolder = new List<ushort>[16];
        /// <summary>
        /// Every entity of the loaded level, keyed by AddEntity. Non-fixed entities take 0, 1, 2
        /// and so on, and fixed ones take 1000, 1001 and on. Draw walks both key ranges by count,
        /// and Update reads key 1001 directly.
        /// </summary>
        public static Dictionary<ushort, Entity> entityList = new Dictionary<ushort, Entity>();
        /// <summary>
        /// Console lines keyed by the levelTimer count at which each one appears. Keys must be
        /// unique within a level, since Dictionary.Add throws ArgumentException on a repeated key.
        /// </summary>
        private static Dictionary<ushort, String> commandLine = new Dictionary<ushort, string>();
        /// <summary>
        /// Decals in insertion order. AddDecal returns positions in this list, and DecalFollower is
        /// handed such a position, so decals must not be removed or reordered while the level runs.
        /// </summary>
        public static List<Decal> decalList = new List<Decal>();
        /// <summary>
        /// Live particles. Update removes the inactive ones, and RemoveParticle moves each of them
        /// into one of the pools below.
        /// </summary>
        public static List<Particle> particleList = new List<Particle>();

        // Particle Pooling
        public static List<Particle> dustParticlePool = new List<Particle>();
        /// <summary>
        /// The pools receive removed particles by runtime type: FireParticle into fireParticlePool,
        /// DustParticle into dustParticlePool, and any other type into genParticlePool. UnloadAll
        /// does not empty them, so they persist across levels.
        /// </summary>
        public static List<Particle> fireParticlePool = new List<Particle>();
        public static List<Particle> genParticlePool = new List<Particle>();

        // Widescreen Helper
        private static Vector2 displacement;
        /// <summary>
        /// Set when the spot that a held or thrown entity would jump to overlaps another entity in
        /// its cells. When it is set, the jump is skipped.
        /// </summary>
        private static bool tempFlag;

        // For the Thread Use
        Thread autoSaveThread;
        /// <summary>
        /// Created, started and joined within each Update, so the decal and timer work never
        /// outlives the frame.
        /// </summary>
        Thread updateOtherThread;
        /// <summary>
        /// Started at the end of Update and joined before the next entity pass, so it runs while
        /// Draw reads the lists. A level reload aborts it.
        /// </summary>
        Thread resetCollisionThread;
        /// <summary>
        /// Started by updateOther and joined before updateOther returns.
        /// </summary>
        Thread updateParticles;

        /// <summary>
        /// Number of non-fixed entities added, and also the next non-fixed key. Fixed keys are
        /// derived as 1000 + entityList.Count - nonStaticEntities, so this must stay equal to the
        /// number of non-fixed entries in entityList.
        /// </summary>
        public static ushort nonStaticEntities = 0;
        /// <summary>
        /// Up to seven light centres for the shader. A level that skips an index leaves that
        /// light's radius at the 0 set by Initialize, although its old position remains in the
        /// array.
        /// </summary>
        public static Vector2[] lights = new Vector2[7];
        /// <summary>
        /// Radius for each light. Initialize resets all seven to 0, each level case sets its own,
        /// and Update shrinks them by 0.25 per frame once the exit entity's State is true.
        /// </summary>
        public static float[] lightRadius = new float[7];
        /// <summary>
        /// Set from outside to make the next Update reload the current level. Update clears it when
        /// it reloads.
        /// </summary>
        public static bool resetLevel;

        // Timer Variables
        private Vector2 timerPosition;
        /// <summary>
        /// The edge the exit entity (key 1001) must cross: 0 is the top (Y &lt; -90), 1 the right
        /// (X &gt; 1040), 2 the bottom (Y &gt; 800) and 3 the left (X &lt; -90).
        /// </summary>
        private byte objectiveSide;
        /// <summary>
        /// Timer text in minutes:seconds:hundredths, rebuilt by every Update and drawn by PostDraw
        /// only in mode 1.
        /// </summary>
        private String timer;

        // AmbientLight Used to Illuminate Level
        public static byte AmbientLight;

        // Widescreen Helper
        BoundingBox checkBox = new BoundingBox(0, 0);

        // Level Objects
        // Backgrounds
        private Texture2D level_backdrop;
        /// <summary>
        /// Drawn instead of level_backdrop when TheFactory.isWidescreen is set.
        /// </summary>
        private Texture2D wide_level_backdrop; 
        // Interactable Game Elements
        private Texture2D crane_claw;
        private Texture2D crane_lift;
        private Texture2D crane_claw_open;
        private Texture2D crane_cable;
        // Helpers and Static Elements
        private Texture2D pipe;
        private Texture2D pipe_wide;
        private Texture2D pipe_bend_dl;
        private Texture2D pipe_bend_ur;
        private Texture2D pipe_bend_ul;
        private Texture2D pipe_bend_rd;
        private Texture2D pipe_bend_rin;
        private Texture2D pipe_bend_din;
        private Texture2D pipe_valve;
        private Texture2D pipe_sidevalve;
        private Texture2D pipe_frontvalve;
        private Texture2D pipe_wide_vert;
        // Characters 
        private Texture2D anim_start_fall;
        private Texture2D anim_loop_fall;
        private Texture2D anim_panic_roll;
        private Texture2D anim_think;
        // Special
        private Texture2D a_button;
        private Texture2D glow;
        // Level Specific
        private Texture2D smallLitLamp;
        private Texture2D largeLitLamp;
        private Texture2D smallLitLampHoriz;
        private Texture2D smallUnlitLamp;
        private Texture2D largeUnlitLamp;
        private Texture2D smallUnlitLampHoriz;
        private Texture2D end_light;
        private Texture2D animMovingPlatform;
        private Texture2D fullMovingPlatform;
        private Texture2D leftWide;
        /// <summary>
        /// leftWide and rightWide are the side bars that Draw paints in widescreen at x 0 and x
        /// 1152.
        /// </summary>
        private Texture2D rightWide;

        private Texture2D vertRustyGirder;
        private Texture2D vertSteelGirder;
        private Texture2D smallBrick;
        private Texture2D smallWoodCrate;
        private Texture2D horizWarningGirder;
        private Texture2D vertWarningGirder;
        private Texture2D smallMetalCrate;
        private Texture2D mediumMetalCrate;
        private Texture2D smallButtonUp;
        private Texture2D smallButtonDown;
        private Texture2D pushButtonUpLeft;
        private Texture2D pushButtonDownLeft;
        private Texture2D pushButtonLitLeft;
        private Texture2D pushButtonUpCeiling;
        private Texture2D pushButtonDownCeiling;
        private Texture2D pushButtonLitCeiling;
        private Texture2D trapDoorUp;
        private Texture2D lanternTexture;
        private Texture2D smallConcreteBlock;
        private Texture2D mediumConcreteBlock;
        private Texture2D smallRustyGirder;
        private Texture2D mediumRustyGirder;
        private Texture2D smallSteelGirder;
        private Texture2D mediumSteelGirder;
        private Texture2D largeGlassTube;
        private Texture2D largeGear;
        private Texture2D smallBrassBarrel;
        private Texture2D smallGreenBarrel;
        private Texture2D smallSteelBarrel;
        private Texture2D smallRustyBarrel;
        private Texture2D animatedElevator;
        private Texture2D staticElevator;
        private Texture2D mediumBrassBarrel;
        private Texture2D smallWarningBlock;
        private Texture2D WarningGirderJoint1;
        private Texture2D RustyGirderJoint1;
        private Texture2D MetalGirderJoint1;
        private Texture2D animRobot;
        private Texture2D animRobotWait;
        private Texture2D animRobotTurn;
        private Texture2D animRobotLook;
        private Texture2D metalGirderCap;
        private Texture2D warningGirderCap;
        private Texture2D rustyGirderCap;
        private Texture2D brokenVent;
        private Texture2D vent;
        private Texture2D ventBackground;
        private Texture2D wires;
        private Texture2D wires2;
        private Texture2D wires3;
        private Texture2D recycle_sign;
        private Texture2D chain;
        private Texture2D anim_blink;
        private Texture2D anim_panic_turn;
        private Texture2D smallHangingLampOff;
        private Texture2D smallHangingLampOn;
        private Texture2D mediumHangingLampOff;
        private Texture2D mediumHangingLampOn;
        private Texture2D largeHangingLampOff;
        private Texture2D largeHangingLampOn;
        private Texture2D smallHangingCagedLampOff;
        private Texture2D smallHangingCagedLampOn;
        private Texture2D largeHangingCagedLampOff;
        private Texture2D largeHangingCagedLampOn;
        private Texture2D smallLampWire;
        private Texture2D largeLampWire;
        private Texture2D smallLampHalfWire;
        private Texture2D largeLampHalfWire;
        private Texture2D switch_animation;
        private Texture2D metalBlockOrange;
        private Texture2D metalBlockYellow;
        private Texture2D metalBlockRed;
        private Texture2D fireParticle;
        private Texture2D dropletParticle;
        private Texture2D smokeParticle;
        private Texture2D sweatParticle;
        private Texture2D pipeArray1;
        private Texture2D pipeArray2;
        private Texture2D pipeArray3;
        private Texture2D pipeArray4;
        private Texture2D pipeArray5;
        private Texture2D pipeArray1Warm;
        private Texture2D pipeArray3Warm;
        private Texture2D introBox;
        private Texture2D introBoxAnim;
        private Texture2D introBoxEnd;
        private Texture2D timerGauge;
        private Texture2D horiz_pipe;
        private Texture2D lightshaft;
        private Texture2D gold;
        private Texture2D silver;
        /// <summary>
        /// gold, silver and bronze are the medal images that PostDraw chooses between in mode 1.
        /// </summary>
        private Texture2D bronze;


        /// <summary>
        /// Level actually built by the last Initialize. Update compares it with currentLevel to
        /// detect a level change, and uses it to end play past the last level.
        /// </summary>
        private byte loadedLevel;
        /// <summary>
        /// Mode the loaded level was built for. A change of mode also makes Update reload.
        /// </summary>
        private byte current_mode;
        /// <summary>
        /// Shared loop counter used by Initialize, Update and DrawBackground; Draw declares its own
        /// ushort i. Its signed type allows the negative loop starts several levels use, such as -1
        /// for a tile just off screen.
        /// </summary>
        private short i;
        /// <summary>
        /// Whether the cursor overlaps the non-fixed entity that Update is currently processing. It
        /// is refreshed for each entity before being used.
        /// </summary>
        private bool cursorCollision;
        /// <summary>
        /// Stores AddEntity results for buttons and switches, so that the doors and floors reacting
        /// to them receive the same value. For fixed entities these results are the keys; for
        /// non-fixed ones they are key + 1.
        /// </summary>
        private ushort[] state = new ushort[5];

        /// <summary>
        /// Moves particleList[index] into the pool list for its runtime type, then removes it from
        /// particleList, which shifts every later particle down one place. FireParticle is tested
        /// before DustParticle, and every other type goes to genParticlePool.
        /// </summary>
        public static void RemoveParticle(int index)
        {
            if (particleList[index] is FireParticle)
            {
                fireParticlePool.Add(particleList[index]);
            }
            else if (particleList[index] is DustParticle)
            {
                dustParticlePool.Add(particleList[index]);
            }
            else
            {
                genParticlePool.Add(particleList[index]);
            }
            // RemoveAt shifts the later entries down, so an index the caller computed earlier now
            // points at the next particle.
            particleList.RemoveAt(index);
        }

        /// <summary>
        /// Appends the decal, shifts it by (128, 16) in widescreen, and returns its position in
        /// decalList; with five decals already present, the new one gets 5. The shift happens after
        /// construction, so the constructors always see layout coordinates.
        /// </summary>
        public static ushort AddDecal(Decal decal)
        {
            decalList.Add(decal);
            if (TheFactory.isWidescreen)
            {
                decalList[decalList.Count-1].Move(128, 16);
            }
            // The new decal is last, so its position is Count - 1. The ushort cast limits usable
            // positions to 65535.
            return (ushort)(decalList.Count-1);
        }

        /// <summary>
        /// Keys an entity by whether it is fixed and returns a handle. A fixed entity gets 1000
        /// plus the number of fixed entries already present: with 3 non-fixed and 2 fixed entities
        /// the count is 5, so the key is 1000 + 5 - 3 = 1002, which is also returned. A non-fixed
        /// entity takes nonStaticEntities as its key before the counter is raised, so with 3
        /// present it gets key 3 and 4 is returned.
        /// </summary>
        public static ushort AddEntity(Entity entity)
        {
            // Every entity except a Switch moves by (128, 16) in widescreen before it is keyed.
            // Switch positions stay exactly as given.
            if (TheFactory.isWidescreen && !(entity is Switch))
            {
                entity.setPosition(entity.Position.X + 128, entity.Position.Y + 16);
            }
            // isFixed is read once, here. A flag changed later (as level 9 does) does not move the
            // entity into the other key range.
            if (entity.isFixed)
            {
                // Dictionary.Add throws if the key is already taken, so this relies on the fixed
                // keys in use running from 1000 to 1000 + fixed count - 1 with none missing.
                entityList.Add((ushort)(1000 + entityList.Count - nonStaticEntities), entity);
                // After Add the count is one higher, so subtracting 1 lands on the key just used.
                // Storing it in index lets the entity and indexHolder refer to it by key.
                entityList[(ushort)(1000 + entityList.Count - 1 - nonStaticEntities)].index = (ushort)(1000 + entityList.Count - 1 - nonStaticEntities);
                return (ushort)(1000 + (entityList.Count - 1) - nonStaticEntities);
            }
            else
            {
                // The post-increment adds under the old value and then raises the counter, so the
                // next line subtracts 1 to find the same key.
                entityList.Add(nonStaticEntities++, entity);
                entityList[(ushort)(nonStaticEntities - 1)].index = (ushort)(nonStaticEntities - 1);
                // Returns the counter after the increment, which is one above the key. Callers
                // that look the entity up again subtract 1, as levels 5 and 9 do.
                return nonStaticEntities;
            }
        }

        /// <summary>
        /// Only the entityList entry is removed. The key stays in any indexHolder cell list, and
        /// nonStaticEntities and the fixed-key arithmetic used by AddEntity and Draw are unchanged.
        /// </summary>
        public static void RemoveEntity(ushort key)
        {
            entityList.Remove(key);
        }

        /// <summary>
        /// Empties the per-level tables and resets the non-fixed counter. The particle pools,
        /// collisionGrid, the light positions and the textures survive; lightRadius is reset by
        /// Initialize instead.
        /// </summary>
        public void UnloadAll()
        {
            // The cell lists are emptied rather than replaced, so the lists the constructor
            // created are reused.
            for (i = 0; i < 16; i++)
            {
                indexHolder[i].Clear();
            }
            entityList.Clear();
            decalList.Clear();
            particleList.Clear();
            commandLine.Clear();
            // Resetting the counter makes the next level's non-fixed keys start again at 0 and its
            // fixed keys at 1000.
            nonStaticEntities = 0;
        }

        /// <summary>
        /// Builds the 4×4 grid once, from the value TheFactory.isWidescreen has at construction,
        /// and allocates the cell lists. Widescreen cells are 320×300 and cover x 0 to 1280 and y
        /// -100 to 1100; otherwise cells are 256×292 and cover x 0 to 1024 and y -100 to 1068. A
        /// later change to isWidescreen does not rebuild the grid, although AddEntity and AddDecal
        /// read the flag on every call.
        /// </summary>
        public InGameState()
        {
            for (byte i = 0; i < 4; i++)
            {
                for (byte j = 0; j < 4; j++)
                {
                    if (TheFactory.isWidescreen)
                    {
                        // Cell 4 * i + j is row i, column j. For i = 1 and j = 2 in widescreen,
                        // this is cell 6 at x 640, y 200, 320 wide and 300 tall.
                        collisionGrid[4 * i + j] = new Rectangle(320 * j, 300 * i - 100, 320, 300);
                    }
                    else
                    {
                        // Non-wide version: cell 6 is at x 512, y 192 and is 256 by 292.
                        collisionGrid[4 * i + j] = new Rectangle(256 * j, 292 * i - 100, 256, 292);
                    }
                }
            }

            // Each cell gets its own list. Initialize and Update fill these lists with entity
            // keys.
            for (byte i = 0; i < 16; i++)
            {
                indexHolder[i] = new List<ushort>();
            }
        }

        /// <summary>
        /// Resets per-level state, then builds the level chosen by currentLevel, with variants for
        /// mode, by calling AddEntity and AddDecal in a set order. The order matters because keys
        /// and positions come from insertion order: entityList[0] is the first non-fixed entity
        /// added, key 1001 is the second fixed one, and decalList[1] is the second decal. After the
        /// switch it shifts the lights for widescreen, sends the shader parameters, records
        /// loadedLevel and current_mode, adds the mode 1 timer gauge, and fills indexHolder from
        /// scratch.
        /// </summary>
        public override void Initialize()
        {
            // Clears the tables first, so every case starts from empty lists, non-fixed key 0 and
            // fixed key 1000.
            UnloadAll();
            oldState = false;
            finalTime = 0;
            levelTimer = 0;
            // Puts hideTimer 720 counts behind levelTimer, which is how long each console line
            // stays visible.
            hideTimer = -720;
            timer = "";
            // AmbientLight stays 1 unless a case sets it to 0, as levels 5 and 9 do.
            AmbientLight = 1;
            elevatorBlinker = 0.15f;
            objectiveSide = 0;
            nonStaticEntities = 0;
            // All seven radii go to 0, so a light that a level leaves unset does not keep its
            // radius from the previous level.
            for (i = 0; i < 7; i++)
            {
                lightRadius[i] = 0;
            }
            // Default shader fade. Levels 5 and 9 raise it to 1.
            fade = 0.2f;
            // Input is unlocked by default; only case 0 locks it.
            Input.Locked = false;
            TextPos = new Vector2(100, 750);

            // Locals for the nested loops. The local j shadows the field j that particleUpdate
            // uses on another thread.
            byte a, b, c;
            short j;
            int k;
            // Each case adds entities and decals at pixel positions in a 1024×768 layout.
            // AddEntity and AddDecal shift those positions by (128, 16) in widescreen.
            switch (currentLevel)
            {
                case 0: // Level 0.0 - Intro Cutscene
                    // Case 0 is a scripted scene with input locked. TimedDecal objects carry the
                    // motion, and no Actor or Elevator is added. Update still reads key 1001,
                    // which here is the second fixed entity in the order below.
                    Input.Locked = true;
                    TextPos = new Vector2(400, 760);
                    lights[0] = new Vector2(576, 390);
                    lightRadius[0] = 30;
                    lights[1] = new Vector2(832, 390);
                    lightRadius[1] = 30;
                    lights[3] = new Vector2(448, 192);
                    lightRadius[3] = 20;
                    lights[4] = new Vector2(96, 768);
                    lightRadius[4] = 48;
                    lights[5] = new Vector2(224, 768);
                    lightRadius[5] = 48;
                    // Keys are levelTimer counts, so these lines appear at counts 200, 450, 600,
                    // 750 and 900. Each stays for 720 counts, so by count 900 all five are stacked
                    // at once.
                    commandLine.Add(200, "SECUREBOT v1.83 Running Setup");
                    commandLine.Add(450, "Last Boot Date: 5.20.2016");
                    // The text is built once, at load, from the system clock shifted forward by 56
                    // years.
                    commandLine.Add(600, "Current Date: " + DateTime.Now.AddYears(56).ToString());
                    commandLine.Add(750, "1 EmployeeBot(s) Found, Code: KC-001");
                    commandLine.Add(900, "Adding Job: Escort to Desired Location");

                    // objectiveSide 0 means the level ends when key 1001 rises above y -90.
                    objectiveSide = 0;
                    AddDecal(new AnimatedDecal(ref end_light, 864, 448, 1f, 0f, 30, 2));
                    if (TheFactory.isWidescreen)
                    {
                        AddDecal(new Decal(ref wide_level_backdrop, 512, 384, 0));
                    }
                    else
                    {
                        AddDecal(new Decal(ref level_backdrop, 512, 384, 0));
                    }

                    // AddDecal runs first as an argument, and the decal position it returns is
                    // handed to the DecalFollower. The loop makes two identical pairs.
                    for (i = 0; i < 2; i++)
                    {
                        AddEntity(new DecalFollower(ref smallBrick, -200, 400, AddDecal(new TimedDecal(ref smallBrick, -200, 400, 400, -200, new Vector2(0, -2), 1, 1000, 1700, false, 1, 2))));
                    }
                    AddDecal(new FireEmitter(ref fireParticle, -100, 790, 10, 280, 2));
                    AddDecal(new FireEmitter(ref fireParticle, -100, 790, 10, 280, 0));
                    // Sixteen girders at y 64, running from x 0 to 960, one 64-pixel tile apart.
                    for (i = 0; i < 16; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 64 * i, 64));
                    }
                    // A column of nine girders at x 0, from y 256 to 768.
                    for (i = 0; i < 9; i++)
                    {
                        AddEntity(new Platform(ref vertRustyGirder, 0, i * 64 + 256));
                    }

                    for (i = 0; i < 2; i++)
                    {
                        // Two warning girders at x 320 and 384 begin a ledge at y 512, and the
                        // next loop adds rusty girders at x 448, 512 and 576 on the same line.
                        AddEntity(new Platform(ref horizWarningGirder, 320 + 64 * i, 512));
                    }

                    for (i = 2; i < 5; i++)
                    {
                        AddEntity(new Platform(ref mediumRustyGirder, 320 + 64 * i, 512));
                    }

                    for (i = 0; i < 5; i++)
                    {
                        AddEntity(new Platform(ref vertRustyGirder, 480, i * 64 + 512));
                    }
                    // Five rows of concrete in each of six columns. The first four columns start
                    // at y 512, 496, 480 and 464, 16 apart, so their tops step up from x 640 to x
                    // 832.
                    for (i = 0; i < 5; i++)
                    {
                        AddEntity(new Platform(ref mediumConcreteBlock, 640, i * 64 + 512));
                        AddEntity(new Platform(ref mediumConcreteBlock, 704, i * 64 + 496));
                        AddEntity(new Platform(ref mediumConcreteBlock, 768, i * 64 + 480));
                        AddEntity(new Platform(ref mediumConcreteBlock, 832, i * 64 + 464));
                        AddEntity(new Platform(ref mediumConcreteBlock, 896, i * 64 + 512));
                        AddEntity(new Platform(ref mediumConcreteBlock, 960, i * 64 + 512));
                    }

                    // Two chains of seven links at x 152 and 296, 43 pixels apart from y 25 to
                    // 283.
                    for (i = 0; i < 7; i++)
                    {
                        AddDecal(new Decal(ref chain, 152, i * 43 + 25, 0.75f, 0, 1));
                        AddDecal(new Decal(ref chain, 296, i * 43 + 25, 0.75f, 0, 1));
                    }
                    AddDecal(new Decal(ref recycle_sign, 224, 352, 0.75f, 0, 1));

                    // Four vertical pipe pieces at x 448, from y 0 to 192, ending at the bend
                    // placed at (455, 249).
                    for (i = 0; i < 4; i++)
                    {
                        AddDecal(new Decal(ref pipe, 448, i * 64, 1f, 90f, 1));
                    }
                    AddDecal(new Decal(ref pipe_bend_ur, 455, 249, 1));

                    // Nine horizontal pipe pieces at y 256, from x 512 to 1024.
                    for (i = 0; i < 9; i++)
                    {
                        AddDecal(new Decal(ref pipe, i * 64 + 512, 256, 1));
                    }
                    for (i = 0; i < 3; i++)
                    {
                        AddDecal(new Decal(ref pipe, 640, i * 64, 1f, 90f, 1));
                    }
                    AddDecal(new Decal(ref pipe_bend_ur, 647, 185, 1));
                    // Six pipe pieces at y 192, from x 704 to 1024, continuing from the bend at
                    // (647, 185).
                    for (i = 0; i < 6; i++)
                    {
                        AddDecal(new Decal(ref pipe, i * 64 + 704, 192, 1));
                    }

                    AddDecal(new RotatingDecal(ref largeGear, 64, 672, 0f, 0.75f, 0.05f, 1));
                    AddDecal(new RotatingDecal(ref largeGear, 320, 672, 7.5f, 0.5f, -0.05f, 1));
                    AddDecal(new Decal(ref rustyGirderCap, 16, 272, 1f, -90f, 2));
                    AddDecal(new Decal(ref warningGirderCap, 336, 528, 1f, 180f, 2));
                    AddDecal(new Decal(ref RustyGirderJoint1, 496, 528, 2));
                    AddDecal(new Decal(ref ventBackground, 736, 592, 2));
                    AddDecal(new Decal(ref vent, 736, 592, 2));
                    AddDecal(new Decal(ref ventBackground, 928, 548, 2));
                    AddDecal(new Decal(ref brokenVent, 928, 548, 2));
                    AddDecal(new Decal(ref largeGlassTube, 192, 0, 0));
                    AddDecal(new Decal(ref largeGlassTube, 192, 64, 0));


                    AddDecal(new Decal(ref smallLampWire, 576, 293, 1));
                    AddDecal(new Decal(ref mediumHangingLampOn, 576, 326, 1));
                    AddDecal(new Decal(ref smallLampWire, 832, 293, 1));
                    AddDecal(new Decal(ref mediumHangingLampOn, 832, 326, 1));
                    AddDecal(new Decal(ref smallLitLamp, 448, 192, 2));

                    // GenericParticleEmitter
                    AddDecal(new GenericParticleEmitter(ref smallWoodCrate, 192, -576, 4.71f, 3, 8, 0.05f, 300, new Vector2(0, 2), 0.1f, 1, true, 3));
                    // The crate and barrel emitters differ only in start position, one numeric
                    // argument and the spin value, so each column of falling objects is offset
                    // from the others.
                    AddDecal(new GenericParticleEmitter(ref smallWoodCrate, 224, -320, 4.71f, 1, 8, 0.05f, 300, new Vector2(0, 2), -0.05f, 1, true, 3));
                    AddDecal(new GenericParticleEmitter(ref smallGreenBarrel, 160, -64, 4.71f, 2, 8, 0.05f, 300, new Vector2(0, 2), 0.025f, 1, true, 3));

                    // Dust comes from the same point as the vent decals at (736, 592).
                    AddDecal(new GenericParticleEmitter(ref dustParticle, 736f, 592f, 0f, 20, 0.1f, 2, 120, Vector2.Zero, 0.01f, 5f, true, 2));

                    // Intro Animation
                    AddDecal(new TimedDecal(ref crane_cable, 1223, 96, 230, 92, new Vector2(-2, 0), 1, 200, 840, false, 1, 1));
                    // The integer pairs in these calls meet end to start: 200 and 840, then 840
                    // and 1200, for the cable and lift; 575, 603 and 618 for the box images; 793,
                    // 825, 857, 889 and 969 for the robot. Neighbouring entries therefore share
                    // their boundary counts.
                    AddDecal(new TimedDecal(ref crane_lift, 1200, 64, 207, 60, new Vector2(-2, 0), 1, 200, 840, false, 1, 1));
                    AddDecal(new TimedDecal(ref crane_claw, 1186, 144, 192, 60, new Vector2(-2, 0), 1, 200, 750, false, 1, 2));
                    AddDecal(new TimedDecal(ref crane_claw_open, 192, 144, -256, 60, new Vector2(0, 0), 1, 750, 840, false, 1, 2));
                    AddDecal(new TimedDecal(ref crane_cable, 230, 96, -248, 92, new Vector2(-2, 0), 1, 840, 1200, false, 1, 1));
                    AddDecal(new TimedDecal(ref crane_lift, 207, 64, -271, 60, new Vector2(-2, 0), 1, 840, 1200, false, 1, 1));
                    AddDecal(new TimedDecal(ref crane_claw_open, 192, 144, -256, 60, new Vector2(-2, 0), 1, 840, 1200, false, 1, 2));
                    AddDecal(new TimedDecal(ref introBox, 1202, 194, 449, 228, new Vector2(-2, 0.1f), 1, 200, 575, false, 1, 1));
                    AddDecal(new TimedDecal(ref introBox, 450, 228, 258, 456, new Vector2(-2, 8), 1, 575, 603, false, 1, 2));
                    AddDecal(new TimedDecal(ref introBoxAnim, 330, 448, 212, 432, Vector2.Zero, 10, 603, 618, false, 2, 2));
                    AddDecal(new TimedDecal(ref introBoxEnd, 330, 448, 212, 432, Vector2.Zero, 1, 618, 2400, false, 1, 2));
                    // The robot entries begin at 603, the count at which the box entries switch to
                    // the animated box image.
                    AddDecal(new TimedDecal(ref animRobotWait, 398, 458, 240, 442, Vector2.Zero, 29, 603, 703, false, 2, 1));
                    AddDecal(new TimedDecal(ref animRobotLook, 398, 450, 646, 450, new Vector2(2, 0), 30, 703, 793, false, 3, 1));
                    AddDecal(new TimedDecal(ref animRobot, 576, 458, 1112, 458, new Vector2(2, 0), 29, 793, 825, false, 2, 1));
                    AddDecal(new TimedDecal(ref animRobot, 640, 442, 1112, 442, new Vector2(2, 0), 29, 825, 857, false, 2, 1));
                    AddDecal(new TimedDecal(ref animRobot, 704, 426, 1112, 426, new Vector2(2, 0), 29, 857, 889, false, 2, 1));
                    AddDecal(new TimedDecal(ref animRobot, 768, 410, 1112, 410, new Vector2(2, 0), 29, 889, 969, false, 2, 1));
                    AddDecal(new TimedDecal(ref animRobotWait, 924, 410, 1112, -128, new Vector2(0, -2), 29, 969, 3600, false, 2, 2));

                    // The static elevator image and the animated one share the boundary value 969,
                    // the same value at which the last animRobot entry hands over.
                    AddDecal(new TimedDecal(ref staticElevator, 928, 464, 928, 410, Vector2.Zero, 1, 0, 969, true, 1, 2));
                    AddDecal(new TimedDecal(ref animatedElevator, 928, 464, 928, -128, new Vector2(0, -2), 10, 969, 3600, true, 2, 2));
                    break;

                case 1: // Level 1
                    // Cases 1 to 9 add an Actor first and then two Elevators. If the Actor is
                    // non-fixed and the Elevators are fixed, the Actor is key 0 and the Elevators
                    // are keys 1000 and 1001.
                    Input.Locked = false;
                    objectiveSide = 0;
                    TextPos = new Vector2(100, 400);

                    // Six lights, all at radius 20. Index 6 keeps the radius 0 that Initialize
                    // set.
                    lights[0] = new Vector2(100, 129);
                    lights[1] = new Vector2(500, 129);
                    lights[2] = new Vector2(700, 87);
                    lights[3] = new Vector2(144, 616);
                    lights[4] = new Vector2(550, 576);
                    lights[5] = new Vector2(817, 680);

                    for (i = 0; i < 6; i++)
                    {
                        lightRadius[i] = 20;
                    }

                    // Lines at counts 100, 240, 441 and 642, each visible for 720 counts.
                    commandLine.Add(100, "Area A4: Short Term Goods Storage");
                    commandLine.Add(240, "Powering up the crate transporter...");
                    commandLine.Add(441, "ENGINEER NOTE: Hold A to grab boxes");
                    commandLine.Add(642, "Proceeding to remove the obstacles");

                    // The Actor is the first entity added, so if it is non-fixed it takes key 0.
                    AddEntity(new Actor(ref animRobot, ref animRobotWait, ref animRobotTurn, ref anim_start_fall, ref anim_loop_fall, ref animRobotLook, ref anim_blink, ref anim_panic_roll, ref anim_panic_turn, ref anim_think, 50, 850));
                    AddEntity(new Elevator(ref animatedElevator, 18, 900, 600, true, 1));
                    // With the Actor non-fixed and both Elevators fixed, this second Elevator is
                    // key 1001, the entity whose position and State Update checks for the exit and
                    // the fade.
                    AddEntity(new Elevator(ref animatedElevator, 900, 620, -150, false, 1));
                    // Mode 2 places the end light at y 536 instead of 600, and the mode 2 branch
                    // below adds two metal crates at y 552.
                    if (mode == 2)
                    {
                        AddDecal(new AnimatedDecal(ref end_light, 864, 536, 1f, 0f, 30, 2));
                    }
                    else
                    {
                        AddDecal(new AnimatedDecal(ref end_light, 864, 600, 1f, 0f, 30, 2));
                    }
                    if (TheFactory.isWidescreen)
                    {
                        AddDecal(new Decal(ref wide_level_backdrop, 512, 384, 0));
                    }
                    else
                    {
                        AddDecal(new Decal(ref level_backdrop, 512, 384, 0));
                    }
                    // RoboSweat is added after the end light and the backdrop, so in this case
                    // decalList[1] is the backdrop that DrawBackground draws first.
                    AddDecal(new RoboSweat(ref sweatParticle));

                    // Starting i at -1 puts the first tile at x -64, so the ceiling row spans x
                    // -64 to 768 at y -15.
                    for (i = -1; i < 13; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 64 * i, -15));
                    }
                    // The side walls are 17 tiles each, from y -64 to 960, at x -15 and x 1000.
                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, -15, 64 * i));
                    }
                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 1000, 64 * i));
                    }
                    // A floor of five girders from x 128 to 384 at y 600. The next loop adds x 416
                    // to 672 at y 696.
                    for (i = 2; i < 7; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 64 * i, 600));
                    }
                    for (i = 7; i < 12; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 64 * i - 32, 696));
                    }
                    for (i = 0; i < 3; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 128, 728 - 64 * i));
                    }
                    for (i = 0; i < 3; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 416, 728 - 64 * i));
                    }
                    for (i = 0; i < 2; i++)
                    {
                        AddEntity(new Platform(ref metalBlockOrange, 753, 616 + 128 * i));
                    }
                    AddEntity(new Platform(ref metalBlockOrange, 625, 728));
                    AddEntity(new Platform(ref mediumMetalCrate, 689, 664));
                    AddEntity(new Platform(ref smallMetalCrate, 657, 680));
                    AddEntity(new Platform(ref smallMetalCrate, 589, 680));
                    AddEntity(new Platform(ref metalBlockRed, 881, 744));
                    AddEntity(new Platform(ref mediumMetalCrate, 881, 680));
                    AddEntity(new Platform(ref mediumMetalCrate, 945, 680));

                    if (mode != 2)
                    {
                        // Eight GlowCrates on a 4×2 grid at x 754, 786, 818 and 850 and y 300 and
                        // 332, 32 pixels apart.
                        for (i = 1; i < 5; i++)
                        {
                            for (a = 0; a < 2; a++)
                            {
                                AddEntity(new GlowCrate(ref smallWoodCrate, ref a_button, 722 + 32 * i, 300 + 32 * a, 0, -30));
                            }
                        }
                    }
                    else
                    {
                        // Mode 2 swaps the GlowCrate grid for two fixed crates and a single
                        // GlowCrate at (325, 470), above the one added at (325, 500) for every
                        // mode.
                        AddEntity(new Platform(ref mediumMetalCrate, 753, 552));
                        AddEntity(new Platform(ref mediumMetalCrate, 817, 552));
                        AddEntity(new GlowCrate(ref smallWoodCrate, ref a_button, 325, 470, 0, -30));
                    }

                    AddEntity(new GlowCrate(ref smallWoodCrate, ref a_button, 325, 500, 0, -30));
                    AddEntity(new GlowCrate(ref smallWoodCrate, ref a_button, 500, 500, 0, -30));
                    AddEntity(new GlowCrate(ref smallWoodCrate, ref a_button, 645, 500, 0, -30));
                    AddEntity(new GlowCrate(ref smallWoodCrate, ref a_button, 600, 500, 0, -30));
                    AddEntity(new GlowCrate(ref smallWoodCrate, ref a_button, 505, 465, 0, -30));

                    // Four pipe pieces 48 apart, from x 570 to 714 at y 530.
                    for (i = 0; i < 4; i++)
                    {
                        AddDecal(new Decal(ref pipe, 570 + 48 * i, 514 + 16, 0.8f, 0, 0));
                    }
                    AddDecal(new Decal(ref pipe_bend_ur, 756, 524, 0.8f, -90, 0));
                    // Twelve pipe pieces at x 762, from y 480 up to -48.
                    for (i = 0; i < 12; i++)
                    {
                        AddDecal(new Decal(ref pipe, 762, 480 - 48 * i, 0.8f, -90, 0));
                    }
                    for (i = 0; i < 17; i++)
                    {
                        AddDecal(new Decal(ref pipe, 550, 48 * i, 0.8f, 90, 0));
                    }
                    AddDecal(new RotatingDecal(ref largeGear, 250, 300, 1.585f, 0.75f, -0.025f, 0));
                    AddDecal(new RotatingDecal(ref largeGear, 400, 400, 0f, 0.5f, 0.025f, 0));
                    AddDecal(new RotatingDecal(ref largeGear, 650, 300, 1.585f, 0.75f, -0.025f, 0));

                    AddDecal(new MovingDecal(ref smallWoodCrate, 140, 400, new Vector2(0, 14), 0));
                    AddDecal(new MovingDecal(ref smallWoodCrate, 180, -80, new Vector2(0, 14), 0));
                    AddDecal(new MovingDecal(ref smallWoodCrate, 125, 150, new Vector2(0, 14), 0));
                    // Thirteen glass tube decals at x 150, from y 0 to 768. The three MovingDecal
                    // crates above share that x range.
                    for (i = 0; i < 13; i++)
                    {
                        AddDecal(new Decal(ref largeGlassTube, 150, 64 * i, 0));
                    }
                    AddDecal(new Decal(ref WarningGirderJoint1, 144, 616, 2));
                    AddDecal(new Decal(ref WarningGirderJoint1, 432, 616, 2));
                    AddDecal(new Decal(ref WarningGirderJoint1, 432, 712, 2));
                    AddDecal(new Decal(ref WarningGirderJoint1, 1, 1, 2));
                    AddDecal(new Decal(ref warningGirderCap, 832, 0, 2));
                    AddDecal(new Decal(ref WarningGirderJoint1, 672, 712, 2));
                    AddDecal(new Decal(ref WarningGirderJoint1, 604, 712, 2));

                    AddDecal(new Decal(ref largeLampWire, 100, 59, 1));
                    AddDecal(new Decal(ref largeHangingLampOn, 100, 117, 1));
                    AddDecal(new Decal(ref largeLampHalfWire, 300, 38, 1));
                    AddDecal(new Decal(ref largeHangingLampOff, 300, 75, 1));
                    AddDecal(new Decal(ref largeLampWire, 500, 59, 1));
                    AddDecal(new Decal(ref largeHangingLampOn, 500, 117, 1));
                    AddDecal(new Decal(ref largeLampHalfWire, 700, 38, 1));
                    // The only lamp at x 700 that is built as a LightDecal; the other lamps here
                    // are plain decals.
                    AddDecal(new LightDecal(ref largeHangingLampOn, 700, 75, 1f, 0f, 2, 1));

                    AddDecal(new Decal(ref smallLitLamp, 144, 616, 2));
                    AddDecal(new Decal(ref smallLitLamp, 550, 576, 0));
                    AddDecal(new Decal(ref smallLitLamp, 817, 680, 2));

                    AddDecal(new GenericParticleEmitter(ref dustParticle, 650, 494, -0.3f, 240, 3, 0.25f, 30, Vector2.Zero, 1, 1.5f, false, 0));
                    AddDecal(new GenericParticleEmitter(ref dustParticle, 406, 54, 3f, 120, 2, 0.25f, 25, Vector2.Zero, 1, 1.5f, false, 0));

                    // A single droplet emitter under the pipe run near x 598.
                    AddDecal(new GenericParticleEmitter(ref dropletParticle, 598, 526, 4.71f, 1, 0, 0.1f, 180, new Vector2(0, 6), 0.01f, 0.1f, true, 3));
                    break;

                case 2: // Level 2
                    // objectiveSide 0: the exit is at the top.
                    objectiveSide = 0;
                    TextPos = new Vector2(100, 400);

                    // Lines at counts 60, 200 and 400.
                    commandLine.Add(60, "Receiving B3 room data from blueprint servers");
                    commandLine.Add(200, "Power connected to the slingshot core");
                    commandLine.Add(400, "ENGINEER NOTE: Flick the right control stick to fling");

                    lights[0] = new Vector2(200, 309);
                    lights[1] = new Vector2(500, 348);
                    lights[2] = new Vector2(800, 387);
                    lights[3] = new Vector2(58, 400);
                    lights[4] = new Vector2(288, 400);

                    lightRadius[0] = 30;
                    lightRadius[1] = 45;
                    lightRadius[2] = 45;
                    lightRadius[3] = 15;
                    lightRadius[4] = 15;

                    // The Actor starts at (30, 780), and the two Elevators follow it in the usual
                    // order.
                    AddEntity(new Actor(ref animRobot, ref animRobotWait, ref animRobotTurn, ref anim_start_fall, ref anim_loop_fall, ref animRobotLook, ref anim_blink, ref anim_panic_roll, ref anim_panic_turn, ref anim_think, 30, 780));
                    AddEntity(new Elevator(ref animatedElevator, 18, 850, 500, true, 1));
                    // The second Elevator, and so key 1001 under the usual key layout.
                    AddEntity(new Elevator(ref animatedElevator, 900, 520, -150, false, 1));
                    // In mode 2 the end light sits at y 402 instead of 499.
                    if (mode == 2)
                    {
                        AddDecal(new AnimatedDecal(ref end_light, 858, 402, 1f, 0f, 30, 2));
                    }
                    else
                    {
                        AddDecal(new AnimatedDecal(ref end_light, 858, 499, 1f, 0f, 30, 2));
                    }
                    if (TheFactory.isWidescreen)
                    {
                        AddDecal(new Decal(ref wide_level_backdrop, 512, 384, 0));
                    }
                    else
                    {
                        AddDecal(new Decal(ref level_backdrop, 512, 384, 0));
                    }
                    AddDecal(new RoboSweat(ref sweatParticle));

                    // Left wall from y -64 to 896. The right wall below is offset 16 lower, from y
                    // -48 to 976.
                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, -15, 64 * i));
                    }
                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 1000, 64 * i + 16));
                    }
                    // Floor of five warning girders from x 300 to 556 at y 610, followed by seven
                    // rusty ones from x 620 to 1004.
                    for (i = 0; i < 5; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 300 + 64 * i, 610));
                    }
                    for (i = 0; i < 7; i++)
                    {
                        AddEntity(new Platform(ref mediumRustyGirder, 620 + 64 * i, 610));
                    }
                    for (i = 3; i < 8; i++)
                    {
                        AddEntity(new Platform(ref vertRustyGirder, 132, 310 + 64 * i));
                    }
                    for (i = 0; i < 3; i++)
                    {
                        AddEntity(new Platform(ref mediumRustyGirder, 132 + 64 * i, 500));
                    }
                    for (i = 3; i < 8; i++)
                    {
                        AddEntity(new Platform(ref vertRustyGirder, 292, 310 + 64 * i));
                    }
                    // For odd i from 1 to 15 this places eight crates at x 325, 391, and so on up
                    // to 787, each 66 apart, at y 594.
                    if (mode != 2)
                    {
                        for (i = 1; i < 17; i += 2)
                        {
                            AddEntity(new Platform(ref smallMetalCrate, 292 + 33 * i, 594));
                        }
                        AddEntity(new Platform(ref smallMetalCrate, 820, 514));
                        AddEntity(new Platform(ref smallMetalCrate, 852, 514));

                        // Four rows of seven GlowCrates, from x 361 to 559 in steps of 33, at y
                        // 584, 520, 456 and 392.
                        for (b = 0; b < 4; b++)
                        {
                            for (i = 1; i < 8; i++)
                            {
                                AddEntity(new GlowCrate(ref smallWoodCrate, ref glow, 328 + 33 * i, 584 - 64 * b, 0, 0));
                            }
                        }
                    }
                    else
                    {
                        // Mode 2 uses three rows of three GlowCrates at x 361, 394 and 427 and y
                        // 584, 520 and 456. It replaces the crate row with a trap door and fixed
                        // blocks.
                        for (c = 0; c < 3; c++)
                        {
                            for (i = 1; i < 4; i++)
                            {
                                AddEntity(new GlowCrate(ref smallWoodCrate, ref glow, 328 + 33 * i, 584 - 64 * c, 0, 0));
                            }
                        }
                        // This TrapDoorButton overload takes its own button textures and two
                        // coordinate pairs, unlike the later overloads that take a state handle.
                        AddEntity(new TrapDoorButton(ref trapDoorUp, ref smallButtonUp, ref smallButtonDown, 880f, 425f, 380f, 594f, true));
                        AddEntity(new Platform(ref smallMetalCrate, 420, 594));
                        AddEntity(new Platform(ref smallMetalCrate, 570, 594));
                        AddEntity(new Platform(ref mediumMetalCrate, 756, 418));
                        AddEntity(new Platform(ref mediumMetalCrate, 820, 482));
                        AddEntity(new Platform(ref mediumMetalCrate, 820, 418));
                        AddEntity(new Platform(ref metalBlockYellow, 692, 482));
                    }
                    AddEntity(new Platform(ref mediumMetalCrate, 820, 546));

                    AddDecal(new Decal(ref MetalGirderJoint1, 148, 516, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 308, 516, 2));
                    AddDecal(new Decal(ref WarningGirderJoint1, 308, 626, 2));
                    AddDecal(new Decal(ref WarningGirderJoint1, 638, 626, 2));
                    AddDecal(new Decal(ref RustyGirderJoint1, 1016, 626, 2));
                    AddDecal(new Decal(ref crane_cable, 430, 362, 0.85f, 0, 0));
                    AddDecal(new Decal(ref crane_lift, 430, 330, 0.85f, 0, 0));

                    // Five barrel decals 38 apart, from x 235 to 387 at y 275.
                    for (i = 0; i < 5; i++)
                    {
                        AddDecal(new Decal(ref mediumBrassBarrel, 235 + 38 * i, 275, 0.85f, 0, 0));
                    }
                    AddDecal(new Decal(ref smallGreenBarrel, 200, 280, 0.85f, 0, 0));
                    // Nine girder decals, 54 apart, from x 0 to 432 at y 316, with a joint and a
                    // cap decal added after them.
                    for (i = 0; i < 9; i++)
                    {
                        AddDecal(new Decal(ref horizWarningGirder, i * 54, 316, 0.85f, 0, 0));
                    }
                    for (i = 0; i < 10; i++)
                    {
                        AddDecal(new Decal(ref vertWarningGirder, 58, 332 + 54 * i, 0.85f, 0, 0));
                    }
                    AddDecal(new Decal(ref WarningGirderJoint1, 58, 316, 0.85f, 0, 0));
                    AddDecal(new Decal(ref warningGirderCap, 475, 316, 0.85f, 0, 0));
                    for (i = 0; i < 10; i++)
                    {
                        AddDecal(new Decal(ref vertWarningGirder, 288, 332 + 54 * i, 0.85f, 0, 0));
                    }
                    AddDecal(new Decal(ref WarningGirderJoint1, 288, 316, 0.85f, 0, 0));
                    for (i = 0; i < 3; i++)
                    {
                        AddDecal(new Decal(ref vertWarningGirder, 638, 664 + 54 * i, 0.85f, 0, 0));
                    }
                    for (i = 0; i < 12; i++)
                    {
                        AddDecal(new Decal(ref pipe, 996 - i * 54, 150, 0.85f, 180, 0));
                    }
                    // A fire emitter near the lamp at x 200.
                    AddDecal(new FireEmitter(ref fireParticle, 230, 135, 1, -10, 0));
                    AddDecal(new Decal(ref crane_claw_open, 430, 420, 0.85f, 0, 0));

                    AddDecal(new Decal(ref wires2, 200, 100, 1));
                    // Four wire pieces climbing from y 252 to 0, above the lamp at y 297.
                    for (i = 0; i < 4; i++)
                    {
                        AddDecal(new Decal(ref largeLampWire, 200, 252 - 84 * i, 1));
                    }
                    AddDecal(new Decal(ref largeHangingLampOn, 200, 297, 1));
                    // Wire pieces at x 500 going down from y 26 to 278, above the lamp at y 336.
                    for (i = 0; i < 4; i++)
                    {
                        AddDecal(new Decal(ref largeLampWire, 500, 84 * i + 26, 1));
                    }
                    AddDecal(new Decal(ref largeHangingLampOn, 500, 336, 1));
                    for (i = 0; i < 5; i++)
                    {
                        AddDecal(new Decal(ref largeLampWire, 800, 330 - 84 * i, 1));
                    }
                    AddDecal(new Decal(ref largeHangingLampOn, 800, 375, 1));

                    AddDecal(new Decal(ref smallLitLamp, 58, 400, 0));
                    AddDecal(new Decal(ref smallLitLamp, 288, 400, 0));
                    break;

                case 3: // Level 3
                    // objectiveSide 2 ends the level when key 1001 passes below y 800.
                    objectiveSide = 2;
                    TextPos = new Vector2(100, 200);

                    // Seven lights, so every index is used in this level.
                    lights[0] = new Vector2(150, 176);
                    lights[1] = new Vector2(350, 176);
                    lights[2] = new Vector2(550, 176);
                    lights[3] = new Vector2(358, 650);
                    lights[4] = new Vector2(654, 650);
                    lights[5] = new Vector2(895, 175);
                    lights[6] = new Vector2(196, 364);

                    lightRadius[0] = 15;
                    lightRadius[1] = 15;
                    lightRadius[2] = 15;
                    lightRadius[3] = 25;
                    lightRadius[4] = 25;
                    lightRadius[5] = 30;
                    lightRadius[6] = 25;

                    // Lines at counts 60, 400 and 550.
                    commandLine.Add(60, "Generating Data on New Factory Structure(s): Button");
                    commandLine.Add(400, "KC-001 Interaction with Structure: Button... Recorded");
                    commandLine.Add(550, "Proceeding with escort");

                    AddEntity(new Actor(ref animRobot, ref animRobotWait, ref animRobotTurn, ref anim_start_fall, ref anim_loop_fall, ref animRobotLook, ref anim_blink, ref anim_panic_roll, ref anim_panic_turn, ref anim_think, 30, 780));
                    AddEntity(new Elevator(ref animatedElevator, 18, 850, 300, true, 1));
                    // The second Elevator is built with target 850, past the y 800 bottom edge
                    // that objectiveSide 2 tests.
                    AddEntity(new Elevator(ref animatedElevator, 900, 630, 850, false, 1));
                    AddDecal(new AnimatedDecal(ref end_light, 856, 604, 1f, 0f, 30, 2));
                    if (TheFactory.isWidescreen)
                    {
                        AddDecal(new Decal(ref wide_level_backdrop, 512, 384, 0));
                    }
                    else
                    {
                        AddDecal(new Decal(ref level_backdrop, 512, 384, 0));
                    }
                    AddDecal(new RoboSweat(ref sweatParticle));

                    AddEntity(new Crate(ref smallWoodCrate, 875, 100));
                    AddEntity(new Crate(ref smallWoodCrate, 900, 100));
                    AddEntity(new Crate(ref smallWoodCrate, 880, 60));
                    AddEntity(new TrapDoorButton(ref trapDoorUp, ref smallButtonUp, ref smallButtonDown, 830, 310, 300, 290, true));
                    // Modes 0 and 1 get a solid floor of four girders at y 630 and a
                    // MovingPlatform. Mode 2 gets two PButtons and four doors instead.
                    if (mode != 2)
                    {
                        for (i = 0; i < 4; i++)
                        {
                            AddEntity(new Platform(ref horizWarningGirder, 375 + 64 * i, 630));
                        }
                        // The MovingPlatform starts at (261, 542); its remaining numbers are
                        // passed through unchanged.
                        AddEntity(new MovingPlatform(ref animMovingPlatform, 261, 542, 4, 50, 50, 90, 80));
                    }
                    else
                    {
                        // state[0] and state[1] hold the two PButton handles. Both
                        // TwoTrapDoorButtons get both handles, and each VertTrapDoorButton gets
                        // one.
                        state[0] = AddEntity((new PButton(ref pushButtonUpLeft, ref pushButtonDownLeft, ref pushButtonLitLeft, 258, 400, 3, 120)));
                        state[1] = AddEntity((new PButton(ref pushButtonUpCeiling, ref pushButtonDownCeiling, ref pushButtonLitCeiling, 300, 332, 0, 120)));
                        // The two TwoTrapDoorButtons at x 628 and 284 differ only in position and
                        // in the boolean passed.
                        AddEntity(new TwoTrapDoorButton(ref trapDoorUp, 628, 630, true, state[0], state[1]));
                        AddEntity(new TwoTrapDoorButton(ref trapDoorUp, 284, 630, false, state[0], state[1]));
                        AddEntity(new VertTrapDoorButton(ref trapDoorUp, 634, 530, false, state[1]));
                        AddEntity(new VertTrapDoorButton(ref trapDoorUp, 385, 530, false, state[0]));
                        AddEntity(new Platform(ref mediumMetalCrate, 262, 620));
                        AddDecal(new Decal(ref largeGlassTube, 504, 720, 1.76f, 0, 1));
                        AddDecal(new Decal(ref largeGlassTube, 504, 0, 1.76f, 0, 1));
                    }
                    // Left wall from y -64 to 896, and right wall from y -48 to 976.
                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, -15, 64 * i));
                    }
                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 1000, 64 * i + 16));
                    }

                    // A yellow block column at x 132, at y 300 and 428. The next loop adds orange
                    // blocks at y 556, 684 and 812.
                    for (i = 0; i < 2; i++)
                    {
                        AddEntity(new Platform(ref metalBlockYellow, 132, 300 + 128 * i));
                    }
                    for (i = 2; i < 5; i++)
                    {
                        AddEntity(new Platform(ref metalBlockOrange, 132, 300 + 128 * i));
                    }
                    AddEntity(new Platform(ref metalBlockOrange, 260, 684));
                    AddEntity(new Platform(ref mediumMetalCrate, 326, 620));


                    for (i = 0; i < 4; i++)
                    {
                        AddEntity(new Platform(ref mediumMetalCrate, 620 + 64 * i, 620));
                    }
                    for (i = 0; i < 2; i++)
                    {
                        AddEntity(new Platform(ref metalBlockOrange, 620 + 128 * i, 684));
                    }

                    // Nine steel girders from x 260 to 772 at y 300.
                    for (i = 0; i < 9; i++)
                    {
                        AddEntity(new Platform(ref mediumSteelGirder, 260 + 64 * i, 300));
                    }
                    // Starting i at 1 gives ten girders, from x 360 to 936 at y 450.
                    for (i = 1; i < 11; i++)
                    {
                        AddEntity(new Platform(ref mediumSteelGirder, 296 + 64 * i, 450));
                    }
                    AddDecal(new RotatingDecal(ref largeGear, 200, 100, 0f, 0.5f, 0.01f, 0));
                    AddDecal(new RotatingDecal(ref largeGear, 200, 100, (float)Math.PI * 0.5f, 0.25f, -0.05f, 0));
                    AddDecal(new Decal(ref MetalGirderJoint1, 316, 316, 2));
                    AddDecal(new Decal(ref WarningGirderJoint1, 1016, 466, 2));
                    AddDecal(new Decal(ref metalGirderCap, 820, 316, 1f, 0f, 2));
                    AddDecal(new Decal(ref metalGirderCap, 378, 466, 1f, 180f, 2));

                    for (i = 0; i < 3; i++)
                    {
                        AddDecal(new Decal(ref pipe, 768, -42 + 64 * i, 1f, 90f, 0));
                    }
                    AddDecal(new Decal(ref pipe_bend_ur, 775, 143, 0));
                    for (i = 0; i < 4; i++)
                    {
                        AddDecal(new Decal(ref pipe, 832 + 64 * i, 150, 0));
                    }
                    // Four fire emitters 200 apart, at x -60, 140, 340 and 540, all at y 400.
                    for (i = 0; i < 4; i++)
                    {
                        AddDecal(new FireEmitter(ref fireParticle, 200 * i - 60, 400, 4, 80, 3));
                    }
                    for (i = 0; i < 4; i++)
                    {
                        AddDecal(new Decal(ref pipe_wide_vert, 100 + 200 * i, 500, 4, 0, 0));
                    }
                    AddDecal(new Decal(ref leftWide, 512, 680, 1.5f, 90, 0));
                    AddDecal(new Decal(ref pipeArray3, 910, 662, 0.5f, 0, 0));
                    AddDecal(new Decal(ref pipeArray4, 550, 740, 0.5f, 0, 0));
                    // Seventeen pipe pieces at x 450, 48 apart from y -10 to 758.
                    for (i = 0; i < 17; i++)
                    {
                        AddDecal(new Decal(ref pipe, 450, -10 + 48 * i, 0.75f, 90, 0));
                    }

                    for (i = 0; i < 2; i++)
                    {
                        AddDecal(new Decal(ref largeLampWire, 150, 84 * i + 26, 1));
                    }
                    AddDecal(new Decal(ref mediumHangingLampOn, 150, 164, 1));

                    for (i = 0; i < 2; i++)
                    {
                        AddDecal(new Decal(ref largeLampWire, 350, 84 * i + 26, 1));
                    }
                    AddDecal(new Decal(ref mediumHangingLampOn, 350, 164, 1));

                    for (i = 0; i < 2; i++)
                    {
                        AddDecal(new Decal(ref largeLampWire, 550, 84 * i + 26, 1));
                    }
                    AddDecal(new Decal(ref mediumHangingLampOn, 550, 164, 1));

                    AddDecal(new Decal(ref smallLitLamp, 358, 652, 2));
                    AddDecal(new Decal(ref smallLitLamp, 654, 652, 2));

                    AddDecal(new Decal(ref smallLitLampHoriz, 895, 149, 0));
                    AddDecal(new Decal(ref smallLitLamp, 196, 364, 2));

                    AddDecal(new Decal(ref vent, 500, 540, 0.5f, 90, 0));
                    AddDecal(new Decal(ref vent, 700, 540, 0.5f, 90, 0));
                    break;

                // Level 4 starts its Actor above the screen and exits at the bottom (objectiveSide
                // 2).
                case 4: // Level 4
                    lights[0] = new Vector2(80, 586);
                    lights[1] = new Vector2(495, 186);
                    lights[2] = new Vector2(912, 536);
                    lights[3] = new Vector2(300, 38);
                    lights[4] = new Vector2(896, 38);
                    lights[5] = new Vector2(808, 265);

                    lightRadius[0] = 50;
                    lightRadius[1] = 30;
                    lightRadius[2] = 40;
                    lightRadius[3] = 30;
                    lightRadius[4] = 30;
                    lightRadius[5] = 40;
                    // objectiveSide 2, like level 3.
                    objectiveSide = 2;

                    commandLine.Add(100, "Computing structural integrity of EmployeeBot KC-001...");
                    commandLine.Add(360, "Scans complete: KC-001 at 94%");
                    commandLine.Add(550, "No other model of similar EmployeeBot found in database");


                    // The Actor starts at y -75, above the screen. collisionGrid row 0 starts at y
                    // -100, so it still lies in a cell.
                    AddEntity(new Actor(ref animRobot, ref animRobotWait, ref animRobotTurn, ref anim_start_fall, ref anim_loop_fall, ref animRobotLook, ref anim_blink, ref anim_panic_roll, ref anim_panic_turn, ref anim_think, 50, -75));
                    AddEntity(new Elevator(ref animatedElevator, 16, -50, 118, true, 1));
                    // The second Elevator, and so key 1001 under the usual key layout, ending at
                    // target 850.
                    AddEntity(new Elevator(ref animatedElevator, 900, 658, 850, false, 1));
                    AddDecal(new AnimatedDecal(ref end_light, 854, 634, 1f, 0f, 30, 2));
                    if (TheFactory.isWidescreen)
                    {
                        AddDecal(new Decal(ref wide_level_backdrop, 512, 384, 0));
                    }
                    else
                    {
                        AddDecal(new Decal(ref level_backdrop, 512, 384, 0));
                    }
                    AddDecal(new RoboSweat(ref sweatParticle));

                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, -15, 64 * i));
                    }
                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 1000, 64 * i + 16));
                    }
                    // Dust leaves the horizontal lamp placed at (808, 285).
                    AddDecal(new GenericParticleEmitter(ref dustParticle, 807, 285, 3.6f, 240, 3, 0.25f, 40, Vector2.Zero, 0.1f, 2, false, 1));

                    AddDecal(new Decal(ref smallLampHalfWire, 495, 163, 1));
                    AddDecal(new Decal(ref smallHangingLampOn, 495, 182, 1));
                    AddDecal(new Decal(ref smallLampWire, 912, 474, 1));
                    AddDecal(new Decal(ref smallLampHalfWire, 912, 507, 1));
                    AddDecal(new Decal(ref smallHangingCagedLampOn, 912, 536, 1));
                    AddDecal(new Decal(ref smallLampHalfWire, 300, 15, 1));
                    AddDecal(new Decal(ref smallLampHalfWire, 300, -7, 1));
                    AddDecal(new Decal(ref smallHangingLampOn, 300, 34, 1));
                    AddDecal(new Decal(ref smallLampHalfWire, 896, 15, 1));
                    AddDecal(new Decal(ref smallLampHalfWire, 896, -7, 1));
                    AddDecal(new Decal(ref smallHangingLampOn, 896, 34, 1));
                    AddDecal(new Decal(ref smallLitLampHoriz, 808, 285, 2));

                    // The row at y 270 has girders at x 0 to 128 and x 400 to 528, pipe platforms
                    // from x 648 to 968, and a pipe bend platform at x 600.
                    for (i = 0; i < 3; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 64 * i, 270));
                    }
                    for (i = 6; i < 9; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 16 + 64 * i, 270));
                    }
                    for (i = 10; i < 16; i++)
                    {
                        AddEntity(new Platform(ref pipe, 8 + 64 * i, 269));
                    }
                    AddDecal(new Decal(ref pipe_valve, 936, 301, 2));
                    AddEntity(new Platform(ref pipe_bend_rin, 600, 269));

                    if (mode != 2)
                    {
                        for (i = 0; i < 3; i++)
                        {
                            AddEntity(new Crate(ref smallWoodCrate, 850 + 32 * i, 70));
                        }
                        for (i = 0; i < 2; i++)
                        {
                            AddEntity(new Crate(ref smallWoodCrate, 866 + 32 * i, 30));
                        }
                        // For modes other than 2, state[0] drives two TrapDoorButtons, state[1]
                        // and state[2] are both passed to each TwoTrapDoorButton, and state[3]
                        // drives the vertical door.
                        state[0] = AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 500, 260)));
                        state[1] = AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 300, 410)));
                        state[2] = AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 800, 410)));
                        state[3] = AddEntity((new PButton(ref pushButtonUpLeft, ref pushButtonDownLeft, ref pushButtonLitLeft, 144, 560, 3, 300)));

                        // The pair of doors at x 202 and 298 differs only in the boolean passed.
                        AddEntity(new TrapDoorButton(ref trapDoorUp, 202, 280, true, state[0]));
                        AddEntity(new TrapDoorButton(ref trapDoorUp, 298, 280, false, state[0]));
                        AddEntity(new TwoTrapDoorButton(ref trapDoorUp, 393, 430, true, state[1], state[2]));
                        AddEntity(new TwoTrapDoorButton(ref trapDoorUp, 487, 430, false, state[1], state[2]));
                        AddEntity(new VertTrapDoorButton(ref trapDoorUp, 822, 554, true, state[3]));
                        // A self-contained TrapDoorButton with its own button textures, at (536,
                        // 130) with its second point at (800, 110).
                        AddEntity(new TrapDoorButton(ref trapDoorUp, ref smallButtonUp, ref smallButtonDown, 536, 130, 800, 110, true));
                    }
                    else
                    {
                        // Mode 2 moves the crates lower and rewires the same door positions: the
                        // state[1] and state[2] pair moves to the upper doors, and a fifth handle,
                        // state[4], drives the vertical door.
                        for (i = 0; i < 3; i++)
                        {
                            AddEntity(new Crate(ref smallWoodCrate, 850 + 32 * i, 570));
                        }
                        AddEntity(new Crate(ref smallWoodCrate, 866, 530));
                        AddEntity(new Crate(ref smallWoodCrate, 866, 30));

                        state[0] = AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 500, 260)));
                        state[1] = AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 300, 410)));
                        state[2] = AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 800, 410)));
                        state[3] = AddEntity((new PButton(ref pushButtonUpLeft, ref pushButtonDownLeft, ref pushButtonLitLeft, 144, 560, 3, 200)));
                        // The extra PButton at (800, 60) exists only in mode 2 and drives the
                        // vertical door through state[4].
                        state[4] = AddEntity((new PButton(ref pushButtonUpLeft, ref pushButtonDownLeft, ref pushButtonLitLeft, 800, 60, 3, 200)));

                        AddEntity(new Platform(ref mediumMetalCrate, 736, 56));
                        AddEntity(new Platform(ref mediumMetalCrate, 736, -6));

                        // These TwoTrapDoorButtons sit where modes 0 and 1 put the state[0] doors.
                        AddEntity(new TwoTrapDoorButton(ref trapDoorUp, 202, 280, true, state[1], state[2]));
                        AddEntity(new TwoTrapDoorButton(ref trapDoorUp, 298, 280, false, state[1], state[2]));
                        AddEntity(new TrapDoorButton(ref trapDoorUp, 393, 430, true, state[3]));
                        AddEntity(new TrapDoorButton(ref trapDoorUp, 487, 430, false, state[3]));
                        AddEntity(new VertTrapDoorButton(ref trapDoorUp, 822, 554, true, state[4]));
                        AddEntity(new TrapDoorButton(ref trapDoorUp, 536, 130, true, state[0]));
                    }

                    // Six girders from x 0 to 320 at y 420. The next loop adds x 592 to 976 on the
                    // same line.
                    for (i = 0; i < 6; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 64 * i, 420));
                    }

                    for (i = 9; i < 16; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 16 + 64 * i, 420));
                    }

                    for (i = 0; i < 14; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 64 * i, 650));
                    }

                    // Girders from x 144 to 464 at y 120, followed by x 640 to 960.
                    for (i = 2; i < 8; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 16 + 64 * i, 120));
                    }
                    for (i = 10; i < 16; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 64 * i, 120));
                    }

                    for (i = 1; i < 3; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 800, 554 - 64 * i));
                    }
                    AddEntity(new Platform(ref metalBlockRed, 16, 522));

                    // The lamp at light 0's position is a LightDecal, unlike the plain lamp decals
                    // in other levels.
                    AddDecal(new LightDecal(ref smallLitLamp, 80, 586, 1f, 0f, 0, 2));
                    AddDecal(new Decal(ref warningGirderCap, 140, 136, 1f, 180f, 2));
                    AddDecal(new Decal(ref warningGirderCap, 520, 136, 2));
                    AddDecal(new Decal(ref warningGirderCap, 650, 136, 1f, 180f, 2));
                    AddDecal(new Decal(ref warningGirderCap, 188, 286, 2));
                    AddDecal(new Decal(ref warningGirderCap, 408, 286, 1f, 180f, 2));
                    AddDecal(new Decal(ref warningGirderCap, 383, 436, 2));
                    AddDecal(new Decal(ref warningGirderCap, 593, 436, 1f, 180f, 2));
                    AddDecal(new Decal(ref warningGirderCap, 880, 666, 2));
                    AddDecal(new Decal(ref warningGirderCap, 580, 286, 1f, 0f, 2));
                    AddDecal(new Decal(ref warningGirderCap, 816, 538, 1f, 90f, 2));
                    AddDecal(new Decal(ref RustyGirderJoint1, 316, 436, 2));
                    AddDecal(new Decal(ref RustyGirderJoint1, 816, 436, 2));
                    AddDecal(new Decal(ref RustyGirderJoint1, 516, 286, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 816, 136, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 1, 286, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 1, 436, 2));
                    AddDecal(new Decal(ref RustyGirderJoint1, 1, 666, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 1016, 136, 2));
                    AddDecal(new Decal(ref RustyGirderJoint1, 1016, 436, 2));
                    AddDecal(new Decal(ref wires, 200, 515, 0.5f, 0, 1));
                    for (i = 0; i < 9; i++)
                    {
                        AddDecal(new Decal(ref pipe, 630 + 48 * i, 610, 0.85f, 0, 0));
                    }

                    // Vertical pipe pieces at x 615 from y 768 up to 560. A wide section follows
                    // at 508, then pieces from 456 up to -64.
                    for (i = 1; i < 6; i++)
                    {
                        AddDecal(new Decal(ref pipe, 615, 820 - 52 * i, 0.85f, 90f, 0));
                    }
                    AddDecal(new Decal(ref pipe_wide_vert, 615, 508, 0.85f, 0f, 0));
                    for (i = 7; i < 18; i++)
                    {
                        AddDecal(new Decal(ref pipe, 615, 820 - 52 * i, 0.85f, 90f, 0));
                    }
                    AddDecal(new RotatingDecal(ref largeGear, -64, 512, 0f, 1.5f, 0.01f, 0));

                    AddDecal(new GenericParticleEmitter(ref dustParticle, 472, 48, 2.7f, 180, 2, 0.25f, 30, Vector2.Zero, 1, 1.5f, false, 0));
                    AddDecal(new GenericParticleEmitter(ref dustParticle, 504, 704, -0.5f, 180, 2, 0.25f, 30, Vector2.Zero, 1, 1.5f, false, 0));

                    break;

                case 5: // Level 5
                    // No backdrop and AmbientLight 0: the only light here comes from the
                    // SetLightRadius calls below.
                    AmbientLight = 0;
                    // fade starts at 1 instead of the 0.2 default.
                    fade = 1f;
                    objectiveSide = 0;
                    commandLine.Add(60, "WARNING: LOW TO NO POWER IN SECTOR #@");
                    commandLine.Add(180, "Recieving Server Data: _s WAR__NG: PO\\/__-__lb32");
                    commandLine.Add(340, "Powering up Secondary Emergency Generator");
                    commandLine.Add(550, "Generator failure: GL-55 Emergency Light Globe Found");

                    // The Actor starts at y -100, the top edge of collisionGrid row 0.
                    AddEntity(new Actor(ref animRobot, ref animRobotWait, ref animRobotTurn, ref anim_start_fall, ref anim_loop_fall, ref animRobotLook, ref anim_blink, ref anim_panic_roll, ref anim_panic_turn, ref anim_think, 50, -100));
                    AddEntity(new Elevator(ref animatedElevator, 18, -50, 150, true, 1));
                    // The second Elevator, built with target -150, which is past the y -90 top
                    // edge that objectiveSide 0 tests.
                    AddEntity(new Elevator(ref animatedElevator, 786, 622, -150, true, 1));
                    AddDecal(new AnimatedDecal(ref end_light, 752, 598, 1f, 0f, 30, 2));
                    AddDecal(new RoboSweat(ref sweatParticle));

                    if (mode != 2)
                    {
                        // AddEntity returns key + 1 for a non-fixed entity, so subtracting 1
                        // reaches the GlowCrate just added and gives it a radius of 275.
                        entityList[(ushort)(AddEntity(new GlowCrate(ref lanternTexture, ref a_button, 530, 130, 0, -32)) - 1)].SetLightRadius(275f);
                    }

                    // Columns of crates at x 360, 328, 296, 264 and 232, holding 5, 4, 4, 3 and 3
                    // crates: 19 in all, stacked 36 apart from y 300.
                    for (i = 0; i < 5; i++)
                    {
                        AddEntity(new Crate(ref smallWoodCrate, 360, 300 + 36 * i));
                    }
                    for (i = 0; i < 4; i++)
                    {
                        AddEntity(new Crate(ref smallWoodCrate, 328, 300 + 36 * i));
                    }
                    for (i = 0; i < 4; i++)
                    {
                        AddEntity(new Crate(ref smallWoodCrate, 296, 300 + 36 * i));
                    }
                    for (i = 0; i < 3; i++)
                    {
                        AddEntity(new Crate(ref smallWoodCrate, 264, 300 + 36 * i));
                    }
                    for (i = 0; i < 3; i++)
                    {
                        AddEntity(new Crate(ref smallWoodCrate, 232, 300 + 36 * i));
                    }
                    // Modes 0 and 1 get an extra TrapDoorButton. Mode 2 gets one more crate and
                    // lights key 0 instead of using the lantern.
                    if (mode != 2)
                    {
                        AddEntity(new TrapDoorButton(ref trapDoorUp, ref smallButtonUp, ref smallButtonDown, 652, 496, 702, 315, true));
                    }
                    else
                    {
                        AddEntity(new Crate(ref smallWoodCrate, 430, 130));
                        // Key 0 is the first non-fixed entity added in this case, the first entity
                        // added after the reset.
                        entityList[0].SetLightRadius(300f);
                    }
                    // Added for every mode. Its second point (256, 140) lies in the gap left in
                    // the concrete row below.
                    AddEntity(new TrapDoorButton(ref trapDoorUp, ref smallButtonUp, ref smallButtonDown, 460, 160, 256, 140, true));
                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, -15, 64 * i));
                    }
                    // Rusty girder column at x 744, from y -92 to 292.
                    for (i = -1; i < 6; i++)
                    {
                        AddEntity(new Platform(ref vertRustyGirder, 744, 64 * i - 28));
                    }
                    AddDecal(new Decal(ref RustyGirderJoint1, 760, 340, 2));
                    // Concrete at y 150 runs from x 128 to 224 and then from 288 to 448, leaving x
                    // 256 open.
                    for (i = 4; i < 8; i++)
                    {
                        AddEntity(new Platform(ref smallConcreteBlock, 32 * i, 150));
                    }

                    for (i = 9; i < 15; i++)
                    {
                        AddEntity(new Platform(ref smallConcreteBlock, 32 * i, 150));
                    }

                    for (i = 3; i < 9; i++)
                    {
                        AddEntity(new Platform(ref mediumRustyGirder, 200 + 64 * i, 325));
                    }

                    // Stepping by 2 from -4 to 8 gives seven blocks at x 72, 136, and so on up to
                    // 456, each 64 apart, at y 471.
                    for (i = -4; i < 9; i += 2)
                    {
                        AddEntity(new Platform(ref smallMetalCrate, 200 + 32 * i, 471));
                    }

                    // Red blocks at x 16, 144 and 272, and yellow blocks at 400 and 528, all at y
                    // 486.
                    for (i = 0; i < 3; i++)
                    {
                        AddEntity(new Platform(ref metalBlockRed, 16 + 128 * i, 486));
                    }
                    for (i = 3; i < 5; i++)
                    {
                        AddEntity(new Platform(ref metalBlockYellow, 16 + 128 * i, 486));
                    }

                    AddEntity(new Platform(ref metalBlockOrange, 652, 614));
                    AddEntity(new Platform(ref metalBlockOrange, 526, 614));

                    // Column at x 900: orange blocks at y -50, 78, 206 and 334, and yellow from
                    // 462 to 846.
                    for (i = 0; i < 4; i++)
                    {
                        AddEntity(new Platform(ref metalBlockOrange, 900, 128 * i - 50));
                    }
                    for (i = 4; i < 8; i++)
                    {
                        AddEntity(new Platform(ref metalBlockYellow, 900, 128 * i - 50));
                    }
                    AddDecal(new Decal(ref RustyGirderJoint1, 720, 341, 2));
                    AddDecal(new Decal(ref rustyGirderCap, 410, 341, 1f, 180f, 2));
                    AddDecal(new Decal(ref vent, 185, 680, 2));
                    AddDecal(new RotatingDecal(ref largeGear, 850, 50, 0f, 1f, 0.001f, 0));

                    for (i = 0; i < 4; i++)
                    {
                        // Four steel girder decals 256 apart at x 838, drawn at scale 4.1.
                        AddDecal(new Decal(ref vertSteelGirder, 838, 0 + 256 * i, 4.1f, 0, 0));
                    }

                    for (i = 0; i < 17; i++)
                    {
                        AddDecal(new Decal(ref pipe, 400, -10 + 48 * i, 0.75f, 90, 0));
                    }

                    for (i = 0; i < 6; i++)
                    {
                        AddDecal(new Decal(ref pipe, 20 + 125 * i, 300, 2, 0, 0));
                    }
                    AddDecal(new Decal(ref pipe_bend_dl, 755, 315, 2, 0, 0));

                    for (i = 0; i < 3; i++)
                    {
                        AddDecal(new Decal(ref pipe, 770, 425 + 125 * i, 2, 90, 0));
                    }

                    AddDecal(new Decal(ref largeHangingLampOff, 450, 200, 1));
                    AddDecal(new Decal(ref smallHangingLampOff, 650, 367, 1));
                    AddDecal(new Decal(ref smallHangingLampOff, 750, 367, 1));
                    AddDecal(new Decal(ref smallHangingLampOff, 550, 367, 1));
                    AddDecal(new Decal(ref smallHangingLampOff, 450, 367, 1));
                    AddDecal(new Decal(ref smallLampHalfWire, 650, 350, 1));
                    AddDecal(new Decal(ref smallLampHalfWire, 750, 350, 1));
                    AddDecal(new Decal(ref smallLampHalfWire, 850, 350, 1));
                    AddDecal(new Decal(ref smallLampHalfWire, 550, 350, 1));
                    AddDecal(new Decal(ref smallLampHalfWire, 450, 350, 1));

                    AddDecal(new GenericParticleEmitter(ref dustParticle, 748, 468, 0f, 30, -0.5f, 0.35f, 100, new Vector2(-0.1f,0), 0.1f, 2, false, 0));

                    // These two emitters share the fourth through ninth arguments and differ in
                    // position, spread and layer value.
                    AddDecal(new GenericParticleEmitter(ref dustParticle, 278, 316, 0, 15, 0.1f, 1, 120, Vector2.Zero, 0.01f, 2.5f, true, 0));
                    AddDecal(new GenericParticleEmitter(ref dustParticle, 185, 680, 0, 15, 0.1f, 2, 120, Vector2.Zero, 0.01f, 5f, true, 2));

                    // Droplets fall from just above the screen at x 816 and 864.
                    AddDecal(new GenericParticleEmitter(ref dropletParticle, 816, -16, 4.71f, 1, 8, 0.05f, 300, new Vector2(0, 0.5f), 0.01f, 0.2f, true, 1));
                    AddDecal(new GenericParticleEmitter(ref dropletParticle, 864, -32, 4.71f, 2, 8, 0.05f, 300, new Vector2(0, 0.5f), 0.01f, 0.2f, true, 1));
                    
                    break;

                case 6: // Level 6
                    objectiveSide = 0;
                    lights[0] = new Vector2(240, 344);
                    lightRadius[0] = 30;
                    // Light 1 moves down to y 464 with radius 20 in mode 2, matching the lower
                    // lamp and platform row added below.
                    if (mode != 2)
                    {
                        lights[1] = new Vector2(696, 344);
                        lightRadius[1] = 30;
                    }
                    else
                    {
                        // The mode 2 light position matches the medium lamp decal placed at (696,
                        // 448) later in this case.
                        lights[1] = new Vector2(696, 464);
                        lightRadius[1] = 20;
                    }
                    lights[3] = new Vector2(236, 66);
                    lightRadius[3] = 15;
                    lights[4] = new Vector2(564, 66);
                    lightRadius[4] = 15;
                    lights[5] = new Vector2(308, 626);
                    lightRadius[5] = 25;
                    lights[6] = new Vector2(820, 626);
                    lightRadius[6] = 25;


                    commandLine.Add(60, "Power still connected in Tube Patching Room");
                    // Shows the clock shifted back 500 months, built once at load.
                    commandLine.Add(180, "Moving platform last maintainence: " + DateTime.Now.AddMonths(-500));
                    commandLine.Add(220, "CAUTION: Blocked platforms will stall or stop");

                    AddEntity(new Actor(ref animRobot, ref animRobotWait, ref animRobotTurn, ref anim_start_fall, ref anim_loop_fall, ref animRobotLook, ref anim_blink, ref anim_panic_roll, ref anim_panic_turn, ref anim_think, 50, 750));
                    AddEntity(new Elevator(ref animatedElevator, 18, 799, 600, true, 1));
                    AddEntity(new Elevator(ref animatedElevator, 18, 210, -120, true, 1));
                    AddDecal(new AnimatedDecal(ref end_light, 130, 184, 1f, 0f, 30, 2));
                    if (TheFactory.isWidescreen)
                    {
                        AddDecal(new Decal(ref wide_level_backdrop, 512, 384, 0));
                    }
                    else
                    {
                        AddDecal(new Decal(ref level_backdrop, 512, 384, 0));
                    }

                    AddDecal(new RoboSweat(ref sweatParticle));

                    // Three crates stacked 30 apart at x 700.
                    AddEntity(new Crate(ref smallWoodCrate, 700, 550));
                    AddEntity(new Crate(ref smallWoodCrate, 700, 520));
                    AddEntity(new Crate(ref smallWoodCrate, 700, 490));


                    // state[0] holds the Button handle. It opens the door at (645, 604), and in
                    // mode 2 also the door at (500, 370).
                    state[0] = AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 346, 584)));

                    AddEntity(new TrapDoorButton(ref trapDoorUp, 645, 604, true, state[0]));
                    if (mode == 2)
                    {
                        AddEntity(new TrapDoorButton(ref trapDoorUp, 500, 370, false, state[0]));
                    }

                    // Ceiling girders from x 208 to 592, then from 788 to 1044, at y -15.
                    for (i = 3; i < 10; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 16 + 64 * i, -15));
                    }
                    for (i = 13; i < 18; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 64 * i - 44, -15));
                    }
                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, -15, 64 * i));
                    }
                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 1000, 64 * i));
                    }
                    AddEntity(new Platform(ref pipe, 122, 602));
                    // An 8×3 block of concrete from x 146 to 594 at y 594, 658 and 722. This loop
                    // uses the local j.
                    for (i = 0; i < 8; i++)
                    {
                        for (j = 0; j < 3; j++)
                        {
                            AddEntity(new Platform(ref mediumConcreteBlock, 146 + 64 * i, 594 + 64 * j));
                        }
                    }
                    // A 4×3 block from x 786 to 978, using the local k.
                    for (i = 0; i < 4; i++)
                    {
                        for (k = 0; k < 3; k++)
                        {
                            AddEntity(new Platform(ref mediumConcreteBlock, 786 + 64 * i, 594 + 64 * k));
                        }
                    }
                    // Thirteen blocks from x 584 to 968. Mode 2 puts them at y 360 instead of 200,
                    // the same height as the lower lamp light.
                    if (mode != 2)
                    {
                        for (i = 18; i < 31; i++)
                        {
                            AddEntity(new Platform(ref smallConcreteBlock, 8 + 32 * i, 200));
                        }
                    }
                    else
                    {
                        for (i = 18; i < 31; i++)
                        {
                            AddEntity(new Platform(ref smallConcreteBlock, 8 + 32 * i, 360));
                        }
                    }
                    AddDecal(new Decal(ref wires, 258, 360, 2));
                    AddDecal(new Decal(ref largeGlassTube, 722, 683, 2));
                    AddDecal(new Decal(ref largeGlassTube, 722, 747, 2));
                    AddDecal(new Decal(ref largeGlassTube, 722, 10, 2));
                    // Four girders form two posts at x 626 and 786, reaching from y -79 down to
                    // -15.
                    AddEntity(new Platform(ref vertWarningGirder, 626, -79));
                    AddEntity(new Platform(ref vertWarningGirder, 626, -15));
                    AddEntity(new Platform(ref vertWarningGirder, 786, -79));
                    AddEntity(new Platform(ref vertWarningGirder, 786, -15));
                    AddDecal(new Decal(ref MetalGirderJoint1, 642, 1, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 802, 1, 2));
                    AddDecal(new Decal(ref warningGirderCap, 642, 40, 1, 90, 2));
                    AddDecal(new Decal(ref warningGirderCap, 802, 40, 1, 90, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 1016, 1, 2));
                    AddDecal(new RotatingDecal(ref largeGear, 400, 600, 0f, 0.25f, 0.05f, 0));
                    AddDecal(new RotatingDecal(ref largeGear, 488, 600, (float)Math.PI * 0.5f, 0.15f, -0.05f, 0));
                    AddDecal(new RotatingDecal(ref largeGear, 800, 300, 0f, 1f, 0.00125f, 0));

                    AddDecal(new Decal(ref pipeArray4, 192, 384, 0));
                    AddDecal(new Decal(ref pipeArray3, 448, 336, 0));

                    for (i = 4; i < 12; i++)
                    {
                        AddEntity(new Platform(ref smallConcreteBlock, 32 * i, 200));
                    }
                    // The two modes differ only in one number passed to the MovingPlatform (68 or
                    // 368).
                    if (mode != 2)
                    {
                        AddEntity(new MovingPlatform(ref animMovingPlatform, 450, 199, 2, 65, 68, 50, 50));
                    }
                    else
                    {
                        AddEntity(new MovingPlatform(ref animMovingPlatform, 450, 199, 2, 65, 368, 50, 50));
                    }
                    AddDecal(new Decal(ref ventBackground, 435, 690, 2));
                    AddDecal(new Decal(ref vent, 435, 690, 2));
                    AddDecal(new Decal(ref ventBackground, 243, 690, 2));
                    AddDecal(new Decal(ref brokenVent, 243, 690, 2));
                    AddDecal(new Decal(ref pipeArray1Warm, 574, 882, 1, 90, 2));
                    AddDecal(new Decal(ref pipeArray3Warm, 794, 770, 2));
                    AddDecal(new Decal(ref metalGirderCap, 200, 0, 1, 180, 2));
                    // The lamp wire and lamp sizes swap with the mode, following the light
                    // position chosen at the top of this case.
                    if (mode != 2)
                    {
                        AddDecal(new Decal(ref largeLampWire, 696, 274, 1));
                    }
                    else
                    {
                        AddDecal(new Decal(ref smallLampWire, 696, 414, 1));
                    }
                    AddDecal(new Decal(ref largeLampWire, 240, 274, 1));
                    AddDecal(new Decal(ref smallLampWire, 236, 36, 1));
                    AddDecal(new Decal(ref smallLampWire, 564, 36, 1));
                    AddDecal(new Decal(ref smallLampWire, 920, 36, 1));
                    AddDecal(new Decal(ref smallLitLamp, 308, 626, 2));
                    AddDecal(new Decal(ref smallLitLamp, 820, 626, 2));
                    AddDecal(new Decal(ref smallHangingCagedLampOn, 236, 66, 1));
                    AddDecal(new Decal(ref smallHangingCagedLampOn, 564, 66, 1));
                    AddDecal(new Decal(ref smallHangingCagedLampOff, 920, 66, 1));
                    AddDecal(new Decal(ref largeHangingLampOn, 240, 332, 1));
                    if (mode != 2)
                    {
                        AddDecal(new Decal(ref largeHangingLampOn, 696, 332, 1));
                    }
                    else
                    {
                        AddDecal(new Decal(ref mediumHangingLampOn, 696, 448, 1));
                    }

                    AddDecal(new GenericParticleEmitter(ref dustParticle, 435, 690, 0, 20, 0.1f, 2, 120, Vector2.Zero, 0.01f, 5f, true, 2));
                    AddDecal(new GenericParticleEmitter(ref dropletParticle, 124, 630, (float)Math.PI, 1, 0.5f, 0.1f, 300, new Vector2(0.5f, 6), 0.01f, 0.25f, true, 1));
                    break;

                case 7: // Level 7
                    // Light indexes 0, 1, 3, 4 and 5 are used; 2 and 6 keep radius 0.
                    lights[0] = new Vector2(500, 100);
                    lights[1] = new Vector2(832, 100);
                    lights[3] = new Vector2(520, 500);
                    lights[4] = new Vector2(860, 500);
                    lights[5] = new Vector2(180, 262);

                    lightRadius[0] = 25;
                    lightRadius[1] = 25;
                    lightRadius[3] = 20;
                    lightRadius[4] = 20;
                    lightRadius[5] = 25;

                    commandLine.Add(120, "Distance from core increasing, boosting power to continue");
                    commandLine.Add(300, "Unable to monitor KC-001, no matching battery meter found");

                    // The Actor starts at (50, 850), below the screen's 768 bottom.
                    AddEntity(new Actor(ref animRobot, ref animRobotWait, ref animRobotTurn, ref anim_start_fall, ref anim_loop_fall, ref animRobotLook, ref anim_blink, ref anim_panic_roll, ref anim_panic_turn, ref anim_think, 50, 850));
                    AddEntity(new Elevator(ref animatedElevator, 18, 900, 620, true, 1));
                    // The second Elevator, built with target -170, for the top exit.
                    AddEntity(new Elevator(ref animatedElevator, 18, 225, -170, true, 1));
                    AddDecal(new AnimatedDecal(ref end_light, 150, 194, 1f, 0f, 30, 2));
                    if (TheFactory.isWidescreen)
                    {
                        AddDecal(new Decal(ref wide_level_backdrop, 512, 384, 0));
                    }
                    else
                    {
                        AddDecal(new Decal(ref level_backdrop, 512, 384, 0));
                    }

                    AddDecal(new RoboSweat(ref sweatParticle));

                    // Ceiling girders from x 192 to 960, leaving the left part open above the exit
                    // Elevator at x 18.
                    for (i = 3; i < 16; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 64 * i, -15));
                    }

                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, -15, 64 * i));
                    }
                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 1000, 64 * i));
                    }

                    if (mode != 2)
                    {
                        // i = 10, 12 and 14 place blocks at x 445, 511 and 577 at y 620. The next
                        // loop adds 478 and 544 at y 636, between them.
                        for (i = 10; i < 16; i += 2)
                        {
                            AddEntity(new Platform(ref smallMetalCrate, 115 + 33 * i, 620));
                        }
                        for (i = 11; i < 14; i += 2)
                        {
                            AddEntity(new Platform(ref smallMetalCrate, 115 + 33 * i, 636));
                        }
                        // Ten blocks from x 125 to 413 at y 620. Mode 2 adds two more, up to 477.
                        for (i = 0; i < 10; i++)
                        {
                            AddEntity(new Platform(ref smallMetalCrate, 125 + 32 * i, 620));
                        }
                    }
                    else
                    {
                        // Mode 2 keeps only 511 and 577 on the upper line and one block at (544,
                        // 636).
                        for (i = 12; i < 16; i += 2)
                        {
                            AddEntity(new Platform(ref smallMetalCrate, 115 + 33 * i, 620));
                        }
                        AddEntity(new Platform(ref smallMetalCrate, 544f, 636));
                        for (i = 0; i < 12; i++)
                        {
                            AddEntity(new Platform(ref smallMetalCrate, 125 + 32 * i, 620));
                        }
                    }
                    // Rusty girders from x 609 to 929 at y 540.
                    for (i = -1; i < 6; i++)
                    {
                        AddEntity(new Platform(ref mediumRustyGirder, 673 + 64 * i, 540));
                    }
                    AddEntity(new Platform(ref mediumMetalCrate, 610, 572));
                    for (i = 0; i < 6; i++)
                    {
                        // The shelf at y 380 runs from x 14 to 174 and from 496 to 560. The mode
                        // branch then fills 592 to 720, and 752 to 912 follows.
                        AddEntity(new Platform(ref smallMetalCrate, 14 + 32 * i, 380));
                    }
                    for (i = 14; i < 17; i++)
                    {
                        AddEntity(new Platform(ref smallMetalCrate, 48 + 32 * i, 380));
                    }
                    AddEntity(new Platform(ref smallMetalCrate, 463, 365));
                    // Modes 0 and 1 drop the blocks at x 592 and 720 to y 395 and keep only 624 to
                    // 688 on the shelf line. Mode 2 keeps 592 to 720 level.
                    if (mode != 2)
                    {
                        AddEntity(new Platform(ref smallMetalCrate, 592, 395));
                        for (i = 18; i < 21; i++)
                        {
                            AddEntity(new Platform(ref smallMetalCrate, 48 + 32 * i, 380));
                        }
                        AddEntity(new Platform(ref smallMetalCrate, 720, 395));
                    }
                    else
                    {
                        for (i = 17; i < 22; i++)
                        {
                            AddEntity(new Platform(ref smallMetalCrate, 48 + 32 * i, 380));
                        }
                    }
                    for (i = 22; i < 28; i++)
                    {
                        AddEntity(new Platform(ref smallMetalCrate, 48 + 32 * i, 380));
                    }
                    for (i = 4; i < 6; i++)
                    {
                        AddEntity(new Platform(ref smallMetalCrate, 12 + 32 * i, 210));
                    }

                    // Crates at y 500 from x 236 to 428, then at y 265 from 132 to 228, and at y
                    // 300 from 68 to 196.
                    for (i = -1; i < 6; i++)
                    {
                        AddEntity(new Crate(ref smallWoodCrate, 268 + 32 * i, 500));
                    }
                    for (i = 0; i < 4; i++)
                    {
                        AddEntity(new Crate(ref smallWoodCrate, 132 + 32 * i, 265));
                    }
                    for (i = 0; i < 5; i++)
                    {
                        AddEntity(new Crate(ref smallWoodCrate, 68 + 32 * i, 300));
                    }



                    // The Button handle in state[0] and the Switch handle in state[1] each drive
                    // one SwitchingFloor.
                    state[0] = AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 906, 528)));
                    // AddEntity does not shift a Switch in widescreen, unlike the other entities.
                    state[1] = AddEntity(new Switch(ref switch_animation, 624, 334));


                    // The floors at y 380 and y 210 line up with gaps in the block shelves built
                    // above.
                    AddEntity(new SwitchingFloor(ref smallWarningBlock, 206, 380, false, 8, state[0]));
                    AddEntity(new SwitchingFloor(ref smallWarningBlock, 204, 210, false, 8, state[1]));

                    // A 3×6 grid of girder decals at x 180, 520 and 860, from y 438 to 758.
                    for (i = 0; i < 3; i++)
                    {
                        for (a = 0; a < 6; a++)
                        {
                            AddDecal(new Decal(ref mediumRustyGirder, 180 + 340 * i, 438 + 64 * a, 1, 90, 0));
                        }
                    }
                    for (i = 1; i < 4; i++)
                    {
                        AddDecal(new Decal(ref mediumRustyGirder, 180, 438 - 64 * i, 1, 90, 0));
                    }
                    AddDecal(new Decal(ref warningGirderCap, 200, 0, 1, 180, 2));
                    AddDecal(new Decal(ref smallUnlitLamp, 180, 500, 0));

                    // Thirty-five tube pieces from x -10 to 1078, 32 apart, form one horizontal
                    // line at y 160 along which the MovingDecal crates below are placed.
                    for (i = 0; i < 35; i++)
                    {
                        AddDecal(new Decal(ref largeGlassTube, -10 + 32 * i, 160, 0.5f, 90, 0));
                    }
                    // The four crate decals share the same velocity and rotation and differ only
                    // in start x.
                    AddDecal(new MovingDecal(ref smallWoodCrate, -30, 160, new Vector2(24, 0), MathHelper.ToRadians(90), 0));
                    AddDecal(new MovingDecal(ref smallWoodCrate, 290, 160, new Vector2(24, 0), MathHelper.ToRadians(90), 0));
                    AddDecal(new MovingDecal(ref smallWoodCrate, 900, 160, new Vector2(24, 0), MathHelper.ToRadians(90), 0));
                    AddDecal(new MovingDecal(ref smallWoodCrate, 680, 160, new Vector2(24, 0), MathHelper.ToRadians(90), 0));
                    AddDecal(new Decal(ref wires3, 700, 115, 1));

                    AddDecal(new Decal(ref smallLitLamp, 520, 500, 0));
                    AddDecal(new Decal(ref smallLitLamp, 860, 500, 0));
                    // The lamp at light 5's position is a LightDecal.
                    AddDecal(new LightDecal(ref smallLitLamp, 180, 262, 1f, 0f, 5, 0));
                    AddDecal(new Decal(ref largeLampWire, 500, 17, 1));
                    AddDecal(new Decal(ref largeHangingLampOn, 500, 50, 1));
                    AddDecal(new Decal(ref largeLampWire, 832, 13, 1));
                    AddDecal(new Decal(ref largeHangingLampOn, 832, 50, 1));

                    AddDecal(new Decal(ref rustyGirderCap, 627, 554, 1, 180, 2));
                    AddDecal(new Decal(ref WarningGirderJoint1, 1016, 1, 2));
                    AddDecal(new Decal(ref RustyGirderJoint1, 1016, 556, 2));
                    break;

                case 8: // Level 8
                    // Light indexes 0, 1, 3, 4 and 5 are used; index 3 has the non-integer radius
                    // 17.5.
                    lights[0] = new Vector2(160, 110);
                    lightRadius[0] = 20;
                    lights[1] = new Vector2(592, 44);
                    lightRadius[1] = 20;
                    lights[3] = new Vector2(208, 459);
                    lightRadius[3] = 17.5f;
                    lights[4] = new Vector2(704, 532);
                    lightRadius[4] = 20;
                    lights[5] = new Vector2(144, 656);
                    lightRadius[5] = 12;

                    commandLine.Add(60, "Contacting Server for Room Info");
                    commandLine.Add(260, "Server Time Out Error C3145");
                    commandLine.Add(500, "Maintainence ticket system full");
                    commandLine.Add(860, "Setting Employee Attendance to Extended Holiday");

                    // The Actor starts at (50, 750).
                    AddEntity(new Actor(ref animRobot, ref animRobotWait, ref animRobotTurn, ref anim_start_fall, ref anim_loop_fall, ref animRobotLook, ref anim_blink, ref anim_panic_roll, ref anim_panic_turn, ref anim_think, 50, 750));
                    AddEntity(new Elevator(ref animatedElevator, 32, 799, 640, true, 1));
                    // The second Elevator, built with target -140, for the top exit.
                    AddEntity(new Elevator(ref animatedElevator, 32, 265, -140, true, 1));
                    AddDecal(new AnimatedDecal(ref end_light, 140, 240, 1f, 0f, 30, 2));
                    if (TheFactory.isWidescreen)
                    {
                        AddDecal(new Decal(ref wide_level_backdrop, 512, 384, 0));
                    }
                    else
                    {
                        AddDecal(new Decal(ref level_backdrop, 512, 384, 0));
                    }

                    AddDecal(new RoboSweat(ref sweatParticle));

                    // Modes 0 and 1 add two extra crates at y 480. The crate at (336, 448) exists
                    // in every mode.
                    if (mode != 2)
                    {
                        AddEntity(new Crate(ref smallWoodCrate, 312, 480));
                        AddEntity(new Crate(ref smallWoodCrate, 346, 480));
                    }
                    AddEntity(new Crate(ref smallWoodCrate, 336, 448));
                    if (mode != 2)
                    {
                        AddEntity(new TrapDoorButton(ref trapDoorUp, ref smallButtonUp, ref smallButtonDown, 320, 650, 192, 342, true));
                        AddEntity(new TrapDoorButton(ref trapDoorUp, ref smallButtonUp, ref smallButtonDown, 768, 522, 576, 86, true));
                    }
                    // Mode 2 replaces the two self-contained TrapDoorButtons with separate Buttons
                    // wired through state[2] and state[3], each opening two doors.
                    if (mode == 2)
                    {
                        // The Button positions (192, 342) and (576, 86) are the second points that
                        // the self-contained doors use in the other modes.
                        state[2] = AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 192, 342)));
                        AddEntity(new TrapDoorButton(ref trapDoorUp, 320, 650, true, state[2]));
                        AddEntity(new TrapDoorButton(ref trapDoorUp, 240, 362, false, state[2]));

                        state[3] = AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 576, 86)));
                        AddEntity(new TrapDoorButton(ref trapDoorUp, 768, 522, true, state[3]));
                        AddEntity(new TrapDoorButton(ref trapDoorUp, 904, 650, true, state[3]));
                    }

                    // Steel girders from x 128 to 256 at y 640, then from 448 to 576.
                    for (i = 2; i < 5; i++)
                    {
                        AddEntity(new Platform(ref mediumSteelGirder, i * 64, 640));
                    }

                    AddDecal(new Decal(ref smallMetalCrate, 144, 656, 2));

                    for (i = 7; i < 10; i++)
                    {
                        AddEntity(new Platform(ref mediumSteelGirder, i * 64, 640));
                    }
                    for (i = 0; i < 4; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 288, 640 + i * 64));
                    }
                   
                    for (i = 0; i < 4; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 448, 640 + i * 64));
                    }
                    
                    // A single iteration: one yellow block at y 512, followed by orange blocks at
                    // 640 and 768.
                    for (i = 0; i < 1; i++)
                    {
                        AddEntity(new Platform(ref metalBlockYellow, 640, 512 + i * 128));
                    }
                   
                    for (i = 1; i < 3; i++)
                    {
                        AddEntity(new Platform(ref metalBlockOrange, 640, 512 + i * 128));
                    }
                    
                    for (i = 0; i < 3; i++)
                    {
                        AddEntity(new Platform(ref metalBlockRed, 896, 512 + i * 128));
                    }

                    AddDecal(new Decal(ref largeGlassTube, 384, 704, 2));
                    AddDecal(new Decal(ref largeGlassTube, 384, 768, 2));
                    for (i = 0; i < 4; i++)
                    {
                        AddDecal(new Decal(ref largeGlassTube, 832, 576 + i * 64, 2));
                    }

                    // Left wall at x 0 from y -64 to 768. Right wall at 992 from -64 to 448.
                    for (i = -1; i < 13; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 0, i * 64));
                    }
                    
                    for (i = -1; i < 8; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 992, i * 64));
                    }
                    
                    AddDecal(new Decal(ref largeGlassTube, 384, 12, 2));
                    AddDecal(new Decal(ref largeGlassTube, 384, 76, 2));
                    AddDecal(new Decal(ref largeGlassTube, 832, 12, 2));
                    AddDecal(new Decal(ref largeGlassTube, 832, 76, 2));
                    
                    // Four posts at x 288, 448, 736 and 896, each four tiles from y -128 to 64.
                    for (i = 0; i < 4; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 288, (i * 64) - 128));
                    }
                    
                    for (i = 0; i < 4; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 448, (i * 64) - 128));
                    }
                    
                    for (i = 0; i < 4; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 736, (i * 64) - 128));
                    }
                    
                    for (i = 0; i < 4; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 896, (i * 64) - 128));
                    }

                    AddEntity(new Platform(ref mediumSteelGirder, 128, 256));
                    AddEntity(new Platform(ref mediumSteelGirder, 192, 256));
                    AddEntity(new Platform(ref mediumSteelGirder, 128, 352));
                    AddEntity(new Platform(ref mediumSteelGirder, 224, 352));
                    // Mode 2 extends the y 352 ledge to x 288. The girder cap decals below move to
                    // match.
                    if (mode == 2)
                    {
                        AddEntity(new Platform(ref mediumSteelGirder, 288, 352));
                    }
                    AddEntity(new Platform(ref vertSteelGirder, 128, 256));
                    AddEntity(new Platform(ref vertSteelGirder, 128, 320));
                    AddEntity(new Platform(ref mediumSteelGirder, 512, 96));
                    AddEntity(new Platform(ref mediumSteelGirder, 608, 96));

                    AddDecal(new Decal(ref metalGirderCap, 530, 112, 1, 180, 2));
                    AddDecal(new Decal(ref metalGirderCap, 654, 112, 2));
                    AddDecal(new Decal(ref metalGirderCap, 238, 272, 2));
                    if (mode != 2)
                    {
                        AddDecal(new Decal(ref metalGirderCap, 270, 368, 2));
                    }
                    if (mode == 2)
                    {
                        AddDecal(new Decal(ref metalGirderCap, 334, 368, 2));
                    }
                    AddDecal(new Decal(ref warningGirderCap, 305, 118, 1, 90, 2));
                    AddDecal(new Decal(ref warningGirderCap, 464, 118, 1, 90, 2));
                    AddDecal(new Decal(ref warningGirderCap, 753, 118, 1, 90, 2));
                    AddDecal(new Decal(ref warningGirderCap, 912, 118, 1, 90, 2));
                    AddDecal(new Decal(ref pipeArray1, 608, 296, 0));
                    AddDecal(new Decal(ref pipeArray2, 848, 568, 0));
                    AddDecal(new Decal(ref pipeArray3, 236, 432, 0));
                    AddDecal(new Decal(ref pipeArray4, 88, 512, 0));
                    AddDecal(new RotatingDecal(ref largeGear, -128, 384, 0f, 1.5f, -0.01f, 0));

                    // The ceiling PButton handle in state[0] turns the OnOffPlatform on and off.
                    // The Switch handle in state[1] opens the trap door at (556, 146).
                    state[0] = AddEntity((new PButton(ref pushButtonUpCeiling, ref pushButtonDownCeiling, ref pushButtonLitCeiling, 576, 128, 0, 480)));
                    state[1] = AddEntity((new Switch(ref switch_animation, 656, 464)));
                    // The mode selects the platform texture and, for both platforms, the fifth
                    // numeric argument (225 or 257, 385 or 417).
                    if (mode != 2)
                    {
                        AddEntity(new MovingPlatform(ref fullMovingPlatform, 320, 511, -2, 287, 225, 0, 0));
                        AddEntity(new OnOffPlatform(ref fullMovingPlatform, 512, 255, 2, 255, 385, 0, 0, state[0]));
                    }
                    if (mode == 2)
                    {
                        AddEntity(new MovingPlatform(ref animMovingPlatform, 320, 511, -2, 287, 257, 0, 0));
                        AddEntity(new OnOffPlatform(ref animMovingPlatform, 512, 255, 2, 255, 417, 0, 0, state[0]));
                    }
                    // Added for every mode, after the mode-specific platforms.
                    AddEntity(new TrapDoorButton(ref trapDoorUp, 556, 146, true, state[1]));
                    AddEntity(new Platform(ref smallMetalCrate, 532, 128));
                    AddEntity(new Platform(ref smallMetalCrate, 620, 128));

                    AddDecal(new Decal(ref WarningGirderJoint1, 304, 657, 2));
                    AddDecal(new Decal(ref WarningGirderJoint1, 464, 657, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 144, 272, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 144, 368, 2));

                    AddDecal(new Decal(ref smallLitLamp, 704, 576, 2));
                    AddDecal(new Decal(ref smallUnlitLamp, 960, 576, 2));

                    // Three wire pieces at x 160, at y -22, 22 and 66, above the lamp at y 90.
                    for (i = -1; i < 2; i++)
                    {
                        AddDecal(new Decal(ref smallLampWire, 160, i * 44 + 22, 1));
                    }
                    AddDecal(new Decal(ref mediumHangingLampOn, 160, 90, 1));

                    for (i = -1; i < 1; i++)
                    {
                        AddDecal(new Decal(ref smallLampWire, 592, i * 44, 1));
                    }
                    AddDecal(new Decal(ref mediumHangingLampOn, 592, 24, 1));

                    for (i = 0; i < 1; i++)
                    {
                        AddDecal(new Decal(ref smallLampWire, 208, i * 44 + 398, 1));
                    }
                    AddDecal(new Decal(ref smallHangingCagedLampOn, 208, 415, 1));

                    AddDecal(new Decal(ref smallLitLamp, 144, 656, 2));
                    break;

                case 9: // Level 9
                    // Dark like level 5: AmbientLight 0 and fade 1, with no backdrop.
                    AmbientLight = 0;
                    fade = 1f;
                    objectiveSide = 0;
                    TextPos = new Vector2(100, 200);

                    commandLine.Add(60, "Steam Cores Exhaust Found: Exit Nearby");
                    commandLine.Add(460, "KC-001 is near its desired way point");
                    commandLine.Add(700, "Searching 41,284 Maintainence Tickets");
                    commandLine.Add(900, "Maintainence Ticket Found: Haz-Mat Holding Tanks");
                    commandLine.Add(1160, "Unable to find matching repair ticket");

                    // The Actor starts at (20, 750).
                    AddEntity(new Actor(ref animRobot, ref animRobotWait, ref animRobotTurn, ref anim_start_fall, ref anim_loop_fall, ref animRobotLook, ref anim_blink, ref anim_panic_roll, ref anim_panic_turn, ref anim_think, 20, 750));
                    AddEntity(new Elevator(ref animatedElevator, 18, 799, 615, true, 1));
                    // The second Elevator, built with target -170, for the top exit.
                    AddEntity(new Elevator(ref animatedElevator, 18, 165, -170, true, 1));
                    AddDecal(new AnimatedDecal(ref end_light, 134, 135, 1f, 0f, 30, 2));
                    // In mode 2 a lantern crate carries radius 325. The other branch instead
                    // lights key 0 and a lamp crate.
                    if (mode == 2)
                    {
                        entityList[(ushort)(AddEntity(new Crate(ref lanternTexture, 290f, 655f)) - 1)].SetLightRadius(325);
                    }
                    else
                    {
                        // Key 0 is the first non-fixed entity added in this case.
                        entityList[0].SetLightRadius(300);
                        // state[0] is AddEntity's return value for a non-fixed Crate, so state[0]
                        // - 1 is its key.
                        state[0] = AddEntity(new Crate(ref smallLitLamp, 360, 626));
                        entityList[(ushort)(state[0]-1)].SetLightRadius(400);
                        // Setting isFixed after keying leaves the lamp in the non-fixed key range,
                        // so Draw still draws it with the non-fixed entities, while Update treats
                        // it as fixed: no gravity, no pickup, and movement only if it has a
                        // velocity. nonStaticEntities is unchanged, so the fixed-key arithmetic
                        // still holds.
                        entityList[(ushort)(state[0] - 1)].isFixed = true;
                        AddDecal(new Decal(ref smallLitLamp, 368, 638, 2));
                    }

                    AddDecal(new RoboSweat(ref sweatParticle));

                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, -15, 64 * i));
                    }
                    for (i = -1; i < 16; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 1000, 64 * i));
                    }
                    for (i = 2; i < 10; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 64 * i, 620));
                    }
                    // A crate at (400, 600), added for every mode.
                    AddEntity(new Crate(ref smallWoodCrate, 400, 600));
                    // Mode 2 packs crates at y 655 from x 328 to 584, and from 168 to 232 after
                    // the door.
                    if (mode == 2)
                    {
                        for (i = 4; i < 13; i++)
                        {
                            AddEntity(new Crate(ref smallWoodCrate, 200 + 32 * i, 655));
                        }
                        // The Switch is added inside the argument list, before the TrapDoorButton,
                        // and its return value goes straight to the door.
                        AddEntity(new TrapDoorButton(ref trapDoorUp, 270, 690, true, AddEntity((new Switch(ref switch_animation, 100, 428)))));
                        for (i = -1; i < 2; i++)
                        {
                            AddEntity(new Crate(ref smallWoodCrate, 200 + 32 * i, 655));
                        }
                    }
                    else
                    {
                        for (i = 0; i < 8; i++)
                        {
                            AddEntity(new Crate(ref smallWoodCrate, 100 + 32 * i, 50));
                        }
                        // The Button handle in state[0] drives a VertTrapDoorButton that uses an
                        // orange block texture instead of the trap door texture.
                        state[0] = AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 230, 612)));

                        AddEntity(new VertTrapDoorButton(ref metalBlockOrange, 510, 618, true, state[0]));

                        for (i = 0; i < 6; i++)
                        {
                            AddEntity(new Platform(ref mediumSteelGirder, 64 * i, 490));
                        }
                        // state[1] holds the Switch handle.
                        state[1] = AddEntity(new Switch(ref switch_animation, 150, 444));
                        // Same pattern: the Button at (600, 610) is added first, and its return
                        // value becomes the second handle, with state[1] as the first.
                        AddEntity(new TwoTrapDoorButton(ref trapDoorUp, 885, 508, false, state[1], AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 600, 610)))));

                        state[2] = AddEntity(new Switch(ref switch_animation, 150, 256));
                        // The Switch handle in state[2] drives a SwitchingFloor at (370, 304), at
                        // the end of the girder row from x 16 to 304 added next.
                        AddEntity(new SwitchingFloor(ref smallWarningBlock, 370, 304, true, 19, state[2]));
                        for (i = 0; i < 7; i++)
                        {
                            AddEntity(new Platform(ref mediumSteelGirder, 16 + 48 * i, 304));
                        }
                    }
                    for (i = 2; i < 4; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 64 * i, 690));
                    }
                    for (i = 6; i < 10; i++)
                    {
                        AddEntity(new Platform(ref horizWarningGirder, 64 * i, 690));
                    }
                    for (i = 0; i < 2; i++)
                    {
                        AddDecal(new Decal(ref largeGlassTube, 320, 736 + 64 * i, 2));
                    }
                    for (i = 0; i < 2; i++)
                    {
                        AddDecal(new Decal(ref largeGlassTube, 320, -32 + 64 * i, 2));
                    }
                    for (i = 0; i < 3; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 128, 620 + 64 * i));
                    }
                    for (i = 0; i < 3; i++)
                    {
                        // Posts at x 224 and 384 from y 690 to 818. Mode 2 adds matching posts
                        // from -128 to 0.
                        AddEntity(new Platform(ref vertWarningGirder, 224, (i * 64) + 690));
                        AddEntity(new Platform(ref vertWarningGirder, 384, (i * 64) + 690));
                        if (mode == 2)
                        {
                            AddEntity(new Platform(ref vertWarningGirder, 224, (i * 64) - 128));
                            AddEntity(new Platform(ref vertWarningGirder, 384, (i * 64) - 128));
                        }
                    }
                    // Mode 2 adds ledges at y 485, 475 and 300 and three Buttons wired to a
                    // TwoSwitchingFloor and an OnOffPlatform.
                    if (mode == 2)
                    {
                        for (i = 14; i < 16; i++)
                        {
                            AddEntity(new Platform(ref mediumSteelGirder, 64 * i, 485));
                        }

                        for (i = 0; i < 6; i++)
                        {
                            AddEntity(new Platform(ref mediumSteelGirder, 64 * i, 475));
                        }

                        for (i = 0; i < 6; i++)
                        {
                            AddEntity(new Platform(ref mediumSteelGirder, 64 * i, 300));
                        }
                        for (i = 11; i < 14; i++)
                        {
                            AddEntity(new Platform(ref mediumSteelGirder, 5 + 64 * i, 300));
                        }
                        AddEntity(new Platform(ref smallMetalCrate, 804, 284));
                        AddEntity(new Platform(ref smallMetalCrate, 868, 284));

                        // state[0] drives the OnOffPlatform. state[1] and state[2] both go to the
                        // TwoSwitchingFloor.
                        state[0] = AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 300, 610)));
                        state[1] = AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 200, 290)));
                        state[2] = AddEntity((new Button(ref smallButtonUp, ref smallButtonDown, 950, 475)));
                        // The TwoSwitchingFloor at x 386 starts just after the steel girder row
                        // from 0 to 320 at y 300.
                        AddEntity(new TwoSwitchingFloor(ref smallWarningBlock, 386, 300, false, 10, state[1], state[2]));
                        AddEntity(new OnOffPlatform(ref animMovingPlatform, 400, 475, -2, 0, 400, 0, 0, state[0]));
                    }
                    if (mode == 2)
                    {
                        // i from -2 to 6 makes nine pipe steps, from x 896 down to 640, each 15
                        // pixels lower than the last, with two smoke emitters per step. Each
                        // emitter gets a random value from 40 to 89 from rand.Next(40, 90).
                        for (i = -2; i < 7; i++)
                        {
                            AddEntity(new Platform(ref horiz_pipe, 832 - 32 * i, 515 + 15 * i));
                            AddDecal(new Decal(ref horiz_pipe, 850 - 32 * i, 611 + 15 * i, 2));
                            AddDecal(new Decal(ref horiz_pipe, 850 - 32 * i, 675 + 15 * i, 2));
                            AddDecal(new Decal(ref horiz_pipe, 850 - 32 * i, 739 + 15 * i, 2));
                            AddDecal(new Decal(ref horiz_pipe, 850 - 32 * i, 803 + 15 * i, 2));
                            // Mode 2 passes 20 where the other branch passes 15, in the same
                            // argument position.
                            AddDecal(new GenericParticleEmitter(ref smokeParticle, 848 - 32 * i, 521f + 15 * i, MathHelper.ToRadians(90), 20, 1, 0.5f, (ushort)TheFactory.rand.Next(40, 90), 1));
                            AddDecal(new GenericParticleEmitter(ref smokeParticle, 848 - 32 * i, 505f + 15 * i, MathHelper.ToRadians(90), 10, 1, 0.5f, (ushort)TheFactory.rand.Next(40, 90), 2));
                        }
                        // Steel girders at y 150, from x 128 to 704 in mode 2 and from 128 to 320
                        // otherwise.
                        for (a = 2; a < 12; a++)
                        {
                            AddEntity(new Platform(ref mediumSteelGirder, 64 * a, 150));
                        }
                        AddDecal(new Decal(ref warningGirderCap, 724, 316, 1, 180, 2));
                        AddDecal(new Decal(ref warningGirderCap, 240, 64, 1, 90, 2));
                        AddDecal(new Decal(ref warningGirderCap, 400, 64, 1, 90, 2));
                        AddDecal(new Decal(ref warningGirderCap, 900, 316, 2));
                        AddDecal(new Decal(ref WarningGirderJoint1, 884, 316, 2));
                        AddDecal(new Decal(ref warningGirderCap, 764, 166, 2));
                        AddDecal(new Decal(ref warningGirderCap, 365, 491, 2));
                        AddDecal(new Decal(ref warningGirderCap, 368, 316, 2));
                        AddDecal(new Decal(ref warningGirderCap, 140, 166, 1, 180, 2));
                        AddDecal(new Decal(ref WarningGirderJoint1, 1, 316, 2));
                        AddDecal(new Decal(ref WarningGirderJoint1, 1, 491, 2));
                        AddDecal(new Decal(ref WarningGirderJoint1, 1016, 501, 2));
                    }
                    else
                    {
                        // The same pipe stair for modes 0 and 1, with i from 0 to 6: seven steps
                        // from x 832 to 640.
                        for (i = 0; i < 7; i++)
                        {
                            AddEntity(new Platform(ref horiz_pipe, 832 - 32 * i, 515 + 15 * i));
                            AddDecal(new Decal(ref horiz_pipe, 850 - 32 * i, 611 + 15 * i, 2));
                            AddDecal(new Decal(ref horiz_pipe, 850 - 32 * i, 675 + 15 * i, 2));
                            AddDecal(new Decal(ref horiz_pipe, 850 - 32 * i, 739 + 15 * i, 2));
                            AddDecal(new Decal(ref horiz_pipe, 850 - 32 * i, 803 + 15 * i, 2));
                            AddDecal(new GenericParticleEmitter(ref smokeParticle, 848 - 32 * i, 521f + 15 * i,  MathHelper.ToRadians(90), 15, 1, 0.5f, (ushort)TheFactory.rand.Next(40, 90), 1));
                            AddDecal(new GenericParticleEmitter(ref smokeParticle, 848 - 32 * i, 505f + 15 * i,  MathHelper.ToRadians(90), 10, 1, 0.5f, (ushort)TheFactory.rand.Next(40, 90), 2));
                        }
                        for (a = 2; a < 6; a++)
                        {
                            AddEntity(new Platform(ref mediumSteelGirder, 64 * a, 150));
                        }
                        AddDecal(new Decal(ref WarningGirderJoint1, 1, 316, 2));
                        AddDecal(new Decal(ref WarningGirderJoint1, 1, 491, 2));
                        AddDecal(new Decal(ref WarningGirderJoint1, 1016, 501, 2));
                        AddDecal(new Decal(ref warningGirderCap, 365, 507, 2));
                        AddDecal(new Decal(ref warningGirderCap, 368, 320, 2));
                        AddDecal(new Decal(ref warningGirderCap, 140, 166, 1, 180, 2));
                        AddDecal(new Decal(ref warningGirderCap, 365, 166, 2));
                    }

                    // A 9×7 brick layer at 128-pixel spacing, covering x 0 to 1024 and y 0 to 768.
                    for (i = 0; i < 9; i++)
                    {
                        for (a = 0; a < 7; a++)
                        {
                            AddDecal(new Decal(ref smallBrick, 128 * i, 128 * a, 1));
                        }
                    }

                    AddDecal(new Decal(ref RustyGirderJoint1, 144, 636, 2));
                    AddDecal(new Decal(ref RustyGirderJoint1, 144, 706, 2));
                    AddDecal(new Decal(ref RustyGirderJoint1, 239, 706, 2));
                    AddDecal(new Decal(ref rustyGirderCap, 255, 706, 2));
                    AddDecal(new Decal(ref RustyGirderJoint1, 401, 706, 2));
                    AddDecal(new Decal(ref rustyGirderCap, 385, 706, 1, 180, 2));
                    break;

                case 10: // Level 10
                    // objectiveSide stays at 0, as set at the top of Initialize.
                    TextPos = new Vector2(100, 200);

                    // Lines at counts 20, 200, 400 and 800.
                    commandLine.Add(20, "Emergency Exit 42 Found");
                    commandLine.Add(200, "Escort of KC-001 Complete");
                    commandLine.Add(400, "SECUREBOT v1.83 Shutting Down");
                    commandLine.Add(800, "... Good Bye KC");

                    // Light 4 at (1024, 576) sits near the lamp-shaft decal placed at (896, 544).
                    lights[0] = new Vector2(400, 510);
                    lightRadius[0] = 10;
                    lights[1] = new Vector2(528, 510);
                    lightRadius[1] = 10;
                    lights[2] = new Vector2(656, 510);
                    lightRadius[2] = 10;
                    lights[3] = new Vector2(544, 224);
                    lightRadius[3] = 25;
                    lights[4] = new Vector2(1024, 576);
                    lightRadius[4] = 20;

                    AddEntity(new Actor(ref animRobot, ref animRobotWait, ref animRobotTurn, ref anim_start_fall, ref anim_loop_fall, ref animRobotLook, ref anim_blink, ref anim_panic_roll, ref anim_panic_turn, ref anim_think, 40, 750));
                    // Only one Elevator here, so key 1001 is the second fixed entity added below.
                    AddEntity(new Elevator(ref animatedElevator, 32, 800, 608, true, 1));
                    AddDecal(new AnimatedDecal(ref end_light, 996, 570, 1f, 0f, 30, 2));

                    // The same DecalFollower and TimedDecal pairing as the intro scene, with one
                    // pair and 1500 in place of 1700.
                    AddEntity(new DecalFollower(ref smallBrick, -200, 400, AddDecal(new TimedDecal(ref smallBrick, -200, 400, 400, -200, new Vector2(0, -2), 1, 1000, 1500, false, 1, 2))));

                    AddEntity(new Platform(ref horizWarningGirder, 128, 608));
                    // One warning girder at x 128, then 19 steel girders from 192 to 1344 at y
                    // 608.
                    for (i = 1; i < 20; i++)
                    {
                        AddEntity(new Platform(ref mediumSteelGirder, i * 64 + 128, 608));
                    }

                    for (i = 0; i < 3; i++)
                    {
                        AddEntity(new Platform(ref vertSteelGirder, 352, i * 64 + 608));
                    }
                    for (i = 0; i < 3; i++)
                    {
                        AddEntity(new Platform(ref vertSteelGirder, 672, i * 64 + 608));
                    }

                    // Twelve steel girders from x 256 to 960 at y 384, with warning posts at x
                    // 448, 576 and 704.
                    for (i = 0; i < 12; i++)
                    {
                        AddEntity(new Platform(ref mediumSteelGirder, i * 64 + 256, 384));
                    }

                    for (i = 0; i < 2; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 448, i * 64 + 384));
                    }

                    for (i = 0; i < 2; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 576,  i * 64 + 384));
                    }

                    for (i = 0; i < 2; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 704, i * 64 + 384));
                    }

                    for (i = 1; i < 5; i++)
                    {
                        AddEntity(new Platform(ref vertWarningGirder, 0, i * 64 + 512));
                    }
                    
                    // The steel wall at x 992 covers y -32 to 352 and 608 to 736, leaving out the
                    // tiles at 416, 480 and 544.
                    for (i = 0; i < 7; i++)
                    {
                        AddEntity(new Platform(ref vertSteelGirder, 992, i * 64 - 32));
                    }
                    
                    for (i = 10; i < 13; i++)
                    {
                        AddEntity(new Platform(ref vertSteelGirder, 992, i * 64 - 32));
                    }
                    
                    for (i = 0; i < 5; i++)
                    {
                        AddDecal(new Decal(ref pipe, 896, i * 64, 1f, 90f, 2));
                    }
                    AddDecal(new Decal(ref pipe_bend_ul, 889, 313, 2));

                    for (i = 0; i < 11; i++)
                    {
                        AddDecal(new Decal(ref pipe, i * 64 + 192, 320, 2));
                    }
                    AddDecal(new Decal(ref pipe_bend_rd, 135, 327, 2));
                    for (i = 0; i < 2; i++)
                    {
                        AddDecal(new Decal(ref pipe, 128, i * 64 + 384, 1f, 90, 2));
                    }
                    AddDecal(new Decal(ref pipe_bend_ul, 121, 505, 2));
                    for (i = 0; i < 2; i++)
                    {
                        AddDecal(new Decal(ref pipe, i * 64, 512, 2));
                    }
                    AddDecal(new Decal(ref pipe_sidevalve, 110, 384, 2));
                    AddDecal(new Decal(ref pipe_wide, 384, 320, 2));
                    AddDecal(new Decal(ref pipe_wide, 640, 320, 2));
                    for (i = 0; i < 4; i++)
                    {
                        AddDecal(new Decal(ref pipe, 800, i * 64 - 32, 1f, 90, 2));
                    }
                    AddDecal(new Decal(ref pipe_bend_ul, 793, 217, 2));
                    // Thirteen pipe pieces at y 224, from x -32 to 736.
                    for (i = -1; i < 12; i++)
                    {
                        AddDecal(new Decal(ref pipe, i * 64 + 32, 224, 2));
                    }
                    AddDecal(new Decal(ref pipe_frontvalve, 672, 224, 2));
                    AddDecal(new Decal(ref warningGirderCap, 16, 576, 1f, -90f, 2));
                    AddDecal(new Decal(ref warningGirderCap, 146, 624, 1f, 180f, 2));
                    AddDecal(new Decal(ref metalGirderCap, 256, 400, 1f, 180f, 2));
                    AddDecal(new Decal(ref warningGirderCap, 464, 512, 1f, 90f, 2));
                    AddDecal(new Decal(ref warningGirderCap, 592, 512, 1f, 90f, 2));
                    AddDecal(new Decal(ref warningGirderCap, 720, 512, 1f, 90f, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 368, 624, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 688, 624, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 1008, 624, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 464, 400, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 592, 400, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 720, 400, 2));
                    AddDecal(new Decal(ref MetalGirderJoint1, 1008, 400, 2));
                    for (i = 0; i < 9; i++)
                    {
                        for (a = 0; a < 7; a++)
                        {
                            AddDecal(new Decal(ref smallBrick, 128 * i, 128 * a, 1));
                        }
                    }
                    AddDecal(new RotatingDecal(ref largeGear, 0, -128, 0f, 2f, -0.005f, 1));

                    // The three trap-door decal pairs switch over at 360, 420 and 480, 60 counts
                    // apart, from the still entry to the one with velocity (0, -8).
                    AddDecal(new TimedDecal(ref trapDoorUp, 470, 512, 470, 512, new Vector2(0, 0), 1, 0, 360, false, 0, 1, 90, 1));
                    AddDecal(new TimedDecal(ref trapDoorUp, 470, 512, 470, 416, new Vector2(0, -8), 1, 360, 2400, false, 0, 1f, 90f, 1));

                    AddDecal(new TimedDecal(ref trapDoorUp, 598, 512, 598, 512, new Vector2(0, 0), 1, 0, 420, false, 0, 1, 90, 1));
                    AddDecal(new TimedDecal(ref trapDoorUp, 598, 512, 598, 416, new Vector2(0, -8), 1, 420, 2400, false, 0, 1f, 90f, 1));

                    AddDecal(new TimedDecal(ref trapDoorUp, 726, 512, 726, 512, new Vector2(0, 0), 1, 0, 480, false, 0, 1, 90, 1));
                    AddDecal(new TimedDecal(ref trapDoorUp, 726, 512, 726, 416, new Vector2(0, -8), 1, 480, 2400, false, 0, 1f, 90f, 1));
                    AddDecal(new Decal(ref smallLampWire, 400, 437, 1));
                    AddDecal(new Decal(ref smallLampWire, 528, 437, 1));
                    AddDecal(new Decal(ref smallLampWire, 656, 437, 1));
                    AddDecal(new Decal(ref smallLampWire, 784, 437, 1));
                    AddDecal(new Decal(ref mediumHangingLampOn, 400, 470, 1));
                    AddDecal(new LightDecal(ref mediumHangingLampOn, 528, 470, 1f, 0f, 1, 1));
                    AddDecal(new Decal(ref mediumHangingLampOn, 656, 470, 1));
                    AddDecal(new Decal(ref mediumHangingLampOff, 784, 470, 1));
                    AddDecal(new Decal(ref smallLitLampHoriz, 544, 224, 2));
                    AddDecal(new Decal(ref lightshaft, 896, 544, 2));

                    AddDecal(new GenericParticleEmitter(ref dustParticle, -28, 368, 2.3f, 240, 3, 0.25f, 40, Vector2.Zero, 0.1f, 2, false, 1));
                    AddDecal(new GenericParticleEmitter(ref dropletParticle, 640, 240, 4.71f, 1, 0, 0.1f, 180, new Vector2(0, 6), 0.01f, 0.25f, true, 1));

                    break;

                default:
                    // Past level 10: pushCredits is raised. Two entities and two decals at one
                    // spot make decalList[1] exist for DrawBackground and give Draw something to
                    // walk.
                    GameState.pushCredits = true;
                    // The two identical Platforms take two keys in a single key range.
                    AddEntity(new Platform(ref brokenVent, 300, 300));
                    AddEntity(new Platform(ref brokenVent, 300, 300));
                    AddDecal(new Decal(ref brokenVent, 300, 300, 0));
                    AddDecal(new Decal(ref brokenVent, 300, 300, 0));
                    break;
            }

            // Lights are shifted by the same (128, 16) as entities and decals. The widescreen
            // shader size is 1280×800.
            if (TheFactory.isWidescreen)
            {
                for (i = 0; i < 7; i++)
                {
                    // Each use adds to the stored value, and light positions are not reset by
                    // Initialize. An index a level leaves unset is therefore shifted again on
                    // every widescreen load, while its radius stays 0.
                    lights[i].X += 128;
                    lights[i].Y += 16;
                }
                // Move the lights further along here as well
                TheFactory.darkLightEffect.Parameters["width"].SetValue(1280);
                TheFactory.darkLightEffect.Parameters["height"].SetValue(800);
            }
            else
            {
                // Non-widescreen shader size of 1024×768.
                TheFactory.darkLightEffect.Parameters["width"].SetValue(1024);
                TheFactory.darkLightEffect.Parameters["height"].SetValue(768);
            }
            // Update sends lightRadius again at the end of every frame, and sends fade while the
            // exit entity's State is true.
            TheFactory.darkLightEffect.Parameters["lights"].SetValue(lights);
            TheFactory.darkLightEffect.Parameters["lightRadius"].SetValue(lightRadius);
            TheFactory.darkLightEffect.Parameters["fade"].SetValue(fade);
            // Recording these values lets Update detect that currentLevel or mode has changed and
            // reload.
            loadedLevel = currentLevel;
            current_mode = mode;
            // Mode 1 adds the timer gauge as the last decal, so decalList.Count - 1 is its
            // position.
            if (mode == 1)
            {
                AddDecal(new Decal(ref timerGauge, 900, 50, 2));
                // decalDestination already includes the widescreen shift that AddDecal applied.
                timerPosition = decalList[decalList.Count - 1].decalDestination; // Reposition any text here
                // The text goes 60 left and 12 up from the gauge's decalDestination; a destination
                // of (900, 50) would give (840, 38).
                timerPosition -= new Vector2(82f - 22f, 00f + 12f);
            }

            // Grid membership is rebuilt from scratch. Each entity is tested against all 16 cells
            // and listed in every cell it overlaps, and the same cells go into its newGrids, which
            // Update treats as the entity's current cells.
            for (i = 0; i < 16; i++)
            {
                indexHolder[i].Clear();
            }
            foreach (Entity entity in entityList.Values)
            {
                for (i = 0; i < 16; i++)
                {
                    // An entity that straddles a border is listed in every cell it touches, so a
                    // box sitting on a corner appears in four cells.
                    if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i]))
                    {
                        // The entity's own index is stored, which equals its entityList key.
                        indexHolder[i].Add(entity.index);
                        entity.newGrids.Add(i);
                    }
                }
            }
        }

        /// <summary>
        /// Only sets currentLevel to 1. The rebuild happens in the next Update, which finds
        /// currentLevel different from loadedLevel. If level 1 is already loaded and the mode is
        /// unchanged, nothing reloads.
        /// </summary>
        public void ResetLevel()
        {
            currentLevel = 1;
        }

        /// <summary>
        /// Rebuilds at once instead of waiting for Update to notice the change.
        /// </summary>
        public void SetLevel(byte level)
        {
            currentLevel = level;
            // Initialize calls UnloadAll again itself.
            UnloadAll();
            Initialize();
        }

        /// <summary>
        /// Loads every texture by asset name and then sets loaded. Initialize passes these fields
        /// by ref into level objects, so this has to run before Initialize; until then the fields
        /// are null.
        /// </summary>
        public override void LoadContent(ContentManager content)
        {
            // Static, so loading it through any instance sets it for all.
            dustParticle = content.Load<Texture2D>("DustParticle");

            level_backdrop = content.Load<Texture2D>("backdrop_distance");
            // Loaded even when the screen is not widescreen, so Initialize can pick either
            // backdrop.
            wide_level_backdrop = content.Load<Texture2D>("wide_backdrop_distance");
            crane_claw = content.Load<Texture2D>("crane_claw_96");
            crane_lift = content.Load<Texture2D>("crane_pulley");
            crane_claw_open = content.Load<Texture2D>("crane_claw_open");
            crane_cable = content.Load<Texture2D>("crane_wire");

            pipe = content.Load<Texture2D>("pipe");
            pipe_wide = content.Load<Texture2D>("pipe_wide");
            pipe_bend_dl = content.Load<Texture2D>("pipe_bend_dl");
            pipe_bend_ur = content.Load<Texture2D>("pipe_bend_ur");
            pipe_bend_ul = content.Load<Texture2D>("pipe_bend_ul");
            pipe_bend_rd = content.Load<Texture2D>("pipe_bend_rd");
            pipe_bend_rin = content.Load<Texture2D>("pipe_bend_rin");
            pipe_bend_din = content.Load<Texture2D>("pipe_bend_din");
            pipe_valve = content.Load<Texture2D>("pipe_anglevalve");
            pipe_sidevalve = content.Load<Texture2D>("pipe_vert_sidevalve_blue");
            pipe_frontvalve = content.Load<Texture2D>("pipe_horiz_frontvalve_green");
            pipe_wide_vert = content.Load<Texture2D>("pipe_vert_wide");


            anim_start_fall = content.Load<Texture2D>("anim_fall_start");
            anim_loop_fall = content.Load<Texture2D>("anim_fall_loop");
            anim_panic_roll = content.Load<Texture2D>("anim_roll_panic");
            anim_think = content.Load<Texture2D>("anim_look_think");

            a_button = content.Load<Texture2D>("A_Button");
            glow = content.Load<Texture2D>("glow");
            smallLitLamp = content.Load<Texture2D>("light_caged_24_on");
            largeLitLamp = content.Load<Texture2D>("light_caged_32_on");
            smallLitLampHoriz = content.Load<Texture2D>("light_caged_horiz_24_on");
            smallUnlitLamp = content.Load<Texture2D>("light_caged_24_off");
            largeUnlitLamp = content.Load<Texture2D>("light_caged_32_off");
            smallUnlitLampHoriz = content.Load<Texture2D>("light_caged_horiz_24_off");
            end_light = content.Load<Texture2D>("end_light");
            animMovingPlatform = content.Load<Texture2D>("animMovingPlatform");
            fullMovingPlatform = content.Load<Texture2D>("FullMovingPlatform");
            leftWide = content.Load<Texture2D>("LeftWidescreen");
            rightWide = content.Load<Texture2D>("RightWidescreen");

            vertRustyGirder = content.Load<Texture2D>("vertplatform_girder_rusty_64.1");
            vertSteelGirder = content.Load<Texture2D>("vertPlatform_girder_steel_64.1");
            smallBrick = content.Load<Texture2D>("BrickTile");
            smallWoodCrate = content.Load<Texture2D>("crate_wood_simple_32.1");
            horizWarningGirder = content.Load<Texture2D>("platform_girder_warning_64.1");
            vertWarningGirder = content.Load<Texture2D>("platform_girder_warning_64.2");
            smallMetalCrate = content.Load<Texture2D>("metal_block_32.1");
            mediumMetalCrate = content.Load<Texture2D>("metal_block_64.1");
            smallButtonUp = content.Load<Texture2D>("button_up_32.1");
            smallButtonDown = content.Load<Texture2D>("button_down_32.1");
            pushButtonUpLeft = content.Load<Texture2D>("pushbutton_left_up_32");
            pushButtonDownLeft = content.Load<Texture2D>("pushbutton_left_down_32");
            pushButtonLitLeft = content.Load<Texture2D>("pushbutton_left_on_32");
            pushButtonUpCeiling = content.Load<Texture2D>("pushbutton_ceiling_up_32");
            pushButtonDownCeiling = content.Load<Texture2D>("pushbutton_ceiling_down_32");
            pushButtonLitCeiling = content.Load<Texture2D>("pushbutton_ceiling_on_32");
            trapDoorUp = content.Load<Texture2D>("TrapDoorUp");
            lanternTexture = content.Load<Texture2D>("lantern_32.1");
            mediumConcreteBlock = content.Load<Texture2D>("concreteblock64");
            smallConcreteBlock = content.Load<Texture2D>("concreteblock32");
            smallRustyGirder = content.Load<Texture2D>("platform_girder_rusty_32.1");
            mediumRustyGirder = content.Load<Texture2D>("platform_girder_rusty_64.1");
            smallSteelGirder = content.Load<Texture2D>("platform_girder_steel_32.1");
            mediumSteelGirder = content.Load<Texture2D>("platform_girder_steel_64.1");
            largeGlassTube = content.Load<Texture2D>("glass_tube_128.1");
            largeGear = content.Load<Texture2D>("gear_large.1");
            smallBrassBarrel = content.Load<Texture2D>("barrel_brass_48.1");
            smallGreenBarrel = content.Load<Texture2D>("barrel_green_48.1");
            smallSteelBarrel = content.Load<Texture2D>("barrel_metal_48.1");
            smallRustyBarrel = content.Load<Texture2D>("barrel_rusty_48.1");
            animatedElevator = content.Load<Texture2D>("AnimatedElevator");
            staticElevator = content.Load<Texture2D>("ElevatorStatic");
            mediumBrassBarrel = content.Load<Texture2D>("barrel_brass_64.1");
            smallWarningBlock = content.Load<Texture2D>("metal_block_warning_32.1");
            WarningGirderJoint1 = content.Load<Texture2D>("girder_joint_plate_warning1_32");
            RustyGirderJoint1 = content.Load<Texture2D>("girder_joint_plate_rusty_32");
            MetalGirderJoint1 = content.Load<Texture2D>("girder_joint_plate_steel_32");
            animRobot = content.Load<Texture2D>("shortAnimatedRobot");
            animRobotWait = content.Load<Texture2D>("shortAnimatedRobotWait");
            animRobotTurn = content.Load<Texture2D>("shortAnimatedRobotTurn");
            animRobotLook = content.Load<Texture2D>("anim_look_ru");
            metalGirderCap = content.Load<Texture2D>("girder_endcap_steel_32");
            warningGirderCap = content.Load<Texture2D>("girder_endcap_warning1_32");
            rustyGirderCap = content.Load<Texture2D>("girder_endcap_rusty_32");
            brokenVent = content.Load<Texture2D>("vent_alum_broken_48");
            vent = content.Load<Texture2D>("vent_alum_48");
            ventBackground = content.Load<Texture2D>("ventbackground");
            wires = content.Load<Texture2D>("cables1_256");
            wires2 = content.Load<Texture2D>("cables2_256");
            wires3 = content.Load<Texture2D>("cables3_256");
            recycle_sign = content.Load<Texture2D>("recycling_sign_256");
            chain = content.Load<Texture2D>("chain_32");
            anim_blink = content.Load<Texture2D>("anim_look_blink");
            anim_panic_turn = content.Load<Texture2D>("anim_turn_panic");

            smallHangingLampOff = content.Load<Texture2D>("lamp_hanging_off_32");
            smallHangingLampOn = content.Load<Texture2D>("lamp_hanging_on_32");
            mediumHangingLampOff = content.Load<Texture2D>("lamp_hanging_off_48");
            mediumHangingLampOn = content.Load<Texture2D>("lamp_hanging_on_48");
            largeHangingLampOff = content.Load<Texture2D>("lamp_hanging_off_64");
            largeHangingLampOn = content.Load<Texture2D>("lamp_hanging_on_64");
            smallLampWire = content.Load<Texture2D>("lamp_hanging_wire_32");
            largeLampWire = content.Load<Texture2D>("lamp_hanging_wire_64");
            smallLampHalfWire = content.Load<Texture2D>("lamp_hanging_wire_half_32");
            largeLampHalfWire = content.Load<Texture2D>("lamp_hanging_wire_half_64");
            switch_animation = content.Load<Texture2D>("switch_anim");
            metalBlockOrange = content.Load<Texture2D>("metal_block_2_orange");
            metalBlockYellow = content.Load<Texture2D>("metal_block_2_yellow");
            metalBlockRed = content.Load<Texture2D>("metal_block_2_red");
            smallHangingCagedLampOff = content.Load<Texture2D>("light_caged_hanging_off_36");
            smallHangingCagedLampOn = content.Load<Texture2D>("light_caged_hanging_on_36");
            largeHangingCagedLampOff = content.Load<Texture2D>("light_caged_hanging_off_48");
            largeHangingCagedLampOn = content.Load<Texture2D>("light_caged_hanging_on_48");

            fireParticle = content.Load<Texture2D>("fireparticle");
            dropletParticle = content.Load<Texture2D>("Droplet");
            smokeParticle = content.Load<Texture2D>("smokeparticle");
            sweatParticle = content.Load < Texture2D>("sweat");

            pipeArray1 = content.Load<Texture2D>("pipes_small1");
            pipeArray2 = content.Load<Texture2D>("pipes_small2");
            pipeArray3 = content.Load<Texture2D>("pipes_small3");
            pipeArray4 = content.Load<Texture2D>("pipes_small4");
            pipeArray5 = content.Load<Texture2D>("pipes_small5");
            pipeArray1Warm = content.Load<Texture2D>("pipes_small_warm1");
            pipeArray3Warm = content.Load<Texture2D>("pipes_small_warm3");

            introBox = content.Load<Texture2D>("crate_robo");
            introBoxAnim = content.Load<Texture2D>("crate_robo_blur");
            introBoxEnd = content.Load<Texture2D>("crate_robo_end");
            timerGauge = content.Load<Texture2D>("timer_gauge");
            horiz_pipe = content.Load<Texture2D>("horiz_pipe");
            lightshaft = content.Load<Texture2D>("lightshaft");
            gold = content.Load<Texture2D>("gold_64");
            silver = content.Load<Texture2D>("silver_64");
            bronze = content.Load<Texture2D>("bronze_64");

            // Reached only if every load succeeds, since content.Load throws for a missing asset
            // before this line.
            loaded = true;
        }

        /// <summary>
        /// Runs on its own thread, started from Update when a level is finished. With a connected
        /// storage device it writes TheFactory.scores as XML to SaveGame.xml in the TheFactory
        /// container, replacing any earlier file. With no device it clears MainMenuState.result and
        /// calls TryLoadGame instead, and the scores are not written on that call.
        /// </summary>
        private void AutoSave()
        {
            // Pins the thread to hardware thread 1 with XNA's SetProcessorAffinity. updateOther
            // and resetCollisionData use 3, and particleUpdate uses 5.
            Thread.CurrentThread.SetProcessorAffinity(new[] { 1 });
            string fileName = "SaveGame.xml";
            // The device is checked again here, since it can be disconnected between frames.
            if (TheFactory.device.IsConnected)
            {
                StorageContainer container = TheFactory.device.OpenContainer("TheFactory");
                // Prefixing the container path puts the file inside the opened container.
                fileName = Path.Combine(container.Path, fileName);

                // Create the file.
                // Convert the object to XML data and put it in the stream.
                FileStream stream = File.Create(fileName);
                // The serializer writes the whole Scores object, so every field it serializes goes
                // into the file each time.
                XmlSerializer serializer = new XmlSerializer(typeof(Scores));
                serializer.Serialize(stream, TheFactory.scores);
                // The stream is closed before the container is disposed, so the write completes
                // while the container is still open.
                stream.Close();
                container.Dispose();
            }
            else // Device might be disconnected, find a new one
            {
                // result is cleared before TryLoadGame is called.
                MainMenuState.result = null;
                MainMenuState.TryLoadGame("SaveGame.xml");
            }

        }

        /// <summary>
        /// One frame of play, in this order. Leave if the level is out of range. Check whether the
        /// robot has exited and record the result. Handle the exit fade. Reload if needed. Run
        /// the side thread to its end. Build the timer text. Wait for the collision-flag reset. Run
        /// entity physics and grid upkeep. Prune particles. Start the next
        /// collision-flag reset, which then runs alongside Draw.
        /// </summary>
        public override void Update()
        {
            // Check if this is the last level
            if (((Guide.IsTrialMode && (loadedLevel > 3)) || (loadedLevel > 10)))
            {
                // In trial mode, going past level 3 opens the marketplace for the pad returned by
                // Input.getIndex(). If the player lacks the needed privilege, the call throws
                // GamerPrivilegeException and ShowSignIn(1, false) opens a one-pane sign-in
                // instead.
                if (Guide.IsTrialMode)
                {
                    try
                    {
                        Guide.ShowMarketplace(Input.getIndex()); // i.e. prompt to open the marketplace to the Full Game Upgrade
                    }
                    catch (GamerPrivilegeException)
                    {
                        Guide.ShowSignIn(1, false);
                    }
                }
                // The state is popped whether or not trial mode applied, so levels above 10 also
                // end play here.
                popThis = true;
                return;
            }

            // Check for Actor Exit
            if ((entityList[1001].Position.Y < -90 && objectiveSide == 0) ||
                (entityList[1001].Position.X > 1040 && objectiveSide == 1) ||
                (entityList[1001].Position.Y > 800 && objectiveSide == 2) ||
                (entityList[1001].Position.X < -90 && objectiveSide == 3))
            {
                // Raising currentLevel is what triggers the reload further down, since it now
                // differs from loadedLevel, so the next level is built in this same Update.
                currentLevel++;
                // Scores change and a save starts only when this raises highestLevel or the mode
                // is 1 or 2.
                if (currentLevel > TheFactory.scores.highestLevel || mode == 1 || mode == 2)
                {
                    if (currentLevel > TheFactory.scores.highestLevel)
                    {
                        TheFactory.scores.highestLevel = currentLevel;
                    }
                    if (mode == 1)
                    {
                        // currentLevel - 1 is the level just finished, and -1 marks that no time
                        // is recorded. A record of 3000 is replaced by a finalTime of 2800 but not
                        // by one of 3200.
                        if (finalTime < TheFactory.scores.time_trial[currentLevel - 1] || TheFactory.scores.time_trial[currentLevel - 1] == -1)
                        {
                            TheFactory.scores.time_trial[currentLevel - 1] = finalTime;
                        }
                    }
                    // Mode 2 marks the finished level's slot as complete.
                    if (mode == 2)
                    {
                        TheFactory.scores.advanced_complete[currentLevel - 1] = true;
                    }
                    // Saving runs on a new thread, and Update does not wait for it. A new thread
                    // starts for every exit that qualifies.
                    autoSaveThread = new Thread(AutoSave);
                    autoSaveThread.Start();
                }
            }
            
            // Checking for Actor Inside
            if (entityList[1001].State)
            {
                // Only the first frame with State true copies levelTimer into finalTime; oldState
                // stops later frames from doing so.
                if (!oldState)
                {
                    finalTime = levelTimer;
                }
                // Faster fade when the Actor gets closer to the edge
                if (objectiveSide == 0 && (90 + entityList[1001].Position.Y) < 120)
                {
                    // Within 120 pixels of the top edge, fade loses a share of itself each frame
                    // that grows as Y approaches -90. At Y = -30 the divisor is 30, so fade drops
                    // by 1/30 of its value; at Y = -60 the divisor is 15.
                    fade -= fade / ((entityList[1001].Position.Y + 90) * 0.5f);
                }
                if (objectiveSide == 2 && (800 - entityList[1001].Position.Y) < 120)
                {
                    // The same rule for bottom exits: at Y = 740 the divisor is 30, and at Y = 770
                    // it is 15.
                    fade -= fade / ((800 - entityList[1001].Position.Y) * 0.5f);
                }
                // Sent every frame while State is true, so the shader follows the falling value.
                TheFactory.darkLightEffect.Parameters["fade"].SetValue(fade);

                // Each radius shrinks by 0.25 per frame, so a radius of 20 reaches 0 after 80
                // frames. The > 0 test stops it there, because every radius Initialize sets
                // (including 17.5) is a multiple of 0.25.
                for (i = 0; i < 7; i++)
                {
                    if (lightRadius[i] > 0)
                    {
                        lightRadius[i] -= 0.25f;
                    }
                }
                // Kept true until the next Initialize.
                oldState = true;
            }

            // Check if resetting the level
            if (currentLevel != loadedLevel || current_mode != mode || resetLevel || GameState.reloadLevel)
            {
                // Stops the flag-reset thread still running from the previous Update, so that it
                // is not walking entityList while UnloadAll clears it.
                resetCollisionThread.Abort();
                resetLevel = false;
                GameState.reloadLevel = false;
                // nextTrack is raised on every reload, including a reload of the same level.
                GameState.nextTrack = true;
                // Initialize rebuilds from currentLevel and mode and records both as loaded, so
                // this block runs once per change.
                UnloadAll();
                Initialize();
            }

            // Initialize the multi-threads

            updateOtherThread = new Thread(updateOther);
            // updateOther advances levelTimer and the console count, updates the decals, and
            // starts and joins the particle thread. The Join below makes Update wait for all of
            // it.
            updateOtherThread.Start();
            // particleList is a plain List, so the side thread's particles are all added before
            // the entity pass below adds dust to the same list.
            updateOtherThread.Join();

            // Timer string construction
            if (finalTime > 0)
            {
                // finalTime * 0.0002777 is about finalTime / 3600, the minutes at 60 counts per
                // second. Multiplying by 0.016667 is about / 60, giving seconds taken mod 60, and
                // (count mod 60) * 1.6667 maps the leftover counts to 0 to 98. For 4530 this gives
                // 1, then 75 mod 60 = 15, then 30 * 1.6667 → 50: "1:15:50". Fields are not
                // zero-padded.
                timer = Math.Floor(finalTime * 0.0002777).ToString() + ":" + (Math.Floor(finalTime * 0.016667f) % 60).ToString() + ":" + (Math.Floor(finalTime % 60 * 1.6667f)).ToString();
            }
            else
            {
                // The same formula on the running levelTimer until finalTime is taken.
                timer = Math.Floor(levelTimer * 0.0002777).ToString() + ":" + (Math.Floor(levelTimer * 0.016667f) % 60).ToString() + ":" + (Math.Floor(levelTimer % 60 * 1.6667f)).ToString();
            }

            // Releasing the trigger or A clears Full, so a new pickup can start on a later press.
            if (Input.isButtonReleased(Buttons.RightTrigger) || Input.isButtonReleased(Buttons.A))
            {
                Input.Full = false;
            }
            // Vibration stays at 0 while nothing is held.
            if (!Input.Full)
            {
                Input.vibration = 0;
            }
            // Wait for the correction data to be finished
            if (resetCollisionThread != null)
            {
                // The flag reset started at the end of the previous Update has to finish before
                // OnUpdate and OnCollision run. resetCollisionThread is null only until the first
                // Update reaches its end.
                resetCollisionThread.Join();
            }
            // entityList must not gain or lose entries during this loop. Enumerating a Dictionary
            // throws InvalidOperationException once it has changed, so OnUpdate and OnCollision
            // must not call AddEntity or RemoveEntity.
            foreach (Entity entity in entityList.Values)
            {
                // OnUpdate runs before the entity moves or collides in this pass.
                entity.OnUpdate();
                // Elevators and both button types are tested against every non-fixed entity in
                // their cells, and OnCollision is called on the elevator or button itself with the
                // displacement.
                if (entity is Elevator || entity is Button || entity is PButton)
                {
                    // Update collision for entity that count
                    foreach (short gridsSpottedIn in entity.newGrids)
                    {
                        i = gridsSpottedIn;
                        foreach (ushort index in indexHolder[i])
                        {
                            // Fixed entities are skipped, and an entity never tests against
                            // itself.
                            if (entity != entityList[index] && !entityList[index].isFixed)
                            {
                                // displacement is a static field shared by every collision test in
                                // this loop.
                                BoundingBox.getMinimumCollisionDistance(entity.boundingBox, entityList[index].boundingBox, out displacement);
                                if (displacement != Vector2.Zero)
                                {
                                    entity.OnCollision(index, ref displacement);
                                }
                            }
                        }
                    }
                }
                // A fixed entity moves only when it has a velocity; fixed entities without one
                // keep the cells assigned by Initialize.
                if (entity.isFixed)
                {
                    // Moving Platforms
                    if (entity.velocity != Vector2.Zero)
                    {
                        // Change Position
                        entity.Move(ref entity.velocity);

                        // Update Grid data
                        entity.oldGrids.Clear();
                        // newGrids is edited in the loop below, so its cells are first copied to
                        // oldGrids and the loop walks that copy; enumerating a List while it
                        // changes would throw.
                        foreach (short gridSpottedIn in entity.newGrids)
                        {
                            i = gridSpottedIn;
                            entity.oldGrids.Add(i);
                        }

                        // Each old cell is tested for the entity still being there, and its
                        // neighbours are tested for the entity having entered them.
                        foreach (short gridSpottedIn in entity.oldGrids)
                        {
                            i = gridSpottedIn;
                            // Leaving a cell removes it from both newGrids and indexHolder, which
                            // keeps the two in step.
                            if (!BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i]))
                            {
                                entity.newGrids.Remove(i);
                                indexHolder[i].Remove(entity.index);
                            }
                            // For cell i, (i + 1) % 4 != 0 means i is not in the right-hand
                            // column, so i + 1 (right), i + 5 (down-right) and i - 3 (up-right)
                            // exist when the row limits allow. For i = 5 these are 6, 10 and 2.
                            if ((i + 1) % 4 != 0)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i + 1]))
                                {
                                    if (!entity.newGrids.Contains((short)(i + 1)))
                                    {
                                        entity.newGrids.Add((short)(i + 1));
                                    }
                                    if (!indexHolder[i + 1].Contains(entity.index))
                                    {
                                        indexHolder[i + 1].Add(entity.index);
                                    }
                                }
                                // i < 12 excludes the bottom row, cells 12 to 15, where i + 5
                                // would pass the last cell.
                                if (i < 12)
                                {
                                    if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i + 5]))
                                    {
                                        if (!entity.newGrids.Contains((short)(i + 5)))
                                        {
                                            entity.newGrids.Add((short)(i + 5));
                                        }
                                        if (!indexHolder[i + 5].Contains(entity.index))
                                        {
                                            indexHolder[i + 5].Add(entity.index);
                                        }
                                    }
                                }
                                // i > 3 excludes the top row, cells 0 to 3, which have no row
                                // above.
                                if (i > 3)
                                {
                                    if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i - 3]))
                                    {
                                        if (!entity.newGrids.Contains((short)(i - 3)))
                                        {
                                            entity.newGrids.Add((short)(i - 3));
                                        }
                                        if (!indexHolder[i - 3].Contains(entity.index))
                                        {
                                            indexHolder[i - 3].Add(entity.index);
                                        }
                                    }
                                }
                            }
                            // Not the left-hand column: this tests i - 1 (left), i + 3 (down-left)
                            // and i - 5 (up-left). For i = 5 these are 4, 8 and 0.
                            if (i % 4 != 0)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i - 1]))
                                {
                                    if (!entity.newGrids.Contains((short)(i - 1)))
                                    {
                                        entity.newGrids.Add((short)(i - 1));
                                    }
                                    if (!indexHolder[i - 1].Contains(entity.index))
                                    {
                                        indexHolder[i - 1].Add(entity.index);
                                    }
                                }
                                if (i < 12)
                                {
                                    if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i + 3]))
                                    {
                                        if (!entity.newGrids.Contains((short)(i + 3)))
                                        {
                                            entity.newGrids.Add((short)(i + 3));
                                        }
                                        if (!indexHolder[i + 3].Contains(entity.index))
                                        {
                                            indexHolder[i + 3].Add(entity.index);
                                        }
                                    }
                                }
                                if (i > 3)
                                {
                                    if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i - 5]))
                                    {
                                        if (!entity.newGrids.Contains((short)(i - 5)))
                                        {
                                            entity.newGrids.Add((short)(i - 5));
                                        }
                                        if (!indexHolder[i - 5].Contains(entity.index))
                                        {
                                            indexHolder[i - 5].Add(entity.index);
                                        }
                                    }
                                }
                            }
                            // Straight below (i + 4) and straight above (i - 4) need no column
                            // test. With these eight checks, an entity can only enter cells next
                            // to one it was already in.
                            if (i < 12)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i + 4]))
                                {
                                    if (!entity.newGrids.Contains((short)(i + 4)))
                                    {
                                        entity.newGrids.Add((short)(i + 4));
                                    }
                                    if (!indexHolder[i + 4].Contains(entity.index))
                                    {
                                        indexHolder[i + 4].Add(entity.index);
                                    }
                                }
                            }
                            if (i > 3)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i - 4]))
                                {
                                    if (!entity.newGrids.Contains((short)(i - 4)))
                                    {
                                        entity.newGrids.Add((short)(i - 4));
                                    }
                                    if (!indexHolder[i - 4].Contains(entity.index))
                                    {
                                        indexHolder[i - 4].Add(entity.index);
                                    }
                                }
                            }
                        }
                        // If the entity moved past every neighbouring cell, or was in none, it has
                        // no cells left, and a scan of all 16 cells recovers them. An entity
                        // outside every cell stays unlisted and collides with nothing.
                        if (entity.newGrids.Count == 0)
                        {
                            for (i = 0; i < 16; i++)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i]))
                                {
                                    entity.newGrids.Add(i);
                                    indexHolder[i].Add(entity.index);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Check if the box is under the cursor
                    BoundingBox.CursorCollision(entity.boundingBox, out cursorCollision);

                    // Selfishly Taken Object Control
                    if (entity.pickedUp)
                    {
                        // A held entity is dropped when the trigger or A is released, or when the
                        // cursor no longer overlaps it. Its velocity is taken from the left stick,
                        // so it moves on with the stick's motion.
                        if (Input.isButtonReleased(Buttons.RightTrigger) || Input.isButtonReleased(Buttons.A) 
                            || cursorCollision == false)
                        {
                            // Put down the Box
                            Input.LeftStick(out entity.velocity);
                            // Dropping stops vibration at once, rather than waiting for Full to
                            // clear.
                            Input.vibration = 0;
                            // Full is not cleared here; only the button release checked earlier in
                            // Update clears it.
                            entity.pickedUp = false;
                        }
                    }
                    // Check for Thrown Object
                    if (Input.Flung && cursorCollision && !(entity is Actor))
                    {
                        // Teleport Crate to Cursor Using Spherical Collision Check
                        tempFlag = false;
                        // The target lies three times ThrowSpeed ahead of the cursor, less 16 to
                        // turn the cursor's centre into a top-left corner. Cursor (500, 300) with
                        // ThrowSpeed (4, -2) gives (496, 278).
                        checkBox.Teleport(Input.cursorPosition.X + Input.ThrowSpeed.X * 3 - 16, Input.cursorPosition.Y + Input.ThrowSpeed.Y * 3 - 16);
                        // The test box takes the entity's own size at the target spot.
                        checkBox.SetDimensions(entity.boundingBox.width, entity.boundingBox.height);

                        // Only entities listed in the entity's current cells are tested, not those
                        // in the cells around the target. break leaves only the inner loop; the
                        // outer loop carries on with tempFlag already set.
                        foreach (short gridSpottedIn in entity.newGrids)
                        {
                            i = gridSpottedIn;
                            foreach (ushort iD in indexHolder[i])
                            {
                                // The entity's own box is excluded by the second condition.
                                if (BoundingBox.checkCollision(ref checkBox, entityList[iD].boundingBox) && entity != entityList[iD])
                                {
                                    tempFlag = true;
                                    break;
                                }
                            }
                        }
                        // Spherical Teleport Space is Valid
                        if (!tempFlag)
                        {
                            // The jump happens only when nothing listed in the current cells
                            // overlaps the target.
                            entity.setPosition(Input.cursorPosition.X + Input.ThrowSpeed.X * 3 - 16, Input.cursorPosition.Y + Input.ThrowSpeed.Y * 3 - 16);
                        }
                        // The throw velocity is applied whether or not the jump happened, and any
                        // hold ends.
                        entity.velocity = Input.ThrowSpeed;
                        entity.pickedUp = false;
                    }

                    // Check if the box should be picked up
                    if (!Input.Full && cursorCollision)
                    {
                        // A pickup needs a fresh press while the cursor overlaps the entity and
                        // nothing else is held. Full then stops later entities in the same pass
                        // from being taken.
                        if (Input.isButtonPressed(Buttons.RightTrigger) || Input.isButtonPressed(Buttons.A))
                        {
                            // The Actor can never be picked up.
                            if (!(entity is Actor))
                            {
                                entity.pickedUp = true;
                                // Full stays set until a trigger or A release is seen at the top
                                // of a later Update.
                                Input.Full = true;
                            }
                        }
                    }

                    // If Picked Up, Move to the cursor
                    if (entity.pickedUp)
                    {
                        // Teleport Crate to Cursor Using Spherical Collision Check
                        tempFlag = false;
                        // The held entity tries to jump so that its top-left corner sits 16 up and
                        // left of the cursor.
                        checkBox.Teleport(Input.cursorPosition.X - 16, Input.cursorPosition.Y - 16);
                        checkBox.SetDimensions(entity.boundingBox.width, entity.boundingBox.height);

                        // The spot is checked against the entities in the entity's current cells.
                        foreach (short gridSpottedIn in entity.newGrids)
                        {
                            i = gridSpottedIn;
                            foreach (ushort iD in indexHolder[i])
                            {
                                if (BoundingBox.checkCollision(ref checkBox, entityList[iD].boundingBox) && entity != entityList[iD])
                                {
                                    // On the first overlap the slide distance to that entity is
                                    // taken, and the search of that cell stops.
                                    BoundingBox.getMinimumSlideDistance(checkBox, entityList[iD].boundingBox, out temp);
                                    // Vibration scales with the squared slide distance: a slide of
                                    // (4, 0) gives 16 / 16 = 1, and (2, 2) gives 8 / 16 = 0.5.
                                    Input.vibration = temp.LengthSquared() / 16;
                                    tempFlag = true;
                                    break;
                                }
                            }
                        }
                        // Spherical Teleport Space is Valid
                        if (!tempFlag)
                        {
                            // Free spot: the entity lands exactly under the cursor, and vibration
                            // stops.
                            entity.setPosition(Input.cursorPosition.X - 16, Input.cursorPosition.Y - 16);
                            Input.vibration = 0;
                        }
                        else
                        {
                            // Else, do it manually
                            Input.LeftStick(out entity.velocity);
                            // When blocked, the entity is moved by the left stick instead, with
                            // ClampVel limiting the velocity, and the collision pass below
                            // separates it from what it hit.
                            entity.ClampVel();
                            entity.Move(ref entity.velocity);
                        }

                        // Update Grid data
                        entity.oldGrids.Clear();
                        // The same copy-then-edit step as for moving fixed entities.
                        foreach (short gridSpottedIn in entity.newGrids)
                        {
                            i = gridSpottedIn;
                            entity.oldGrids.Add(i);
                        }

                        // Take data in oldGrids and places it in newGrids that we need to
                        foreach (short gridSpottedIn in entity.oldGrids)
                        {
                            i = gridSpottedIn;
                            if (!BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i]))
                            {
                                entity.newGrids.Remove(i);
                                indexHolder[i].Remove(entity.index);
                            }
                            // The same eight-neighbour update as for moving fixed entities. For i
                            // = 10 (row 2, column 2) it tests 11, 15, 7, 9, 13, 5, 14 and 6.
                            if ((i + 1) % 4 != 0)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i + 1]))
                                {
                                    if (!entity.newGrids.Contains((short)(i + 1)))
                                    {
                                        entity.newGrids.Add((short)(i + 1));
                                    }
                                    if (!indexHolder[i + 1].Contains(entity.index))
                                    {
                                        indexHolder[i + 1].Add(entity.index);
                                    }
                                }
                                // Bottom-row guard, as above.
                                if (i < 12)
                                {
                                    if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i + 5]))
                                    {
                                        if (!entity.newGrids.Contains((short)(i + 5)))
                                        {
                                            entity.newGrids.Add((short)(i + 5));
                                        }
                                        if (!indexHolder[i + 5].Contains(entity.index))
                                        {
                                            indexHolder[i + 5].Add(entity.index);
                                        }
                                    }
                                }
                                if (i > 3)
                                {
                                    if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i - 3]))
                                    {
                                        if (!entity.newGrids.Contains((short)(i - 3)))
                                        {
                                            entity.newGrids.Add((short)(i - 3));
                                        }
                                        if (!indexHolder[i - 3].Contains(entity.index))
                                        {
                                            indexHolder[i - 3].Add(entity.index);
                                        }
                                    }
                                }
                            }
                            if (i % 4 != 0)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i - 1]))
                                {
                                    if (!entity.newGrids.Contains((short)(i - 1)))
                                    {
                                        entity.newGrids.Add((short)(i - 1));
                                    }
                                    if (!indexHolder[i - 1].Contains(entity.index))
                                    {
                                        indexHolder[i - 1].Add(entity.index);
                                    }
                                }
                                if (i < 12)
                                {
                                    if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i + 3]))
                                    {
                                        if (!entity.newGrids.Contains((short)(i + 3)))
                                        {
                                            entity.newGrids.Add((short)(i + 3));
                                        }
                                        if (!indexHolder[i + 3].Contains(entity.index))
                                        {
                                            indexHolder[i + 3].Add(entity.index);
                                        }
                                    }
                                }
                                if (i > 3)
                                {
                                    if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i - 5]))
                                    {
                                        if (!entity.newGrids.Contains((short)(i - 5)))
                                        {
                                            entity.newGrids.Add((short)(i - 5));
                                        }
                                        if (!indexHolder[i - 5].Contains(entity.index))
                                        {
                                            indexHolder[i - 5].Add(entity.index);
                                        }
                                    }
                                }
                            }
                            if (i < 12)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i + 4]))
                                {
                                    if (!entity.newGrids.Contains((short)(i + 4)))
                                    {
                                        entity.newGrids.Add((short)(i + 4));
                                    }
                                    if (!indexHolder[i + 4].Contains(entity.index))
                                    {
                                        indexHolder[i + 4].Add(entity.index);
                                    }
                                }
                            }
                            if (i > 3)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i - 4]))
                                {
                                    if (!entity.newGrids.Contains((short)(i - 4)))
                                    {
                                        entity.newGrids.Add((short)(i - 4));
                                    }
                                    if (!indexHolder[i - 4].Contains(entity.index))
                                    {
                                        indexHolder[i - 4].Add(entity.index);
                                    }
                                }
                            }
                        }
                        // Full-scan fallback for a held entity dragged across more than one cell
                        // in a single frame.
                        if (entity.newGrids.Count == 0)
                        {
                            for (i = 0; i < 16; i++)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i]))
                                {
                                    entity.newGrids.Add(i);
                                    indexHolder[i].Add(entity.index);
                                }
                            }
                        }
                    }
                    // Object is in Normal State, apply gravity
                    else
                    {
                        // Gravity is added before ClampVel, so the limit applies to the total
                        // including this frame's 0.5.
                        entity.velocity.Y += gravity;
                        // The velocity is clamped before Move, so one frame's step never exceeds
                        // ClampVel's limit.
                        entity.ClampVel();
                        entity.Move(ref entity.velocity);

                        // Update Grid data
                        entity.oldGrids.Clear();
                        // Copy-then-edit again, because the loop below changes newGrids.
                        foreach (short gridSpottedIn in entity.newGrids)
                        {
                            i = gridSpottedIn;
                            entity.oldGrids.Add(i);
                        }

                        // Take data in oldGrids and places it in newGrids that we need to
                        foreach (short gridSpottedIn in entity.oldGrids)
                        {
                            i = gridSpottedIn;
                            if (!BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i]))
                            {
                                entity.newGrids.Remove(i);
                                indexHolder[i].Remove(entity.index);
                            }
                            // Third copy of the neighbour update. For corner cell 15 only 14, 10
                            // and 11 can be tested: the column check blocks i + 1, i + 5 and i -
                            // 3, and i < 12 blocks i + 3 and i + 4.
                            if ((i + 1) % 4 != 0)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i + 1]))
                                {
                                    if (!entity.newGrids.Contains((short)(i + 1)))
                                    {
                                        entity.newGrids.Add((short)(i + 1));
                                    }
                                    if (!indexHolder[i + 1].Contains(entity.index))
                                    {
                                        indexHolder[i + 1].Add(entity.index);
                                    }
                                }
                                if (i < 12)
                                {
                                    if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i + 5]))
                                    {
                                        if (!entity.newGrids.Contains((short)(i + 5)))
                                        {
                                            entity.newGrids.Add((short)(i + 5));
                                        }
                                        if (!indexHolder[i + 5].Contains(entity.index))
                                        {
                                            indexHolder[i + 5].Add(entity.index);
                                        }
                                    }
                                }
                                if (i > 3)
                                {
                                    if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i - 3]))
                                    {
                                        if (!entity.newGrids.Contains((short)(i - 3)))
                                        {
                                            entity.newGrids.Add((short)(i - 3));
                                        }
                                        if (!indexHolder[i - 3].Contains(entity.index))
                                        {
                                            indexHolder[i - 3].Add(entity.index);
                                        }
                                    }
                                }
                            }
                            if (i % 4 != 0)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i - 1]))
                                {
                                    if (!entity.newGrids.Contains((short)(i - 1)))
                                    {
                                        entity.newGrids.Add((short)(i - 1));
                                    }
                                    if (!indexHolder[i - 1].Contains(entity.index))
                                    {
                                        indexHolder[i - 1].Add(entity.index);
                                    }
                                }
                                if (i < 12)
                                {
                                    if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i + 3]))
                                    {
                                        if (!entity.newGrids.Contains((short)(i + 3)))
                                        {
                                            entity.newGrids.Add((short)(i + 3));
                                        }
                                        if (!indexHolder[i + 3].Contains(entity.index))
                                        {
                                            indexHolder[i + 3].Add(entity.index);
                                        }
                                    }
                                }
                                if (i > 3)
                                {
                                    if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i - 5]))
                                    {
                                        if (!entity.newGrids.Contains((short)(i - 5)))
                                        {
                                            entity.newGrids.Add((short)(i - 5));
                                        }
                                        if (!indexHolder[i - 5].Contains(entity.index))
                                        {
                                            indexHolder[i - 5].Add(entity.index);
                                        }
                                    }
                                }
                            }
                            if (i < 12)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i + 4]))
                                {
                                    if (!entity.newGrids.Contains((short)(i + 4)))
                                    {
                                        entity.newGrids.Add((short)(i + 4));
                                    }
                                    if (!indexHolder[i + 4].Contains(entity.index))
                                    {
                                        indexHolder[i + 4].Add(entity.index);
                                    }
                                }
                            }
                            if (i > 3)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i - 4]))
                                {
                                    if (!entity.newGrids.Contains((short)(i - 4)))
                                    {
                                        entity.newGrids.Add((short)(i - 4));
                                    }
                                    if (!indexHolder[i - 4].Contains(entity.index))
                                    {
                                        indexHolder[i - 4].Add(entity.index);
                                    }
                                }
                            }
                        }
                        // Full rescan if the fall carried the entity past every neighbouring cell.
                        if (entity.newGrids.Count == 0)
                        {
                            for (i = 0; i < 16; i++)
                            {
                                if (BoundingBox.checkCollision(entity.boundingBox, collisionGrid[i]))
                                {
                                    entity.newGrids.Add(i);
                                    indexHolder[i].Add(entity.index);
                                }
                            }
                        }
                    }

                    // Update crate
                    if (entity is Crate && !entity.pickedUp)
                    {
                        // Crates that are not held are resolved here against everything in their
                        // cells, each one pushed out through its own OnCollision with the
                        // displacement.
                        foreach (short gridSpottedIn in entity.newGrids)
                        {
                            i = gridSpottedIn;
                            foreach (ushort index in indexHolder[i])
                            {
                                if (entity != entityList[index])
                                {
                                    // When |velocity.Y| is at least 0.4 and the other entity is a
                                    // platform or an unheld crate, the slide distance is used;
                                    // otherwise the plain collision distance. One frame of gravity
                                    // from rest gives 0.5, so a falling crate takes the slide
                                    // branch.
                                    if (!(entity.velocity.Y < 0.4f && entity.velocity.Y > -0.4f) && ((entityList[index] is Platform)
                                        || (entityList[index] is Crate && !entityList[index].pickedUp)))
                                    {
                                        // The slide branch ignores held crates and non-platform
                                        // types, which go to the plain test.
                                        BoundingBox.getMinimumSlideDistance(entity.boundingBox, entityList[index].boundingBox, out displacement);
                                    }
                                    else
                                    {
                                        BoundingBox.getMinimumCollisionDistance(entity.boundingBox, entityList[index].boundingBox, out displacement);
                                    }
                                    if (displacement != Vector2.Zero)
                                    {
                                        // entityList[index].index equals index, because AddEntity
                                        // stores each key in the entity's own index.
                                        entity.OnCollision(entityList[index].index, ref displacement);
                                    }
                                }
                            }
                        }
                    }
                    // Other Collision Check
                    else
                    {
                        // Every other non-fixed entity, including the Actor and held crates, uses
                        // the plain collision distance.
                        foreach (short gridSpottedIn in entity.newGrids)
                        {
                            i = gridSpottedIn;
                            foreach (ushort index in indexHolder[i])
                            {
                                if (entity != entityList[index])
                                {
                                    // The same call and shared displacement field as in the crate
                                    // branch.
                                    BoundingBox.getMinimumCollisionDistance(entity.boundingBox, entityList[index].boundingBox, out displacement);
                                    if (displacement != Vector2.Zero)
                                    {
                                        entity.OnCollision(entityList[index].index, ref displacement);
                                    }
                                }
                            }
                        }
                    }
                    // Adjust Cursor to Follow Player
                    if (entity.pickedUp)
                    {
                        // The cursor moves to the held entity's position plus 16, matching the 16
                        // subtracted when the entity was placed.
                        Input.Teleport(entity.Position.X + 16, entity.Position.Y + 16);
                    }
                }
            }

            // If All Is Over Synchronize Threads, Then Remove Particles and Regenerate Data
            TheFactory.darkLightEffect.Parameters["lightRadius"].SetValue(lightRadius);
            // Pruning runs on the main thread after updateOther has been joined, so particleUpdate
            // is no longer walking the list.
            for (i = 0; i < particleList.Count; i++)
            {
                if (!particleList[i].active)
                {
                    // The next particle moves down into i, so i is looked at again.
                    RemoveParticle(i);
                    i--;
                }
            }

            // Started last so that flag clearing overlaps Draw. The next Update joins it before
            // the entity pass, and a reload aborts it.
            resetCollisionThread = new Thread(resetCollisionData);
            resetCollisionThread.Start();
        }

        // ThreadMethod - OK
        private void updateOther()
        {
            // Runs on updateOtherThread. It starts particleUpdate on a third thread first, so
            // particles update while this thread handles input, timers and decals.
            Thread.CurrentThread.SetProcessorAffinity(new[] { 3 });
            // A new thread object is made on every frame.
            updateParticles = new Thread(particleUpdate);
            updateParticles.Start();

            // A Start release or a lost controller sets pushNext.
            if (Input.isButtonReleased(Buttons.Start) || Input.Disconnected)
            {
                pushNext = true;
            }
            // Increase the Level Timer
            levelTimer++;
            // Both timers advance together, so the 720-count gap set by Initialize stays fixed.
            hideTimer++;

            // Counts the lines whose key lies in the window from hideTimer (exclusive) to
            // levelTimer (inclusive). With levelTimer 500 and hideTimer -220, level 2's keys 60,
            // 200 and 400 all count, giving 3.
            activeConsoleLines = 0;
            foreach (ushort key in commandLine.Keys){
                if (key <= levelTimer && key > hideTimer)
                {
                    activeConsoleLines++;
                }
            }
            // decalList must not change size during this foreach, or enumeration throws.
            foreach (Decal decal in decalList)
            {
                decal.Update();
            }
            // Joining here means updateOtherThread, and so Update's Join, finishes only after the
            // particles are done.
            updateParticles.Join(); // Wait for the dependents before moving on
        }

        private void particleUpdate()
        {
            // Pinned to hardware thread 5.
            Thread.CurrentThread.SetProcessorAffinity(new[] { 5 });
            // The loop indexes with the field j instead of foreach and re-reads Count on every
            // step, so particles appended during the loop are reached in the same pass.
            for (j = 0; j < particleList.Count; j++)
            {
                // Null slots are skipped; Draw applies the same null check.
                if (particleList[j] != null)
                {
                    particleList[j].Update();
                }
            }
        }

        // Another Thread Method - OK
        private void resetCollisionData()
        {
            // Pinned to hardware thread 3, the same as updateOther, which has already finished by
            // the time this starts.
            Thread.CurrentThread.SetProcessorAffinity(new[] { 3 });
            foreach (Entity entity in entityList.Values)
            {
                // Each entity's alreadyCollided ends up false. This has to finish before the next
                // entity pass, which is why Update joins this thread first.
                if (entity.alreadyCollided)
                {
                    entity.alreadyCollided = false;
                }
            }
        }

        /// <summary>
        /// Draws five batches: layer-1 decals; layer-1 particles, additively; one alpha batch
        /// holding Switch entities, all non-fixed entities, the other fixed entities, layer-2
        /// decals and the widescreen side bars; and finally layer-2 particles, additively. Layers 0
        /// and 3 are left to DrawBackground.
        /// </summary>
        public override void Draw(ref SpriteBatch spriteBatch)
        {
            // Background Decals
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            // Deferred mode draws in call order, so decals later in decalList appear above earlier
            // ones.
            foreach(Decal decal in decalList)
            {
                if (decal.inBackground == 1)
                {
                    decal.Draw(ref spriteBatch);
                }
            }
            spriteBatch.End();
            // Background Particles
            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None);
            // Additive blending brightens whatever lies below; these particles sit above layer-1
            // decals and below all entities.
            foreach (Particle particle in particleList)
            {
                if (particle != null && particle.background == 1)
                {
                    particle.Draw(ref spriteBatch);
                }
            }
            spriteBatch.End();

            // Entities and foreground decals share one alpha batch, so their order is the call
            // order below.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            // Char Ring (under everything)
            for (ushort i = 1000; i < 1000+entityList.Count-nonStaticEntities; i++)
            {
                // The fixed keys 1000 to 1000 + fixed count - 1 are walked by number, which
                // requires them to have no gaps; a missing key throws KeyNotFoundException.
                if (entityList[i] is Switch)
                {
                    entityList[i].Draw(ref spriteBatch);
                }
            }
            // Non-static entities
            for (ushort i = 0; i < nonStaticEntities; i++)
            {
                // Non-fixed keys 0 to nonStaticEntities - 1 are drawn between the two fixed
                // passes, so Switch images sit under them and every other fixed entity sits over
                // them.
                entityList[i].Draw(ref spriteBatch);
            }
            // Char Ring (over static entities)
            for (ushort i = 1000; i < 1000 + entityList.Count - nonStaticEntities; i++)
            {
                // Second pass over the same fixed keys, drawing everything except a Switch.
                if (!(entityList[i] is Switch))
                {
                    entityList[i].Draw(ref spriteBatch);
                }
            }

            // Foreground decals
            foreach (Decal decal in decalList)
            {
                // Layer-2 decals are drawn above every entity.
                if (decal.inBackground == 2)
                {
                    decal.Draw(ref spriteBatch);
                }
            }

            // The side bars are drawn last in the alpha batch, so they cover decals and entities
            // at the screen edges.
            if (TheFactory.isWidescreen)
            {
                // The bars sit at x 0 and x 1152 in the 1280-wide layout.
                spriteBatch.Draw(leftWide, Vector2.Zero, Color.White);
                spriteBatch.Draw(rightWide, new Vector2(1152, 0), Color.White);
            }
            spriteBatch.End();

            // Foreground Particles
            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None);
            
            // Layer-2 particles are drawn last, above everything, including the side bars.
            foreach (Particle particle in particleList)
            {
                if (particle != null && particle.background == 2)
                {
                    particle.Draw(ref spriteBatch);
                }
            }
            spriteBatch.End();
        }


        /// <summary>
        /// Draws the layers that sit behind Draw's: decalList[1] and background-3 particles
        /// additively, then alpha decals with inBackground 0 from index 2 on, then background-0
        /// particles additively. It reads decalList[1] directly, so at least two decals must exist;
        /// index 1 is whichever decal was added second, which in cases that add end_light and then
        /// a backdrop is the backdrop. Unlike Draw, it does not check particles for null.
        /// </summary>
        public void DrawBackground(ref SpriteBatch spriteBatch)
        {
            // Index 1 is drawn additively regardless of its inBackground value.
            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None);
            // Clouds
            decalList[1].Draw(ref spriteBatch);

            // Background-3 particles are drawn in the same additive batch as decalList[1], so they
            // blend with it.
            foreach (Particle particle in particleList)
            {
                if (particle.background == 3)
                {
                    particle.Draw(ref spriteBatch);
                }
            }
            spriteBatch.End();

            // Ventilation
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            // Starting at 2 leaves out indexes 0 and 1. This loop uses the shared field i.
            for (i = 2; i < decalList.Count; i++)
            {
                if (decalList[i].inBackground == 0)
                {
                    decalList[i].Draw(ref spriteBatch);
                }
            }
            spriteBatch.End();

            // Background particles
            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None);
            // Background-0 particles go last in this method, above the layer-0 decals.
            foreach (Particle particle in particleList)
            {
                if (particle.background == 0)
                {
                    particle.Draw(ref spriteBatch);
                }
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Draws the cursor, the console lines and, in mode 1, the medal and timer text. It uses up
        /// activeConsoleLines by counting it down to 0, so the spacing depends on updateOther
        /// having set it earlier in the frame.
        /// </summary>
        public void PostDraw(ref SpriteBatch spriteBatch)
        {
            // The cursor is drawn before the console text, so the text appears above it.
            Input.Draw(ref spriteBatch);

            // Console Overlay
            if (TheFactory.isWidescreen)
            {
                // The console shifts 128 to the right in widescreen, the same x offset that
                // AddEntity and AddDecal use.
                temp.X = TextPos.X+128;
            }
            else
            {
                temp.X = TextPos.X;
            }

            // Lines are visited in the order the dictionary yields its keys, using the same
            // visibility window as updateOther.
            foreach (ushort key in commandLine.Keys)
            {
                if (key <= levelTimer && key > hideTimer)
                {
                    // With N visible lines, the first one visited sits 26 * N above TextPos and
                    // the last sits 26 above it; the count drops by one as each line is placed.
                    temp.Y = TextPos.Y - 26 * (activeConsoleLines);
                    activeConsoleLines--;
                    // letter is one shared counter. It restarts at 0 on the count at which a line
                    // first appears, and grows by one on even counts while it is shorter than the
                    // line being visited. The step runs once per visible line, so with several
                    // lines shown it can grow more than once per count.
                    if (key == levelTimer)
                    {
                        // A line keyed to the current count starts from nothing.
                        letter = 0;
                    }
                    else if (letter < commandLine[key].Length)
                    {
                        // Even counts only, so typing with one visible line is half a character
                        // per count.
                        if (levelTimer % 2 == 0)
                            letter++;
                    }

                    // Only the last line placed, the one reached when the count hits 0, is typed
                    // out letter by letter; a 30-character line needs about 60 counts when it is
                    // the only one shown.
                    if (activeConsoleLines == 0)
                    {
                        // Substring(0, letter) shows the first letter characters until the whole
                        // line is reached.
                        if (letter < commandLine[key].Length)
                        {
                            spriteBatch.DrawString(TheFactory.Console, commandLine[key].Substring(0, letter), temp, Color.LightGreen);
                        }
                        else
                        {
                            spriteBatch.DrawString(TheFactory.Console, commandLine[key], temp, Color.LightGreen);
                        }
                    }
                    else
                    {
                        // Older lines fade during their last 100 counts, because key - hideTimer
                        // falls toward 0 as a line ages. For key 200 at levelTimer 870 (hideTimer
                        // 150) the factor is 0.5, so the line draws at half of LightGreen's 144,
                        // 238, 144, with half alpha.
                        tempFloat = Math.Abs(hideTimer - key) * 0.01f;
                        if (tempFloat < 1f)
                        {
                            // The RGB channels are scaled by the same factor as alpha.
                            spriteBatch.DrawString(TheFactory.Console, commandLine[key], temp, new Color((byte)(144f * tempFloat), (byte)(238f * tempFloat), (byte)(144f * tempFloat), (byte)(255f * tempFloat)));
                        }
                        else
                        {
                            spriteBatch.DrawString(TheFactory.Console, commandLine[key], temp, Color.LightGreen);
                        }
                    }
                }
            }

            // The medal and timer appear only in mode 1, where Initialize added the gauge and set
            // timerPosition.
            if (mode == 1)
            {
                if (TheFactory.isWidescreen)
                {
                    // The medal sits at (875, 30) in widescreen and at (747, 14) otherwise. These
                    // values are used as given, not shifted by AddDecal.
                    temp.X = 875;
                    temp.Y = 30;
                }
                else
                {
                    temp.X = 747;
                    temp.Y = 14;
                }

                // Once finalTime is taken, the medal is fixed by the finishing time.
                if (finalTime > 0)
                {
                    // The medal limits scale T = timeTrialTimes[currentLevel - 1]: below T gold,
                    // below 2T silver, below 3T bronze, otherwise no medal. With T = 1800, a time
                    // of 2500 earns silver.
                    if (finalTime < TheFactory.timeTrialTimes[currentLevel - 1])
                        spriteBatch.Draw(gold, temp, Color.White);
                    else if (finalTime < TheFactory.timeTrialTimes[currentLevel - 1] * 2)
                        spriteBatch.Draw(silver, temp, Color.White);
                    else if (finalTime < TheFactory.timeTrialTimes[currentLevel - 1] * 3)
                        spriteBatch.Draw(bronze, temp, Color.White);
                }
                else
                {
                    // Before finalTime is taken, the medal follows the running timer, so it can
                    // drop from gold to silver during play.
                    if (levelTimer < TheFactory.timeTrialTimes[currentLevel - 1])
                        spriteBatch.Draw(gold, temp, Color.White);
                    else if (levelTimer < TheFactory.timeTrialTimes[currentLevel - 1] * 2)
                        spriteBatch.Draw(silver, temp, Color.White);
                    else if (levelTimer < TheFactory.timeTrialTimes[currentLevel - 1] * 3)
                        spriteBatch.Draw(bronze, temp, Color.White);
                }

                // timerPosition comes from the gauge decal that Initialize adds in mode 1.
                spriteBatch.DrawString(TheFactory.Console, timer, timerPosition, Color.LightGreen);
            }
        }
    }
}
