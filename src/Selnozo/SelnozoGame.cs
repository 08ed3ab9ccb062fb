using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Selnozo.Source.Utils;
using Selnozo.Source.Controller;
using Selnozo.Source.Screens;
using Selnozo.Source.Model.Engine;

namespace Selnozo
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    internal class SelnozoGame : Game
    {
        /// <summary>
        /// Other classes load assets through SelnozoGame.Content. It is assigned in the constructor,
        /// so it is null before the game object exists.
        /// </summary>
        public static ContentManager Content;
        /// <summary>
        /// Stays null until LoadContent creates it. Device resets resize this instance rather than
        /// replacing it.
        /// </summary>
        public static RelativeSpriteBatch SpriteBatch = null;

        public static StorageDeviceManager StorageManager = null;
        public static InputState InputHelper;
        
        /// <summary>
        /// Shared by marbles, cheer messages and RandomBetween. It is null until the constructor
        /// runs.
        /// </summary>
        public static Random Rand = null;

        /// <summary>
        /// StartExiting sets this flag, and the next Update clears it and calls Exit. Update and
        /// Draw also check it so input and drawing stop in the meantime.
        /// </summary>
        public static bool ExitOnNextTick = false;

        // True if the application has been closed
        public static bool ExitingApp = false;

        private GraphicsDeviceManager graphics;
        private ScreenManager screenManager;

        public ScreenManager ScreenManager
        {
            get
            {
                return screenManager;
            }
        }

        /// <summary>
        /// Initialization Method for the Application
        /// </summary>
        public SelnozoGame()
        {
            // Assigned first so static helpers such as StartExiting can reach this instance
            // through Program.Game.
            Program.Game = this;
            // Update runs with variable elapsed times, so animations scale their movement by
            // ElapsedGameTime rather than counting frames.
            IsFixedTimeStep = false;

            // Asset paths such as "Textures/..." resolve relative to this folder.
            base.Content.RootDirectory = "Content";

            Content = base.Content;

            // Seeding from the clock gives a different sequence on each run.
            Rand = new Random((int)DateTime.Now.Ticks);
            graphics = new GraphicsDeviceManager(this);

            // We subscribe to the device reset event, so that In the event that out graphics device
            // is reset, at the time that it reseeds, we can update our SpriteBatch
            graphics.DeviceReset += new EventHandler<EventArgs>(OnGraphicsComponentDeviceReset);

            // Set the base screen size
            this.graphics.PreferredBackBufferWidth = 1280;
            this.graphics.PreferredBackBufferHeight = 720;

            // Since for a 2D game the architecture is based on update and render
            // and the required CPU usage is quite low
            this.graphics.SynchronizeWithVerticalRetrace = true;

            // Add the gamer services component
            try
            {
                // Any exception from creating or adding the component is swallowed, so the game
                // still starts without gamer services.
                GamerServicesComponent gsComponent = new GamerServicesComponent(this);
                Components.Add(gsComponent);
            }
            catch (Exception e) { e.ToString(); }

            // We initilize the storage device manager, setting its related flags and
            // events, and adding it to the component list.
            StorageManager = new StorageDeviceManager(this);
            this.Components.Add(StorageManager);
            // A device disconnect starts the prompt chain handled below.
            StorageManager.DeviceDisconnected += new EventHandler<StorageDeviceEventArgs>(OnStorageDeviceDisconnected);

            // Input Utilitiy that determines the current gamestate, etc.
            InputHelper = new InputState();

            // Initialize and start the screen manager component
            screenManager = new ScreenManager(this);
            this.Components.Add(screenManager);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // These run before base.Initialize because base.Initialize calls LoadContent, and
            // LoadContent relies on Sound being initialised.
            GameSettingsManager.Initialize();
            Sound.Initialize();
            Source.Model.HighScores.HighScoreManager.Initialize();
            CampaignProgressManager.Initialize();

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // This is the GraphicsDeviceManager created in the constructor, which registers itself
            // as the device service.
            IGraphicsDeviceService graphicsService = 
                (IGraphicsDeviceService)Services.GetService(typeof(IGraphicsDeviceService));

            SpriteBatch = new RelativeSpriteBatch(graphicsService.GraphicsDevice);

            // The animation brackets the loading of sound and static screen content. The splash
            // screen is added only after it stops.
            ApplicationLoadingAnimation loadingAnimation = new ApplicationLoadingAnimation();

            // Play the intro animation
            loadingAnimation.Start();

            Sound.LoadContent();
            ScreenManager.LoadStaticContent();

            // Indicate the game has loaded the minimum amout of resources
            // the start up screens need to run.
            base.LoadContent();

            // Wait for the intro animation to complete
            loadingAnimation.Stop(); 

            // Start at the splash screen, and the manager will go
            // to the main menus as needed.
            screenManager.AddScreen(screenManager.SplashScreen, null);
        }

        /// <summary>
        /// Performa a check to see if the game is in trial mode.
        /// If it is in trial mode it shortes the screens and frees the game from saving certain games.
        /// </summary>
        public static bool IsTrialMode()
        {
            // If querying the guide throws, the game is treated as the full version, so OnExiting
            // still saves.
            bool isGameInTrialMode = false;

            try
            {
                isGameInTrialMode = Guide.IsTrialMode;
            }
            catch (Exception e) 
            { 
                e.ToString();
                isGameInTrialMode = false;
            }

            return isGameInTrialMode;
        }

        /// <summary>
        /// Begins the process of exiting the application and advises all the other parts of the game
        /// </summary>
        public static void StartExiting()
        {
            // This does not exit immediately. Exit happens on the next Update, and until then Draw
            // only clears to black.
            ExitOnNextTick = true;
            Program.Game.GraphicsDevice.Clear(Color.Black);
        }
        /// <summary>
        /// Create random float between two floats with formula
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static float RandomBetween(float min, float max)
        {
            // NextDouble is in [0,1), so the result is in [min, max). For example, min 2, max 5
            // and NextDouble 0.5 give 3.5.
            return min + (float)Rand.NextDouble() * (max - min);
        }


        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // If the time has come to exit the game then do it
            if (ExitOnNextTick)
            {
                // ExitingApp stays set from here on, while the tick flag is cleared so Exit is
                // called only once.
                ExitingApp = true;
                SelnozoGame.ExitOnNextTick = false;
                Program.Game.Exit();
            }

            base.Update(gameTime);

            // Input stops updating once exiting has begun.
            if (!ExitingApp && !ExitOnNextTick)
            {
                InputHelper.Update(gameTime);
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // The screen is cleared every frame, so while exiting the player sees plain black
            // instead of the last frame.
            graphics.GraphicsDevice.Clear(Color.Black);

            // Reset states 
            if (ExitingApp || ExitOnNextTick)
            {
                return;
            }

            base.Draw(gameTime);
        }

        #region nk
        protected override void OnExiting(Object sender, ExitingEventArgs args)
        {
            // Save the games state 
            if (!IsTrialMode())
            {
                // Trial builds never save on exit.
                PersistentGameData.SaveData();
            }

            base.OnExiting(sender, args);
        }

        private void OnStorageDeviceDisconnected(object sender, StorageDeviceEventArgs arg)
        {
            // When the storage device is disconnected, we want to display a message
            // allowing the player to prompt for a new device and continue their game
            arg.EventResponse = StorageDeviceSelectorEventResponse.Prompt;
            // The handler removes itself when the prompt closes, so it runs once per disconnect.
            StorageManager.DevicePromptClosed += new EventHandler<StorageDevicePromptEventArgs>(OnStorageDeviceReselectPromptClosed);
        }

        /// <summary>
        /// Invoked when the user has responded to whether to reselect a storage divice.
        /// </summary>
        /// <param name="sender"></param>
        ///<param name="arg"></param>
        void OnStorageDeviceReselectPromptClosed(object sender, StorageDevicePromptEventArgs arg)
        {
            // Removing a newly created delegate works because delegates compare equal by target
            // and method.
            StorageManager.DevicePromptClosed -= new EventHandler<StorageDevicePromptEventArgs>(OnStorageDeviceReselectPromptClosed);
            // If the player declines, no further handlers are attached and no device is selected.
            if (arg.PromptForDevice)
            {
                // Storage device selected, now we add a loading screen to load up our stuff
                StorageManager.DeviceSelected += new EventHandler(OnStorageDeviceSelected);
                // These two handlers are attached as a pair, and whichever fires detaches both, so
                // only one of them runs per prompt.
                StorageManager.DeviceSelectorCanceled += new EventHandler<StorageDeviceEventArgs>(OnStorageDeviceSelectorCanceled);
                StorageManager.PromptForDevice();
            }
        }

        /// <summary>
        /// Invoked when the user successfully selects an option from the storage Device selection prompt.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        void OnStorageDeviceSelected(object sender, EventArgs arg)
        {
            StorageManager.DeviceSelected -= new EventHandler(OnStorageDeviceSelected);
            StorageManager.DeviceSelectorCanceled -= new EventHandler<StorageDeviceEventArgs>(OnStorageDeviceSelectorCanceled);
            this.screenManager.LoadingScreen.NextScreen = null;
            this.screenManager.AddScreen(this.screenManager.LoadingScreen, null);
        }

        /// <summary>
        /// Invoked when the user cancels the storage device selection prompt.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        void OnStorageDeviceSelectorCanceled(object sender, StorageDeviceEventArgs arg)
        {
            // Both handlers are detached here as well, so a later selection does not trigger the
            // loading screen.
            StorageManager.DeviceSelected -= new EventHandler(OnStorageDeviceSelected);
            StorageManager.DeviceSelectorCanceled -= new EventHandler<StorageDeviceEventArgs>(OnStorageDeviceSelectorCanceled);

            // Prompt the user when we are ready, don't do this now.
            arg.EventResponse = StorageDeviceSelectorEventResponse.None;
        }

        /// <summary>
        /// Alt combo pressed
        /// </summary>
        /// <param name="state"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static bool AltComboPressed(KeyboardState state, Keys key)
        {
            // True only when the key and at least one Alt key are held together.
            return state.IsKeyDown(key) && (state.IsKeyDown(Keys.LeftAlt) || state.IsKeyDown(Keys.RightAlt));
        }

        private void OnGraphicsComponentDeviceReset(object sender, EventArgs e)
        {
            // Keeps the sprite batch in step with the new device after a reset.
            SpriteBatch.Resize();
        }

        #endregion
    }
}
