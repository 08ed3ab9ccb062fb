using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using Selnozo.Source.Model;
using Selnozo.Source.Model.Awards;
using Selnozo.Source.Model.Engine;
using Selnozo.Source.Model.HighScores;
using Selnozo.Source.Model.LevelManager;
using Selnozo.Source.Screens.NavigationBar;
using Selnozo.Source.View;

using Dx = Selnozo.SelnozoGame;

namespace Selnozo.Source.Screens {
    #region [static] Screen manager class
    /// <summary>
    /// Owns the screen stack. The list runs bottom to top, so the last entry is the topmost screen.
    /// Each screen is one long-lived instance created here and added again whenever it is shown, so
    /// AddScreen resets its per-show state.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        // Seconds between two promo screens in trial mode
        private const double PromoInterval = 200d;
        // Milliseconds between two rich presence updates
        private const double PresenceUpdateInterval = 30000d;

        // Holds all screens
        private List<GameScreen> screens = new List<GameScreen>();
        // Used for getting the state of the screens
        private List<GameScreen> screensToUpdate = new List<GameScreen>();
        // Navigation bar
        private NavigationBar.NavigationBar navigationBar = new NavigationBar.NavigationBar();

        // Backgrounds
        private StaticBackgroundRenderer backgroundRenderer = new StaticBackgroundRenderer();

        // Fonts shared by all screens
        private static SpriteFont screenTitleFont;
        /// <summary>
        /// These fonts are static and loaded only by LoadStaticContent, so they and their accessors
        /// return null until it has run.
        /// </summary>
        private static SpriteFont menuItemsFont;
        private static SpriteFont menuItemsRolloverTextFont;

        // Blank texture used for fading
        private static Texture2D blankTexture;

        #region Screens

        // This screen is always displayed first (if it is registered on ScreenManager) 
        private SplashScreen splashScreen = new SplashScreen();

        // This screen holds the background picture and logo texture.
        private BackgroundScreen backgroundScreen = new BackgroundScreen();
        
        // Main menu screen
        private MainMenuScreen mainMenuScreen = new MainMenuScreen();
        // Stage selection screen
        private SelectStageScreen selectStageScreen = new SelectStageScreen();
        // Options screen
        private OptionsMenuScreen optionsScreen = new OptionsMenuScreen();
        // GamePlay screen
        private GamePlayScreen gameplayScreen = new GamePlayScreen();
        // InGame screen
        private InGameMenuScreen ingameMenuScreen = new InGameMenuScreen();
        // Controls screen
        private ControlsScreen controlsScreen = new ControlsScreen();
        // Credits screen
        private CreditsScreen creditsScreen = new CreditsScreen();
        // HighScores screen
        private HighScoresScreen highScoresScreen = new HighScoresScreen();
        // Help Screen
        private HelpScreen helpScreen = new HelpScreen();
        // Sound Options screen
        private SoundOptionsScreen soundOptionsScreen = new SoundOptionsScreen();
        // Exit confirmation menu
        private ExitConfirmationScreen exitConfirmationScreen =
            new ExitConfirmationScreen();
        // Controller disconnected screen
        private ControllerDisconnectedScreen controllerDisconnectedScreen =
            new ControllerDisconnectedScreen();

        // The trial version promo screen
        private PromoScreen promoScreen = new PromoScreen();
        
        // Some screens may need to load content while a loading screen is display
        // over them. This screen is the loading screen
        private LoadingScreen loadingScreen = new LoadingScreen();

        // Saving Screen
        private SavingScreen savingScreen = new SavingScreen();

        // Marketplace is unavailable
        private PurchaseNotAllowedScreen purchaseNotAllowedScreen =
            new PurchaseNotAllowedScreen();

        // Signin status has changed
        private SignInStatusChangedScreen signInStatusChangedScreen =
            new SignInStatusChangedScreen();

        // Online privilege is required to submit the score
        private SignInToLiveRequiredScreen signInToLiveRequiredScreen =
            new SignInToLiveRequiredScreen();

        // Awards screen.
        private AwardsScreen awardsScreen = new AwardsScreen();

        #endregion
    
        // The currently active player index
        private PlayerIndex? activePlayerIndex = null;

        // Elapsed time since the last time we attempted to update rich presence
        private double elapsedPresenceUpdateTime = PresenceUpdateInterval;

        // Whether or not to trace the active screens
        private bool traceEnabled;

        // Elapsed time since the last promo screen was added
        private double elapsedTrialModeTime = 0;

        // The awards component throughout the game
        private AwardsComponent awardsComponent = null;
        #endregion

        #region Properties

        /// <summary>
        /// Null means no controller is bound. AddScreen sets it from any non-null controlling
        /// player and clears it for the main menu, and the sign-in handlers clear it too. Award
        /// calls are ignored while it is null.
        /// </summary>
        public PlayerIndex? ActivePlayer
        {
            get { return activePlayerIndex; }
            set { activePlayerIndex = value; }
        }

        public NavigationBar.NavigationBar NavigationBar
        {
            get { return navigationBar; }
        }

        public AwardsComponent Awards
        {
            get { return awardsComponent; }
        }

        public SplashScreen SplashScreen
        {
            get { return splashScreen; }
        }

        public BackgroundScreen BackgroundScreen
        {
            get { return backgroundScreen; }
        }

        public MainMenuScreen MainMenuScreen
        {
            get { return mainMenuScreen; }
        }

        public SelectStageScreen SelectStageScreen
        {
            get { return selectStageScreen; }
        }

        public OptionsMenuScreen OptionsScreen
        {
            get { return optionsScreen; }
        }

        public SoundOptionsScreen SoundOptionsScreen
        {
            get { return soundOptionsScreen; }
        }

        public GamePlayScreen GamePlayScreen
        {
            get { return gameplayScreen; }
        }

        public InGameMenuScreen InGameMenuScreen
        {
            get { return ingameMenuScreen; }
        }

        public ControlsScreen ControlsScreen
        {
            get { return controlsScreen; }
        }

        public CreditsScreen CreditsScreen
        {
            get { return creditsScreen; }
        }

        public HighScoresScreen HighScoresScreen
        {
            get { return highScoresScreen; }
        }

        public HelpScreen HelpScreen
        {
            get { return helpScreen; }
        }

        public ExitConfirmationScreen ExitConfirmationScreen
        {
            get { return exitConfirmationScreen; }
        }

        public ControllerDisconnectedScreen ControllerDisconnectedScreen
        {
            get { return controllerDisconnectedScreen; }
        }

        public PromoScreen PromoScreen
        {
            get { return promoScreen; }
        }

        public LoadingScreen LoadingScreen
        {
            get { return loadingScreen; }
        }

        public SavingScreen SavingScreen
        {
            get { return savingScreen; }
        }

        public PurchaseNotAllowedScreen PurchaseNotAllowedScreen
        {
            get { return purchaseNotAllowedScreen; }
        }

        public SignInStatusChangedScreen SignInStatusChangedScreen
        {
            get { return signInStatusChangedScreen; }
        }

        public SignInToLiveRequiredScreen SignInToLiveRequiredScreen
        {
            get { return signInToLiveRequiredScreen; }
        }

        public AwardsScreen AwardsScreen
        {
            get { return awardsScreen; }
        }

        /// <summary>
        /// This batch is shared across the game. Draw composes the whole frame into its
        /// FullScreenRenderTarget.
        /// </summary>
        public RelativeSpriteBatch SpriteBatch
        {
            get { return Selnozo.SelnozoGame.SpriteBatch; }
        }


        // Accessors for loaded fonts
        public SpriteFont ScreenTitleFont
        {
            get { return screenTitleFont; }
        }

        public SpriteFont MenuItemFont
        {
            get { return menuItemsFont; }
        }

        public SpriteFont MenuRolloverFont
        {
            get { return menuItemsRolloverTextFont; }
        }

        // Accessor for trace flag
        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        #endregion

        /// <summary>
        /// The awards go into a component that is registered on the game, so it runs alongside this
        /// manager. AddAwardProgress and UnlockAward match the Name strings exactly, so renaming
        /// one breaks every caller that still passes the old text.
        /// </summary>
        public ScreenManager(Game game) : base(game)
        {
            awardsComponent = new AwardsComponent(game);
            game.Components.Add(awardsComponent);

            awardsComponent.Awards.Add(new Award
            {
                Name = "Me not n00b",
                Description = "Break 100 marbles in any game mode",
                TextureAssetName = "Textures/Screens/Awards/award_1",
                LockedTextureAssetName = "Textures/Screens/Awards/award_1_locked",
                ProgressNeeded = 100,
                ProgressIncrement = 38
            });
            awardsComponent.Awards.Add(new Award
            {
                Name = "Take the red pill",
                Description = "Complete the first stage of Campaign mode",
                TextureAssetName = "Textures/Screens/Awards/award_2",
                LockedTextureAssetName = "Textures/Screens/Awards/award_2_locked",
            });
            awardsComponent.Awards.Add(new Award
            {
                Name = "Anabolicious",
                Description = "Earn 300 Power-Ups in any game mode",
                TextureAssetName = "Textures/Screens/Awards/award_3",
                LockedTextureAssetName = "Textures/Screens/Awards/award_3_locked",
                ProgressNeeded = 300,
                ProgressIncrement = 40
            });
            awardsComponent.Awards.Add(new Award
            {
                Name = "Another brick off the wall",
                Description = "Break 1,000 Blocker marbles in any game mode",
                TextureAssetName = "Textures/Screens/Awards/award_4",
                LockedTextureAssetName = "Textures/Screens/Awards/award_4_locked",
                ProgressNeeded = 1000,
                ProgressIncrement = 40
            });
            awardsComponent.Awards.Add(new Award
            {
                Name = "Serious Pam",
                Description = "Survive for 30 minutes in Arcade mode",
                TextureAssetName = "Textures/Screens/Awards/award_5",
                LockedTextureAssetName = "Textures/Screens/Awards/award_5_locked",
            });
            awardsComponent.Awards.Add(new Award
            {
                Name = "Captain Darwin",
                Description = "Survive for 60 minutes in Survival mode",
                TextureAssetName = "Textures/Screens/Awards/award_6",
                LockedTextureAssetName = "Textures/Screens/Awards/award_6_locked",
            });
            awardsComponent.Awards.Add(new Award
            {
                Name = "New way to say hooray",
                Description = "Break 100,000 marbles in any game mode",
                TextureAssetName = "Textures/Screens/Awards/award_7",
                LockedTextureAssetName = "Textures/Screens/Awards/award_7_locked",
                ProgressNeeded = 100000,
                ProgressIncrement = 2000
            });
            awardsComponent.Awards.Add(new Award
            {
                Name = "Friends call me Puffy",
                Description = "Earn 99 lives in Campaign mode",
                TextureAssetName = "Textures/Screens/Awards/award_8",
                LockedTextureAssetName = "Textures/Screens/Awards/award_8_locked",
                ProgressNeeded = 99,
                ProgressIncrement = 3
            });
        }


        #region Initialization
        /// <summary>
        /// Called when the ScreenManager is first constructed.
        /// </summary>
        public override void Initialize()
        {
            // The sign-in events are static, so once the handlers are attached they keep this
            // manager referenced for the rest of the run.
            base.Initialize();

            // Register signed out/in event handlers.
            SignedInGamer.SignedIn += OnPlayerSignedIn;
            SignedInGamer.SignedOut += OnPlayerSignedOut;
        }

        /// <summary>
        /// Called when the ScreenManager is needs to (re)load one or more resources.
        /// </summary>
        protected override void LoadContent()
        {
            // Tell all screens to re-load their resources.
            ReloadContent();
        }

        /// <summary>
        /// Load all resources for each screen.
        /// </summary>
        public void ReloadContent()
        {
            // A screen instance gets its per-instance content only if it is listed here.
            base.LoadContent();

            mainMenuScreen.LoadScreenContent();
            optionsScreen.LoadScreenContent();
            highScoresScreen.LoadScreenContent();
            awardsScreen.LoadScreenContent();

            backgroundScreen.LoadScreenContent();
            controllerDisconnectedScreen.LoadScreenContent();
            controlsScreen.LoadScreenContent();
            creditsScreen.LoadScreenContent();
            exitConfirmationScreen.LoadScreenContent();
            gameplayScreen.LoadScreenContent();
            helpScreen.LoadScreenContent();
            ingameMenuScreen.LoadScreenContent();
            loadingScreen.LoadScreenContent();
            promoScreen.LoadScreenContent();
            purchaseNotAllowedScreen.LoadScreenContent();
            savingScreen.LoadScreenContent();
            selectStageScreen.LoadScreenContent();
            soundOptionsScreen.LoadScreenContent();
            splashScreen.LoadScreenContent();
            
        }

        /// <summary>
        /// Load static resources.
        /// </summary>
        public static void LoadStaticContent()
        {
            // Load fonts
            screenTitleFont = Dx.Content.Load<SpriteFont>("Textures/Fonts/ScreenTitleFont");
            menuItemsFont = Dx.Content.Load<SpriteFont>("Textures/Fonts/MenuItemFont");
            menuItemsRolloverTextFont = Dx.Content.Load<SpriteFont>("Textures/Fonts/MenuRolloverFont");
            // Load blank texture
            blankTexture = Dx.Content.Load<Texture2D>("Textures/Screens/blank");

            // Class-level content for screens and helpers is loaded once here and shared by every
            // instance.
            GamePlayParametersManager.LoadContent();
            CheerMessages.LoadContent();
            LevelPopupManager.LoadContent();
            Selnozo.Source.Screens.NavigationBar.NavigationBar.LoadContent();
            StaticBackgroundLooks.LoadContent();
            StaticBackgroundRenderer.LoadContent();
            MenuScreen.LoadContent();
            MenuEntry.LoadContent();
            SoundsMenuEntry.LoadContent();
            GamePlayScreen.LoadContent();
            MenuScreen.LoadContent();
            BackgroundScreen.LoadContent();
            ControlsScreen.LoadContent();
            LoadingScreen.LoadContent();
            SavingScreen.LoadContent();
            MessageBoxScreen.LoadContent();
            SelectStageScreen.LoadContent();
            AwardsScreen.LoadContent();
            SplashScreen.LoadContent();
            CreditsScreen.LoadContent();
            HighScoresScreen.LoadContent();
            HelpScreen.LoadContent();
            ControllerDisconnectedScreen.LoadContent();
            MessageBoxScreen.LoadContent();
            PromoScreen.LoadContent();
            PurchaseNotAllowedScreen.LoadContent();
        }
        /// <summary>
        /// Called when the ScreenManager is needs to unload one or more resources.
        /// </summary>
        protected override void UnloadContent()
        {
            // Only screens currently on the stack are unloaded. Instances that are not pushed
            // right now keep their content.
            foreach (GameScreen screen in screens)
            {
                screen.UnloadScreenContent();
            }
        }

        
        #endregion

        #region Update
        /// <summary>
        /// Called each frame to update the screen manager and any screens it manages.
        /// </summary>
        /// <param name="gameTime">The current GameTime simulation value.</param>
        public override void Update(GameTime gameTime)
        {
            // Update background
            backgroundRenderer.Update(gameTime);

            // Copy any screens to the update list
            screensToUpdate.Clear();
            // Updates walk a copy, so screens that add or remove screens during their own update
            // do not disturb the walk. RemoveScreen also drops a removed screen from this copy.
            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            // When the game window is not active, every screen starts as if another screen had
            // focus, so none of them receives input.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Hidden and TransitionOff screens neither take the focus nor cover the screens
                // beneath them.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        // A screen that is still transitioning on claims the focus but gets no
                        // input, so the screens under it also get none this frame.
                        if (screen.ScreenState == ScreenState.Active)
                        {
                            screen.HandleInput(SelnozoGame.InputHelper, gameTime);
                        }
                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            if (activePlayerIndex.HasValue)
            {
                // Check to see if the controller is connected
                bool isDisconnected = SelnozoGame.InputHelper.GamePadWasDisconnected[(int)activePlayerIndex.Value];
                if (isDisconnected)
                {
                    // Passing the active index means AddScreen leaves activePlayerIndex unchanged.
                    AddScreen(ControllerDisconnectedScreen, activePlayerIndex.Value);
                    // The rest of the frame is skipped while the pad is reported disconnected, so
                    // presence, the trial timer and tracing all pause for that frame.
                    return;
                }
            }

            // Update user presence
            try
            {
                // Update persistent user presence
                elapsedPresenceUpdateTime += gameTime.ElapsedGameTime.TotalMilliseconds;

                // Update our presence mode if we have not done so in
                // the current iteration
                if (elapsedPresenceUpdateTime >= PresenceUpdateInterval)
                {
                    // The timer starts at PresenceUpdateInterval, so the first frame after startup
                    // already attempts an update. After that it tries at most once every 30,000
                    // ms.
                    if (activePlayerIndex.HasValue)
                    {
                        // The cast relies on the HasValue check above, because casting a null
                        // index would throw.
                        SignedInGamer gamer = 
                            Gamer.SignedInGamers[(PlayerIndex)activePlayerIndex];
                        // Presence is set only for the gamer bound to the active index who is
                        // signed in to Live. Local profiles and other pads are skipped.
                        if ((gamer != null) && (gamer.PlayerIndex == activePlayerIndex)
                            && (gamer.IsSignedInToLive))
                        {
                            UpdatePresence(gamer);
                        }
                    }
                    // The timer resets even when no presence was sent, so the next attempt waits a
                    // full interval. If UpdatePresence throws, this reset is skipped and the
                    // attempt repeats on the next frame.
                    elapsedPresenceUpdateTime = 0.0f;
                }
            }
            catch (Exception)
            {
                // We attempted to update presence but had an error.
                // We will continue anyway.
            }
            
            // If in trial mode
            if (SelnozoGame.IsTrialMode())
            {
                // And we are showing the gameplay screen (and not any popups)
                if (screens[screens.Count - 1] == GamePlayScreen)
                {
                    // Increment the time since last promo was shown
                    elapsedTrialModeTime += gameTime.ElapsedGameTime.TotalSeconds;
                    // If the guide is not active and the time is incremented
                    // Display the promo screen again
                    if (elapsedTrialModeTime >= PromoInterval &&
                        !Guide.IsVisible)
                    {
                        // Time accrues only while gameplay is topmost, and nothing else resets it,
                        // so it carries over between games. While the Guide is open it keeps
                        // growing, and the promo appears as soon as the Guide closes. For example,
                        // after 150 s of play the promo comes 50 s into the next stretch of
                        // gameplay. The null controlling player leaves activePlayerIndex
                        // unchanged.
                        AddScreen(PromoScreen, null);
                        elapsedTrialModeTime = 0;
                    }
                }
            }

            // If we have a surface to trace active screens, do so
            if (traceEnabled)
                TraceScreens();
        }

        /// <summary>
        /// Collects the names of the active screens.
        /// </summary>
        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);

        }
        #endregion

        #region Draw

        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The whole frame is composed off-screen and then copied to the back buffer in a
            // single draw. Clearing to transparent removes everything left from the previous
            // frame.
            this.SpriteBatch.GraphicsDevice.SetRenderTarget(
                this.SpriteBatch.FullScreenRenderTarget);
            this.SpriteBatch.GraphicsDevice.Clear(Color.Transparent);


            // The background goes first, at full opacity (255), so every screen draws over it.
            backgroundRenderer.Draw(gameTime, this.SpriteBatch, 255);

            // Make a copy of the master screen list, to avoid confusion if
            // the process of drawing one screen adds or removes others.
            GameScreen[] screens = GetScreens();

            // Screens draw in stack order, so upper screens draw over lower ones. Null slots and
            // hidden screens are skipped.
            foreach (GameScreen screen in screens)
            {
                if (screen == null || screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }


            // The navigation bar is drawn last so it stays above every screen.
            navigationBar.Draw(this.SpriteBatch);

            // Draw to the backbuffer
            this.SpriteBatch.GraphicsDevice.SetRenderTarget(null);
            // A null target returns drawing to the back buffer. The composed target is copied at
            // the origin, unscaled, with a white tint, so its colours are unchanged.
            this.SpriteBatch.Begin(SpriteSortMode.Immediate,
                BlendState.AlphaBlend);
            this.SpriteBatch.Draw(
                this.SpriteBatch.FullScreenRenderTarget,
                new Vector2(0, 0), Color.White);
            this.SpriteBatch.End();
        }
        #endregion

        #region Screen management operations

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        /// <param name="screen">The GameScreen instance to add.</param>
        /// <param name="controllingPlayer">The PlayerIndex of the player
        /// in control of the screen.</param>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer = null)
        {
            // The main menu always clears the active controller, even when a player is passed. Any
            // other screen takes over a non-null player and keeps the current one for null, so
            // popups shown with null do not unbind the player.
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            // Screen instances are reused, so this flag is cleared here. Otherwise a screen that
            // was closed earlier would still count as exiting when it is shown again.
            screen.IsExiting = false;
                        
            // Should only be in main menu
            if (screen == MainMenuScreen)
            {
                // Reset active controller to null
                activePlayerIndex = null;
            }
            else if (controllingPlayer.HasValue)
            {
                // Update active controller for other screens
                activePlayerIndex = controllingPlayer.Value;
            }

            // If the gameplay and menu are running, choose the background screen
            // based on the game mode
            SetBackgroundAnimation(screen);

            // The background is picked before the push, so it already matches when the screen
            // first draws. Show is called only once the screen is on the stack.
            screens.Add(screen);
            screen.Show();
        }

        /// <summary>
        /// Removes all screens from the screen manager, except the
        /// background screen.
        /// </summary>
        public void CloseAllScreens()
        {
            // Make a copy of the master screen list, to avoid confusion if
            // the process of drawing one screen adds or removes others.
           GameScreen[] del_screens = GetScreens();

            // This iterates a copy because RemoveScreen edits the list. The background screen is
            // kept.
            foreach (var screen in del_screens)
            {
                if (screen == BackgroundScreen)
                    continue;
                RemoveScreen(screen);
            }
        }
        
        public void RemoveScreen(GameScreen screen)
        {
            // Dropping the screen from screensToUpdate as well means a screen removed during
            // Update is not updated later in the same frame. When gameplay or the in-game menu
            // becomes topmost again, its look is restored over the menu look that a screen above
            // it had set. Any other new top screen keeps the current look.
            screens.Remove(screen);
            screensToUpdate.Remove(screen);
            if (screens.Count > 0 &&
                (screens[screens.Count - 1] == GamePlayScreen || screens[screens.Count - 1] == InGameMenuScreen))
            {
                SetBackgroundAnimation(GamePlayScreen);
            }
        }

        /// <summary>
        /// Returns the screen directly below the given screen, or null if
        /// there is none.
        /// </summary>
        public GameScreen GetParentScreen(GameScreen screen)
        {
            if (screen == null)
                return null;

            // Index 0 is the bottom of the stack, so both the bottom screen and a screen that is
            // not on the stack give null. A screen present twice resolves to its lowest
            // occurrence.
            GameScreen[] allScreens = GetScreens();

            for (int i = 0; i < allScreens.Length; i++)
            {
                if (allScreens[i] == screen)
                {
                    if (i > 0)
                        return allScreens[i - 1];
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            try
            {
                return screens.ToArray();
            }
            catch (System.Exception)
            {
                // Any failure while copying yields an empty array, so callers iterate over nothing
                // instead of failing.
                return new GameScreen[0];
            }
        }


        /// <summary>
        /// Updates the background looks based on the active screen.
        /// </summary>
		public void SetBackgroundAnimation(GameScreen screen)
        {
            
            // Do not update background on popup screens.
            // Actually should only be in game over menu screen
            if (screen.IsPopup && screen != InGameMenuScreen)
                return;

            // GamePlayScreen is active
            if (screen == GamePlayScreen || screen == InGameMenuScreen)
            {
                // Campaign picks its look by the current stage index, so
                // StaticBackgroundLooks.Campaign needs an entry for every stage. A mode not listed
                // here keeps the current look.
                switch (GamePlayScreen.GameMode)
                {
                    case Model.Engine.GameMode.Arcade:
                        {
                            backgroundRenderer.Initialize(
                                StaticBackgroundLooks.Arcade);
                        }
                        break;
                    case Model.Engine.GameMode.Strategy:
                        {
                            backgroundRenderer.Initialize(
                                StaticBackgroundLooks.Strategy);
                        }
                        break;
                    case Model.Engine.GameMode.Campaign:
                        {
                            backgroundRenderer.Initialize(
                                StaticBackgroundLooks.Campaign[GamePlayScreen.Stage]);
                        }
                        break;
                }
            }
            else // Menu screen is active
            {
                backgroundRenderer.Initialize(
                    StaticBackgroundLooks.Menu);
            }

        }

        /// <summary>
        /// Fades a blank black texture over the screen. Blending is done using
        /// the passed in alpha channel value.
        /// </summary>
        /// <param name="alpha">Blend value for defining how transparent this black
        /// texture should be.</param>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            SpriteBatch.Begin();

            // Alpha is expected in the range 0 to 255. The byte cast keeps only the low eight
            // bits, so 300 draws as 44 and 256 draws fully transparent.
            SpriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color((byte)0, (byte)0, (byte)0, (byte)alpha));
            SpriteBatch.End();
        }

        /// <summary>
        /// Posts a high high score for the active player.
        /// </summary>
        public bool SubmitScore(HighScoreTableID tableId, int score)
        {
            // Check if the score entered is greater than 0
            if (score <= 0 || tableId == HighScoreTableID.MaxTableID)
            {
                // Non-positive scores and MaxTableID are rejected without touching the table.
                return false;
            }

            string gamerTag = null;

            // The active player's gamertag takes precedence over that of the top screen's
            // controlling player. Each requires the gamer at that index to report the same index.
            // Lookup failures are swallowed and the score is still submitted.
            try
            {
                // Get the gamer's gamertag if a gamer is signed in currently
                // This is becuase the user may invoke the game over event from the 
                // Pause menu after signing in from the start screen
                if (activePlayerIndex != null)
                {
                    SignedInGamer gamer =
                        Gamer.SignedInGamers[(PlayerIndex)activePlayerIndex];
                    if (null != gamer &&
                        gamer.PlayerIndex == (PlayerIndex)activePlayerIndex &&
                        gamer.Gamertag != null)
                    {
                        gamerTag = gamer.Gamertag; 
                    }
                }

                // Get the gamer tag of the controlling player
                if (null == gamerTag && screens.Count > 0 &&
                    null != screens[screens.Count - 1].ControllingPlayer)
                {
                    SignedInGamer gamer =
                        Gamer.SignedInGamers[(PlayerIndex)screens[screens.Count - 1].ControllingPlayer];
                    if (null != gamer &&
                        gamer.PlayerIndex == screens[screens.Count - 1].ControllingPlayer &&
                        gamer.Gamertag != null)
                    {
                        gamerTag = gamer.Gamertag;
                    }
                }
            }
            catch (Exception)
            {
                // We attempted to get a valid gamer tag but we will continue
                // anyway
            }

            // If we do not have an appropriate gamer tag, use "Guest." This also 
            // happens when a guest was logged in during the game play
            if (gamerTag == null)
                gamerTag = "Guest";

            // Submit score and return the outcome to the screen
            return HighScoreManager.HighScores.AddScore(tableId, gamerTag, score, false);
        }

        /// <summary>
        /// Starts the purchase flow for the player.
        /// </summary>
        /// <param name="playerIndex">The player to purchase.</param>
        public void PurchaseFlow(PlayerIndex playerIndex)
        {
            // A denied player gets the PurchaseNotAllowedScreen, which AddScreen also binds as the
            // active player. A failing marketplace call shows nothing at all.
            if (IsPurchaseAllowed(playerIndex))
            {
                try
                {
                    Guide.ShowMarketplace(playerIndex);
                }
                catch (Exception)
                {
                    // Don't do anything, we may not be able to contact the Xbox Live 
                    // account.
                }
            }
            else
            {
                AddScreen(PurchaseNotAllowedScreen, playerIndex);
            }
        }

        /// <summary>
        /// Determines if purchases are allowed for the player.
        /// </summary>
        /// <param name="playerIndex">The player who is attempting to purchase.</param>
        /// <returns>True if the player can purchase or false if not.</returns>
        public bool IsPurchaseAllowed(PlayerIndex playerIndex)
        {
            // This is true only for a gamer at this index who is signed in to Live and holds the
            // purchase-content privilege. A missing gamer, a local profile or any exception gives
            // false.
            bool allowed = false;

            try
            {
                SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];

                if (gamer != null)
                {
                    if (gamer.IsSignedInToLive)
                    {
                        if (gamer.Privileges.AllowPurchaseContent)
                        {
                            allowed = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Assume false, keep the default value of allowed.
                allowed = false;
            }

            return allowed;
        }
        #endregion

        #region Awards

        /// <summary>
        /// Return the active gamer's gamertag.
        /// </summary>
        /// <returns>
        /// The gamer's gamertag if signed in and active, otherwise "Guest".
        /// </returns>
        public string GetActiveGamerTag()
        {
            string gamerTag = "Guest";

            // ActivePlayer must have a value, because casting a null PlayerIndex? throws
            // InvalidOperationException. Both award methods check this before calling. Guest
            // profiles report "Guest" instead of their own tag.
            SignedInGamer gamer = Gamer.SignedInGamers[(PlayerIndex)ActivePlayer];
            if (null != gamer &&
                gamer.PlayerIndex == ActivePlayer &&
                gamer.Gamertag != null &&
                !gamer.IsGuest)
            {
                gamerTag = gamer.Gamertag;
            }

            return gamerTag;
        }

        /// <summary>
        /// Adds achievement progress to an award.
        /// </summary>
        /// <param name="awardName">Name of the <see cref="Award"/>.</param>
        /// <param name="progress">
        /// Progress to add to the <see cref="Award"/>.
        /// </param>
        public void AddAwardProgress(string awardName, int progress)
        {
            // Only attempt to unlock if there is an active player index
            if (!ActivePlayer.HasValue)
            {
                return;
            }

            string gamerTag = GetActiveGamerTag();

            // Names compare exactly and case-sensitively. Only the first match is used, and an
            // unknown name does nothing.
            foreach (Award award in awardsComponent.Awards)
            {
                if (award.Name == awardName)
                {
                    awardsComponent.AddAwardProgress(award, gamerTag, progress);
                    break;
                }
            }
        }

        /// <summary>
        /// Unlocks an award.
        /// </summary>
        /// <param name="awardName">
        /// Name of the <see cref="Award"/> to unlock.
        /// </param>
        public void UnlockAward(string awardName)
        {
            // Only attempt to unlock if there is an active player index
            if (!ActivePlayer.HasValue)
            {
                return;
            }

            string gamerTag = GetActiveGamerTag();

            // This uses the same exact, first-match lookup as AddAwardProgress.
            foreach (Award award in awardsComponent.Awards)
            {
                if (award.Name == awardName)
                {
                    awardsComponent.UnlockAward(award, gamerTag);
                    break;
                }
            }
        }
        #endregion

        #region Session events
        /// <summary>
        /// Event handler for when the player they are expecting
        /// signs in at any time. 
        /// </summary>
        /// <param name="sender">
        /// The object where the event handler is attached.
        /// </param>
        /// <param name="eventArgs">
        /// Event data for the event.
        /// </param>
        void OnPlayerSignedIn(object sender, SignedInEventArgs eventArgs)
        {
            // If no user was signed in for this specific playerIndex
            // and if the signed in player is not null (has an actual value)
            // and this is the one that was signed in and the index matches
            // our active index and we are currently playing the game, we will 
            // lose any progress.
            if ((activePlayerIndex.HasValue) &&
                (eventArgs.Gamer != null) &&
                (eventArgs.Gamer.PlayerIndex == activePlayerIndex.Value) &&
                (GamePlayScreen.GamePlayLogic != null) &&
                (GamePlayScreen.GamePlayLogic.AnimationState != Animation.GameNotActive))
            {
                // This runs only while a game is in progress for the active controller's profile.
                // The game ends, the stack is cut back to the background screen, the main menu is
                // pushed and the status popup goes above it. Pushing the main menu already clears
                // activePlayerIndex, and the null-player push after it does not set it again.
                GamePlayScreen.EndGame();
                CloseAllScreens();
                AddScreen(MainMenuScreen, null);

                AddScreen(SignInStatusChangedScreen, null);

                activePlayerIndex = null;
            }
        }

        /// <summary>
        /// Event handler for when the player they are expecting
        /// signs out at any time. 
        /// </summary>
        /// <param name="sender">
        /// The object where the event handler is attached.
        /// </param>
        /// <param name="eventArgs">
        /// Event data for the event.
        /// </param>
        void OnPlayerSignedOut(object sender, SignedOutEventArgs eventArgs)
        {
            // If no user was signed out for this specific playerIndex and
            // this is the one that was signed out and the index matches
            // our active index and we are currently playing the game, we will 
            // lose any progress.
            if ((activePlayerIndex.HasValue) &&
                (eventArgs.Gamer != null) &&
                (eventArgs.Gamer.PlayerIndex == activePlayerIndex.Value) &&
                (GamePlayScreen.GamePlayLogic != null) &&
                (GamePlayScreen.GamePlayLogic.AnimationState != Animation.GameNotActive))
            {
                // This is the same teardown as for a sign-in, triggered when that profile signs
                // out during play.
                GamePlayScreen.EndGame();
                CloseAllScreens();
                AddScreen(MainMenuScreen, null);

                AddScreen(SignInStatusChangedScreen, null);

                activePlayerIndex = null;
            }
        }
        #endregion

        #region Presence Graphics
        /// <summary>
        /// Called when the logic determines that we should update user presence graphics
        /// on the dashboard.
        /// </summary>
        /// <param name="gamer">The currently signed in gamer.</param>

        private void UpdatePresence(SignedInGamer gamer)
        {
            // We'll just update a continuous presence recurring mode here
            if (gameplayScreen.IsActive)
            {
                // Strategy games are reported with the SurvivalMode presence value. A mode not
                // listed here leaves the previous presence in place.
                switch (gameplayScreen.GameMode)
                {
                    case GameMode.Arcade:
                        {
                            gamer.Presence.PresenceMode =
                                GamerPresenceMode.ArcadeMode;
                        }
                        break;
                    case GameMode.Strategy:
                        {
                            gamer.Presence.PresenceMode =
                                GamerPresenceMode.SurvivalMode;
                        }
                        break;
                    case GameMode.Campaign:
                        {
                            gamer.Presence.PresenceMode =
                                GamerPresenceMode.CampaignMode;
                        }
                        break;
                }
            }
            else
            {
                gamer.Presence.PresenceMode =
                    GamerPresenceMode.AtMenu;
            }
        }
        #endregion
    }
    #endregion
}
