#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO.IsolatedStorage;
using System.Threading;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace TheFactory
{
	#region end of asm-cs template
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] args)
		{
			// Disposing the game runs the Dispose override, which aborts the audio thread; without
			// it that endless loop would keep running.
			using (TheFactory game = new TheFactory())
			{
				game.Run();
			}
		}
	}
	#endregion

	/// <summary>
	/// Drives a stack of game states; the top state alone gets Update and Draw, and changes are
	/// requested through static GameState flags that Update acts on once per frame.
	/// </summary>
	public class TheFactory : Microsoft.Xna.Framework.Game
	{
		//Graphics management classes
		public static GraphicsDeviceManager graphics;
		SpriteBatch spriteBatch;
		public static RenderTarget2D Stage1RenderTarget; //stage 1, write tiles only
		public static RenderTarget2D Stage2RenderTarget; //stage 2, write entities only
		public static RenderTarget2D temp;
		public static Texture2D ShaderTexture;
        public static Effect darkLightEffect;
		public static Effect blurEffect;
		//audio crap
		AudioEngine audio;
		WaveBank wave;
		public static SoundBank sound;
		AudioCategory Music;
		AudioCategory Default;
		Cue MusicCue;
		// Taken by the game thread and the audio thread whenever they stop, play or replace MusicCue.
		readonly object musicCueLock = new object();
		Cue MainMenuCue;
		Cue DeactivateCue;
		Cue ActivateCue;
		Cue CheckpointCue;
		Cue ButtonUpCue;
		Cue ButtonDownCue;
		//Global Gamestate Variables, stuff that permeates the entire game..
		public static Scores scores;
		/// <summary>
		/// Holds 9 entries, so a level index above 8 throws IndexOutOfRangeException.
		/// </summary>
		public static int[] timeTrialTimes; //index level to retrieve time limit.

		//This is the states of our game...with one nested substate
		private MainMenuState mainMenuState = new MainMenuState();
		/// <summary>
		/// Update and Draw call Peek, so the stack must never be empty while the splash screen is
		/// off.
		/// </summary>
		public Stack<GameState> gameStack = new Stack<GameState>();
		private InGameState inGameState = new InGameState();
		private InGameMenu inGameMenu = new InGameMenu();
		private CreditsState creditsState = new CreditsState();
		//static random number generator
		public static Random rand = new Random();

		private Texture2D tempInput;
		private Texture2D splashImage;
		public static Vector2 Zero;//another useless vector, guy is useless

		public static SpriteFont Console, Error;//good ole generic fonts, guys are useless too

		//for fancy shader effects
		Vector2 LightCenter;
		Vector2 ElevLightPosition;
		float elevatorLightSin;

		//loading screen crap
		bool old_menuLoaded = false;
		bool onSplash = true;
		/// <summary>
		/// Counts down by 2 from 254 to fade the splash; as a byte it stays above zero and reaches
		/// 0 after 127 frames.
		/// </summary>
		byte transition_timer = 0;

		public TheFactory()
		{
			graphics = new GraphicsDeviceManager(this);
			Content.RootDirectory = "Content";
            // isWidescreen is a static field that is already true before this constructor runs, so
            // the 1280x800 branch is taken unless the field is changed first.
            if (isWidescreen)
            {
                graphics.PreferredBackBufferWidth = 1280;//1280x800 is default widescreen dimensions
                graphics.PreferredBackBufferHeight = 800;
            }
            else
            {
                graphics.PreferredBackBufferWidth = 1024;//1024x768 is default fullscreen dimensions
                graphics.PreferredBackBufferHeight = 768;
            }
			Zero = Vector2.Zero;
			LightCenter = new Vector2(8, 6);

			timeTrialTimes = new int[9];// index 0-8 for levels 010, ..., 110
			timeTrialTimes[0] = 800;
			timeTrialTimes[1] = 1000;
			timeTrialTimes[2] = 1500;
			timeTrialTimes[3] = 1600;
			timeTrialTimes[4] = 2500;
			timeTrialTimes[5] = 2000;
			timeTrialTimes[6] = 4000;
			timeTrialTimes[7] = 3800;
			timeTrialTimes[8] = 6000;
		}

		protected override void Initialize()
		{
			base.Initialize();
			Input.Initialize(ref tempInput);

			// Both targets match the back buffer size, so the full-screen draws at Vector2.Zero
			// cover them exactly.
			Stage1RenderTarget = new RenderTarget2D(this.GraphicsDevice, TheFactory.graphics.GraphicsDevice.PresentationParameters.BackBufferWidth, TheFactory.graphics.GraphicsDevice.PresentationParameters.BackBufferHeight, 1, SurfaceFormat.Color);
			Stage2RenderTarget = new RenderTarget2D(this.GraphicsDevice, TheFactory.graphics.GraphicsDevice.PresentationParameters.BackBufferWidth, TheFactory.graphics.GraphicsDevice.PresentationParameters.BackBufferHeight, 1, SurfaceFormat.Color);
			ShaderTexture = new Texture2D(TheFactory.graphics.GraphicsDevice, Stage1RenderTarget.Width, Stage1RenderTarget.Height, 1, TextureUsage.None, Stage1RenderTarget.Format);
			// Keeps the target that is current at startup, so Draw can switch back to it after the
			// shader stages.
			temp = (RenderTarget2D)TheFactory.graphics.GraphicsDevice.GetRenderTarget(0);

			audio = new AudioEngine(".\\Content\\XBoxTheFactory.xgs");
			wave = new WaveBank(audio, ".\\Content\\XBoxWaveBank.xwb");
			sound = new SoundBank(audio, ".\\Content\\XBoxSoundBank.xsb");
			Music = audio.GetCategory("Music");
			Default = audio.GetCategory("Default");
			MusicCue = sound.GetCue("Music Cue");
			MainMenuCue = sound.GetCue("Main Menu");
			DeactivateCue = sound.GetCue("Deactivate");
			ActivateCue = sound.GetCue("Activate");
			CheckpointCue = sound.GetCue("Switch");
			ButtonDownCue = sound.GetCue("Button Down");
			ButtonUpCue = sound.GetCue("Button Up");

			gsc = new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this);
			gsc.Initialize();
			gsc.Enabled = true;
			// Gives gamer services one update before any state runs.
			gsc.Update(new GameTime());

			scores = new Scores();
			scores.highestLevel = 0;
			scores.advanced_complete = new bool[10];//0-9 cover 10 levels for normal and advanced and timetrial
			scores.time_trial = new int[10];
			for (int i = 0; i < 10; ++i)
			{
				scores.advanced_complete[i] = false;
				// A time of -1 marks a level with no recorded time trial.
				scores.time_trial[i] = -1;
			}


			
			//this has kind of lost its use!
			gameStack.Push(mainMenuState);
			MainMenuCue.Play();
			// Initialize is called after Push so it runs on the state that is now on top.
			gameStack.Peek().Initialize();

			
			// Started last, after the cues it plays and the sound bank are set up.
			audioThread = new Thread(new ThreadStart(audioProcess));
			audioThread.Start();
		}

		#region threaded asset loading
		//XNA seems to run off the main thread only and it sits around doing nothing when it
		//can be splitting up the work (at least is seems to be).  So loading a level is now
		//a thread pushed off to another hardware thread.
		Thread continueLoadingThread;
		Thread audioThread;

		protected override void LoadContent()
		{
			// Create a new SpriteBatch, which can be used to draw textures.
			spriteBatch = new SpriteBatch(GraphicsDevice);

			tempInput = Content.Load<Texture2D>("glowingTargetCursor");
			splashImage = Content.Load<Texture2D>("anim_look_think");
			Console = Content.Load<SpriteFont>("ConsoleFont");
			Error = Content.Load<SpriteFont>("ErrorFont");

			//tell it to load only the single main menu right now & MCoreAffinity stuff
			continueLoadingThread = new Thread(new ThreadStart(loadOther));
			continueLoadingThread.Start();
		}

		/// <summary>
		/// Each state sets its own loaded flag when its content is in, and Update waits on those
		/// flags before pushing that state.
		/// </summary>
		void loadOther()//thread, load the game states
		{
			// Keeps this loading work on a different hardware thread from the audio thread.
			Thread.CurrentThread.SetProcessorAffinity(5);

			creditsState.LoadContent(Content);
			mainMenuState.LoadContent(Content);

			darkLightEffect = Content.Load<Effect>("DarkLightEffect");
			blurEffect = Content.Load<Effect>("BlurEffect");

			inGameState.LoadContent(Content);
			inGameMenu.LoadContent(Content);
		}
		#endregion

		protected override void UnloadContent()
		{
			//just get rid of everything since we need the space in memory
			Content.Unload();
		}

		void audioProcess()//threaded audio stuff
		{
			Thread.CurrentThread.SetProcessorAffinity(4);

			while (true)
			{
				// The audio thread clears each flag after it sees it, so each request plays once;
				// a request set again before the clear is lost.
				if (GameState.nextTrack == true)
				{
					GameState.nextTrack = false;
					lock (musicCueLock)
					{
						MusicCue.Stop(AudioStopOptions.Immediate);
						// A stopped cue cannot be played again, so a new cue is fetched for each play.
						MusicCue = sound.GetCue("Music Cue");
						MusicCue.Play();
					}
				}
				if (GameState.playElevatorStopSound == true)
				{
					DeactivateCue = sound.GetCue("Deactivate");
					DeactivateCue.Play();
					GameState.playElevatorStopSound = false;
				}
				if (GameState.playElevatorStartSound == true)
				{
					ActivateCue = sound.GetCue("Activate");
					ActivateCue.Play();
					GameState.playElevatorStartSound = false;
				}
				if (GameState.playSwitchSound == true)
				{
					CheckpointCue = sound.GetCue("Switch");
					CheckpointCue.Play();
					GameState.playSwitchSound = false;
				}
				if (GameState.playButtonDownSound == true)
				{
					ButtonDownCue = sound.GetCue("Button Down");
					ButtonDownCue.Play();
					GameState.playButtonDownSound = false;
				}
				if (GameState.playButtonUpSound == true)
				{
					ButtonUpCue = sound.GetCue("Button Up");
					ButtonUpCue.Play();
					GameState.playButtonUpSound = false;
				}
				// Sleep(0) only yields, so this loop spins without a pause.
				Thread.Sleep(0);
			}
		}


		protected override void Update(GameTime gameTime)
		{
			audio.Update();
			gsc.Update(gameTime);

			//so you can't level like this, we need to queue a statechange
			// Allows the game to exit
			if (!onSplash)
			{
				Input.Update();
				gameStack.Peek().Update();

				// A popThis with the main menu on top closes the game.
				if (GameState.popAll || (GameState.popThis && gameStack.Peek() == mainMenuState))
				{
					this.Exit();
				}
				if (GameState.pushCredits)
				{
					// Blocks the game thread until the loader thread has finished the credits
					// content.
					while (creditsState.loaded == false)
					{
						Thread.Sleep(0);
					}
					GameState.pushCredits = false;
					gameStack.Push(creditsState);
					gameStack.Peek().Initialize();
				}
				if (GameState.pushNext)
				{

					// Stops and disposes the menu music and fetches a new cue so it can play again
					// when the player comes back.
					if (gameStack.Peek() is MainMenuState)//add a ingamestate to the stack
					{
						GameState.pushNext = false;
						MainMenuCue.Stop(AudioStopOptions.Immediate);
						MainMenuCue.Dispose();
						MainMenuCue = sound.GetCue("Main Menu");
						lock (musicCueLock)
						{
							MusicCue.Play();
						}

						// Waits for the loader thread, since inGameState may still be loading.
						while (inGameState.loaded == false)
						{
							Thread.Sleep(0);
						}
						gameStack.Push(inGameState);
						gameStack.Peek().Initialize();

					}
					else if (gameStack.Peek() is InGameState)//ingame state only add the ingame menu state
					{

						while (inGameMenu.loaded == false)
						{
							Thread.Sleep(0);
						}
						GameState.pushNext = false;
						gameStack.Push(inGameMenu);
						gameStack.Peek().Initialize();

					}
				}
				if (GameState.popThis)
				{
					GameState.popThis = false;
					// Music is reset only when leaving the level itself, not the pause menu above
					// it.
					if (gameStack.Peek() is InGameState)
					{
						lock (musicCueLock)
						{
							MusicCue.Stop(AudioStopOptions.Immediate);
							MusicCue.Dispose();
							MusicCue = sound.GetCue("Music Cue");
						}
					}
					gameStack.Pop();
				}
				if (GameState.popToMainMenu)
				{
					GameState.popToMainMenu = false;
					// Two pops remove the pause menu and the level, which leaves the main menu;
					// this needs at least three states on the stack.
					gameStack.Pop();
					gameStack.Pop();
					inGameState.UnloadAll();
					lock (musicCueLock)
					{
						MusicCue.Stop(AudioStopOptions.Immediate);
						MusicCue.Dispose();
						MusicCue = sound.GetCue("Music Cue");
					}
					MainMenuCue.Play();
				}

				base.Update(gameTime);
			}
			else//display splash screen if loading
			{
				if (mainMenuState.loaded == true)
				{
					// On the first frame the menu is loaded the timer is set to 254 so the fade
					// starts from full brightness.
					if (old_menuLoaded == false)//force this to trip when we load!
						transition_timer = 254;
					transition_timer -= 2;//fade out the loading screen

					if (transition_timer <= 0)
					{
						onSplash = false;
					}
				}
				old_menuLoaded = mainMenuState.loaded;

			}

		}

		protected override void Draw(GameTime gameTime)
		{
			if (!onSplash)
			{
				//what gamestate is being rendered?
				if (gameStack.Peek() == inGameState)
				{
					//This is some fancy magic for the elevator light blinking, make this a function call maybe in game state?
					InGameState.elevatorBlinker += 0.0706f;
					elevatorLightSin = (float)Math.Sin(InGameState.elevatorBlinker);

					//the 8 and 6 constants of LightCenter offset the light from the elevator decal
					Vector2.Add(ref InGameState.decalList[0].decalDestination, ref LightCenter, out ElevLightPosition);//the elevator light position .. for now

					//stage 1
					graphics.GraphicsDevice.SetRenderTarget(0, Stage1RenderTarget);
					graphics.GraphicsDevice.Clear(Color.Black);

					inGameState.DrawBackground(ref spriteBatch);

					//draw stage two to a temp  (shadow) first
					TheFactory.graphics.GraphicsDevice.SetRenderTarget(0, Stage2RenderTarget);

					//we should put the background into a darkness-light texture....
					ShaderTexture = Stage1RenderTarget.GetTexture();//not sure this matters, as long as we quickly draw the stage1 target it shouldn't matter

					//blur blur
					spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
					blurEffect.Begin(); //{Another Shader}
					blurEffect.CurrentTechnique.Passes[0].Begin();

					spriteBatch.Draw(ShaderTexture, Vector2.Zero, Color.White);

					blurEffect.CurrentTechnique.Passes[0].End();
					blurEffect.End();
					spriteBatch.End();

					//draw the game CONSTRUCT after
					inGameState.Draw(ref spriteBatch);


					//back to stage 1
					graphics.GraphicsDevice.SetRenderTarget(0, Stage1RenderTarget);






					// With the target switched back to stage 1, the stage 2 result is lit and
					// drawn into stage 1.
					ShaderTexture = Stage2RenderTarget.GetTexture();
					//set the light and darkness???/effect parameters
					darkLightEffect.Parameters["ElevLightPosition"].SetValue(ElevLightPosition);
					// A sine makes the radius swing between -22 and 22.
					darkLightEffect.Parameters["ElevLightRadius"].SetValue(elevatorLightSin * 22f);//light focal point of elevator

                    //mod for dark version where player/NPC's act as virtual torches
					if (InGameState.AmbientLight != 1f)
					{
                      darkLightEffect.Parameters["LightPosition1"].SetValue(InGameState.entityList[0].center);
                      darkLightEffect.Parameters["LightRadius1"].SetValue(   InGameState.entityList[0].lightRange);
                      darkLightEffect.Parameters["LightPosition2"].SetValue(InGameState.entityList[1].center);
                      darkLightEffect.Parameters["LightRadius2"].SetValue(InGameState.entityList[1].lightRange);

                      spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
                      darkLightEffect.Begin();//{Some Dumb Shader}
                      darkLightEffect.CurrentTechnique.Passes[0].Begin();
                      spriteBatch.Draw(ShaderTexture, Vector2.Zero, Color.White);
                      spriteBatch.End();
                      darkLightEffect.CurrentTechnique.Passes[0].End();
                      darkLightEffect.End();
					}
					else //use ambient light version
					{
						spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
						darkLightEffect.Begin();
						darkLightEffect.CurrentTechnique.Passes[1].Begin();
						spriteBatch.Draw(ShaderTexture, Vector2.Zero, Color.White);
						spriteBatch.End();
						darkLightEffect.CurrentTechnique.Passes[1].End();
						darkLightEffect.End();
					}
					





					//back to back buffer
					graphics.GraphicsDevice.SetRenderTarget(0, temp);

					ShaderTexture = Stage1RenderTarget.GetTexture();

					//change
					spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
					spriteBatch.Draw(ShaderTexture, Vector2.Zero, Color.White);
					spriteBatch.End();

					//really would like to fade to alpha so i could fade to the background in stage 1, anyways try this custom shader!
					spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Immediate, SaveStateMode.None);
					darkLightEffect.Begin();//{Another Shader}
					darkLightEffect.CurrentTechnique.Passes[2].Begin();
					spriteBatch.Draw(ShaderTexture, Vector2.Zero, Color.White);
					spriteBatch.End();
					darkLightEffect.CurrentTechnique.Passes[2].End();
					darkLightEffect.End();






					// PostDraw goes last, straight onto the back buffer, so none of the shader
					// passes touch it.
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
					inGameState.PostDraw(ref spriteBatch);
					spriteBatch.End();

				}
				else
				{
					GraphicsDevice.Clear(Color.Black);
					gameStack.Peek().Draw(ref spriteBatch);
				}

				base.Draw(gameTime);
			}
			else
			{
                GraphicsDevice.Clear(Color.Black);
				// Draw the sprite.
				spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
                // The same byte sets colour and alpha, so the image and text fade out together.
                spriteBatch.Draw(splashImage, new Vector2(0, 300), new Color(transition_timer, transition_timer, transition_timer, transition_timer));
				spriteBatch.DrawString(Console, "Loading...", new Vector2(400, 400), new Color(transition_timer, transition_timer, transition_timer, transition_timer));

				spriteBatch.End();
			}
		}

        public static bool isWidescreen= true;

		protected override void Dispose(bool disposing) //just try to kill the audio thread XD
		{
			// Abort stops the endless audio loop, which would otherwise never end.
			audioThread.Abort();
			base.Dispose(disposing);
		}

		#region GamerServices
        public static Microsoft.Xna.Framework.Storage.StorageDevice device;
		public static GamerServicesComponent gsc;
		#endregion
	}
}
