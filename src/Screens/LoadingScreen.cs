using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using Selnozo.Source.Utils;
using Selnozo.Source.Screens.NavigationBar;

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// Screen for loading content
    /// </summary>
    public class LoadingScreen : GameScreen
    {
        /// <summary>
        /// Loading screen texture
        /// </summary>
        private static readonly Vector2 LoadingScreenPosition = new Vector2(410, 290 );        
        /// <summary>
        /// The texture is shared across instances and must be loaded through LoadContent before the
        /// first Draw.
        /// </summary>
        private static Texture2D loadingScreenTexture;        

        private double elapsedTime;

        //Which screen should be shown after load
        private GameScreen nextScreen;

        /// <summary>
        /// Interval for which loading screen is shown (in miliseconds)
        /// </summary>
        private double ShowInterval = 300;

        /// <summary>
        /// Specify screen to be shown after load
        /// </summary>
        public GameScreen NextScreen
        {
            get { return nextScreen; }
            set
            {
                nextScreen = value;

                // Setting a new target restarts the display timer, so each reuse of the screen
                // shows it for the full interval.
                elapsedTime = 0;
            }
        }


        /// <summary>
        /// Ctor
        /// </summary>
        public LoadingScreen()
        {            
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            // As a popup, it leaves the screens beneath it drawn, and Draw dims them with
            // FadeBackBufferToBlack.
            IsPopup = true;            
        }

        /// <summary>
        /// Load the loading screen Content
        /// </summary>
        public static new void LoadContent()
        {
            loadingScreenTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/LoadSaveScreen/loading_screen");
        }

        /// <summary>
        /// Updates this screen
        /// </summary>
        /// <param name="gameTime">Game time</param>
        /// <param name="otherScreenHasFocus">If another screen has focus</param>
        /// <param name="coveredByOtherScreen">If screen is covered</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!otherScreenHasFocus)
                ScreenManager.NavigationBar.SetLook(NavigationBarLooks.EmptyLook);

            if (ScreenState == ScreenState.Active)
            {
                elapsedTime += gameTime.ElapsedGameTime.TotalMilliseconds;

                if (elapsedTime >= ShowInterval)
                {               
                    // Saved data is loaded on the update thread once the interval passes, so the
                    // popup is on screen while it loads. Loading happens before the next screen is
                    // added, so that screen already sees the loaded data.
                    PersistentGameData.LoadData();
                    ExitScreen();                  
                    
                    if (nextScreen != null)
                        ScreenManager.AddScreen(nextScreen, ControllingPlayer);                 
                    
                    // The target is cleared after use, so a screen that stays alive after exiting
                    // can't add the same screen again.
                    nextScreen = null;
                    elapsedTime = 0;
                }
            }
        }

        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            RelativeSpriteBatch relativeSpriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.MenuItemFont;            
            
            base.Draw(gameTime);

            ScreenManager.FadeBackBufferToBlack((int)((float)TransitionAlpha * PopupBackgroundFadeFactor));            
           
            relativeSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            relativeSpriteBatch.Draw(loadingScreenTexture, LoadingScreenPosition,
                                        Color.White * ((float)TransitionAlpha / 255f));                                     
                        
            relativeSpriteBatch.End();
        }
    }
}
