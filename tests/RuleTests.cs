/*
 * Checks single rules of the level's parts by building each part in an empty 4:3 room and calling
 * its update and collision methods by hand, with no game loop or pad. Room clears the level and
 * adds the robot first, so the robot takes key 0 and later moving entities follow it. Block adds a
 * textured platform. Where a part moves, the tests call Move with its own velocity after OnUpdate,
 * so each rule's frame counts can be read off. Static sound flags are cleared before they are
 * checked, since every test shares them.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace TheFactory.Tests
{
    /// <summary>The rules of the level's parts, each part in a small room of its own.</summary>
    public class RuleTests
    {
        static Texture2D T(string name)
        {
            // Loads a texture by name through GameContent.
            return GameContent.Texture(name);
        }

        /// <summary>An empty 4:3 room with the robot at (100, 100), facing right.</summary>
        static Actor Room()
        {
            // Clearing the level gives the robot key 0 again and keeps earlier entities out of the
            // room.
            GameContent.Level.UnloadAll();
            // 4:3, so positions are used as given, with no widescreen shift.
            TheFactory.isWidescreen = false;
            Texture2D walk = T("shortAnimatedRobot"), wait = T("shortAnimatedRobotWait"), turn = T("shortAnimatedRobotTurn"),
                fallStart = T("anim_fall_start"), fallLoop = T("anim_fall_loop"), look = T("anim_look_ru"), blink = T("anim_look_blink"),
                panicWalk = T("anim_roll_panic"), panicTurn = T("anim_turn_panic"), think = T("anim_look_think");
            // Ten animation sheets in the order the Actor constructor takes them, then the start
            // point (100, 100).
            Actor robot = new Actor(ref walk, ref wait, ref turn, ref fallStart, ref fallLoop, ref look, ref blink, ref panicWalk, ref panicTurn, ref think, 100, 100);
            InGameState.AddEntity(robot);
            robot.isFacingRight = true;
            return robot;
        }

        static Platform Block(string texture, float x, float y)
        {
            Texture2D texture2D = T(texture);
            Platform block = new Platform(ref texture2D, x, y);
            InGameState.AddEntity(block);
            return block;
        }

        [Fact]
        public void RobotWalksOnStepsUpUnder18AndDownWithin30AndTurnsAtWallsAndLedges()
        {
            Actor robot = Room();
            // The second girder is 16 lower, within the 30 the robot steps down, so it walks on at
            // speed 2.
            Block("platform_girder_warning_64.1", 64, 156);
            Block("platform_girder_warning_64.1", 128, 172);
            robot.OnUpdate();
            Assert.Equal(2, robot.velocity.X);

            robot = Room();
            // A metal block 16 higher, under 18, is climbed; the robot stood 56 above the girder
            // at 156, so on the block its position is 140 - 56.
            Block("platform_girder_warning_64.1", 100, 156);
            Block("metal_block_32.1", 164, 140);
            robot.OnUpdate();
            Assert.Equal(140 - 56, robot.Position.Y);

            robot = Room();
            // A crate 32 higher is a wall, so the robot turns.
            Block("platform_girder_warning_64.1", 100, 156);
            Block("crate_wood_simple_32.1", 164, 124);
            robot.OnUpdate();
            Assert.False(robot.isFacingRight);

            robot = Room();
            // The next girder is 31 lower, one past 30, so it is a ledge: the robot turns and
            // turnTimer starts at 50.
            Block("platform_girder_warning_64.1", 56, 156);
            Block("platform_girder_warning_64.1", 120, 187);
            robot.OnUpdate();
            Assert.False(robot.isFacingRight);
            Assert.Equal(50, robot.turnTimer);
        }

        [Fact]
        public void LiftStartsWhenTheRobotLandsAndStopsForGoodPastItsTarget()
        {
            Actor robot = Room();
            Texture2D lift = T("AnimatedElevator");
            Elevator elevator = new Elevator(ref lift, 80, 160, 150, true, 1);
            InGameState.AddEntity(elevator);
            // Static flags that another test may have left set are cleared first.
            GameState.playElevatorStartSound = GameState.playElevatorStopSound = false;
            // A push straight up, as landing on top gives, starts the lift.
            Vector2 landing = new Vector2(0, -0.5f);
            robot.OnCollision(elevator.index, ref landing);
            Assert.True(elevator.isMoving() && GameState.playElevatorStartSound);
            // Each frame updates it and then moves it by its own velocity; it ends at 148, 12
            // above the 160 it was built at, so it went up.
            for (int frame = 0; frame < 12; frame++)
            {
                elevator.OnUpdate();
                elevator.Move(ref elevator.velocity);
            }
            Assert.False(elevator.isMoving());
            // The move of the frame that stops it still happens.
            Assert.Equal(148, elevator.Position.Y);
            // Only a lift going down asks for the stop sound, and once stopped it never restarts.
            Assert.False(GameState.playElevatorStopSound);
            // A touch after it has stopped doesn't move it again.
            elevator.ActorCollision();
            elevator.OnUpdate();
            Assert.False(elevator.isMoving());
        }

        [Fact]
        public void SwitchStartsOffAndTheRobotTurnsItOnUnlessItWalksLeft()
        {
            Actor robot = Room();
            Texture2D sheet = T("switch_anim");
            // The switch sits at the robot's own spot, so the touch needs no movement.
            Switch lever = new Switch(ref sheet, 100, 100);
            InGameState.AddEntity(lever);
            Assert.False(lever.State);
            Vector2 none = Vector2.Zero;
            GameState.playSwitchSound = false;
            robot.setVelocity(0, 0);
            lever.OnCollision(robot.index, ref none);
            Assert.True(lever.State && GameState.playSwitchSound);
            GameState.playSwitchSound = false;
            // A second touch while on changes nothing and plays no sound.
            lever.OnCollision(robot.index, ref none);
            Assert.False(GameState.playSwitchSound);
            // Walking left at -2 turns it back off.
            robot.setVelocity(-2, 0);
            lever.OnCollision(robot.index, ref none);
            Assert.False(lever.State);
        }

        [Fact]
        public void ButtonsArePressedByWhatRestsOnThemAndPushButtonsOnlyFromTheirSide()
        {
            Room();
            Texture2D up = T("button_up_32.1"), down = T("button_down_32.1");
            Button button = new Button(ref up, ref down, 200, 146);
            InGameState.AddEntity(button);
            Texture2D wood = T("crate_wood_simple_32.1");
            // At y 114 the crate sits 32 above the button at 146, on top of it.
            Crate crate = new Crate(ref wood, 200, 114);
            // AddEntity returns one past the new key for a moving entity, so one is taken off: the
            // robot has 0 and this crate 1.
            ushort crateKey = (ushort)(InGameState.AddEntity(crate) - 1);
            Vector2 none = Vector2.Zero;
            crate.pickedUp = true;
            // A held crate doesn't press it.
            button.OnCollision(crateKey, ref none);
            Assert.False(button.State);
            crate.pickedUp = false;
            button.OnCollision(crateKey, ref none);
            // The collision only marks the press; OnUpdate applies it and drops the sprite to 152.
            button.OnUpdate();
            Assert.True(button.State);
            Assert.Equal(146 + 10 - 4, button.Position.Y);
            // With no collision since the last update, it comes back up: it must be touched each
            // frame to stay down.
            button.OnUpdate();
            Assert.False(button.State);

            Texture2D pushUp = T("pushbutton_left_up_32"), pushDown = T("pushbutton_left_down_32"), lit = T("pushbutton_left_on_32");
            PButton wallButton = new PButton(ref pushUp, ref pushDown, ref lit, 300, 100, 3, 2);
            InGameState.AddEntity(wallButton);
            crate.setVelocity(4, 0);
            // Only a crate moving left, at -4, presses this left-hand button; at +4 it is ignored.
            wallButton.OnCollision(crateKey, ref none);
            Assert.False(wallButton.State);
            crate.setVelocity(-4, 0);
            wallButton.OnCollision(crateKey, ref none);
            Assert.True(wallButton.State);
            // After two updates with no touch it is up again.
            wallButton.OnUpdate();
            wallButton.OnUpdate();
            Assert.False(wallButton.State);
        }

        [Fact]
        public void TrapDoorSlidesItsWidthWhileItsButtonIsDownAndBack()
        {
            Room();
            Texture2D door = T("TrapDoorUp"), up = T("button_up_32.1"), down = T("button_down_32.1");
            TrapDoorButton trapDoor = new TrapDoorButton(ref door, ref up, ref down, 300, 200, 100, 146, true);
            InGameState.AddEntity(trapDoor);
            // The door's button is found at key 1000.
            Entity button = InGameState.entityList[1000];
            button.State = true;
            for (int frame = 0; frame < 10; frame++)
            {
                trapDoor.OnUpdate();
            }
            // 96 wide, in steps of 15: it stops at the first step past 300 - 96.
            Assert.Equal(300 - 105, trapDoor.Position.X);
            // With the button up it slides back; 7 steps of 15 fit in 10 updates and bring it to
            // 300.
            button.State = false;
            for (int frame = 0; frame < 10; frame++)
            {
                trapDoor.OnUpdate();
            }
            Assert.Equal(300, trapDoor.Position.X);
        }

        [Fact]
        public void MovingPlatformTurnsAtTheEndOfItsRangeAndWaits()
        {
            Room();
            Texture2D strip = T("animMovingPlatform");
            // A moving platform at (100, 200) with a speed of 2.
            MovingPlatform platform = new MovingPlatform(ref strip, 100, 200, 2, 10, 10, 0, 0);
            InGameState.AddEntity(platform);
            // Each frame updates and then moves by velocity; during the wait only OnUpdate runs,
            // which is enough while it stands still.
            for (int frame = 0; frame < 7; frame++)
            {
                platform.OnUpdate();
                platform.Move(ref platform.velocity);
            }
            // Past 90 it steps back inside and holds still for 35 updates before going right.
            Assert.Equal(Vector2.Zero, platform.velocity);
            for (int frame = 0; frame < 35; frame++)
            {
                platform.OnUpdate();
            }
            // After the wait it moves right at 2.
            Assert.Equal(new Vector2(2, 0), platform.velocity);
        }

        [Fact]
        public void CratePassesAQuarterOfTheJointSpeedToWhatItPushes()
        {
            Room();
            Texture2D wood = T("crate_wood_simple_32.1");
            // pushed starts at 231 and pusher at 200; the push vector (-1, 0) separates them.
            Crate pusher = new Crate(ref wood, 200, 100), pushed = new Crate(ref wood, 231, 100);
            InGameState.AddEntity(pusher);
            ushort pushedKey = (ushort)(InGameState.AddEntity(pushed) - 1);
            pusher.setVelocity(4, 0);
            pushed.setVelocity(2, 0);
            Vector2 push = new Vector2(-1, 0);
            pusher.OnCollision(pushedKey, ref push);
            // The joint speed is 4 + 2 = 6, and a quarter of it, 1.5, added to the pushed crate's
            // 2 gives 3.5.
            Assert.Equal(3.5f, pushed.velocity.X);
            // The pusher is moved back by the push vector, from 200 to 199.
            Assert.Equal(199, pusher.Position.X);
        }

        [Fact]
        public void EntityKeysCountFromZeroForMovingThingsAndFrom1000ForFixedOnes()
        {
            Room();
            Texture2D wood = T("crate_wood_simple_32.1");
            // Robot at 0 and crate at 1, so the return is 2, one past the new key.
            Assert.Equal(2, InGameState.AddEntity(new Crate(ref wood, 0, 0)));
            // Fixed entities return 1000 and then 1001.
            Assert.Equal(1000, InGameState.AddEntity(new Platform(ref wood, 0, 0)));
            Assert.Equal(1001, InGameState.AddEntity(new Platform(ref wood, 0, 0)));
            // The entity stored at key 1 carries that key in its index field.
            Assert.Equal(1, InGameState.entityList[1].index);
        }

        [Fact]
        public void WithoutASaveOnlyLevelZeroIsOpen()
        {
            // A fresh empty folder, so no SaveGame.xml exists there.
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TheFactoryNoSave" + System.Guid.NewGuid())).FullName);
            Play.ResetStatics();
            // Set to 6 first, so the check shows the failed load sets the level to 0 rather than
            // leaving it as it was.
            TheFactory.scores = Play.Scores(6);
            MainMenuState.TryLoadGame("SaveGame.xml");
            Assert.Equal(0, TheFactory.scores.highestLevel);
        }
    }
}
