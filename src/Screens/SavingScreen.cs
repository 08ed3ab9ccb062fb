using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Selnozo.Source.Screens.NavigationBar;
using Selnozo.Source.Utils;
using Selnozo.Source.Controller;

namespace Selnozo.Source.Screens
{
    public class SavingScreen : GameScreen
    {
        /// <summary>
        /// In milliseconds, compared against elapsedTime, which is summed from ElapsedGameTime.
        /// </summary>
        private double ShowInterval = 2500; // 2.5 seconds

        /// <summary>
        /// Top-left corner where the saving image is drawn.
        /// </summary>
        private static readonly Vector2 SavingScreenPosition = new Vector2(410, 290);
        private static Texture2D savingScreenTexture;

        /// <summary>
        /// The time this screen has been alive
        /// </summary>
        private double elapsedTime;

        private GameScreen nextScreen;

        /// <summary>
        /// Setting a target restarts the timer, so a reused instance shows for the full interval
        /// each time.
        /// </summary>
        public GameScreen NextScreen
        {
            get
            {
                return nextScreen;
            }
            set
            {
                nextScreen = value;
                elapsedTime = 0;
            }
        }

        public SavingScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            // Drawn over the screen beneath, which Draw darkens.
            IsPopup = true;
        }

        /// <summary>
        /// Static loading for shared content
        /// </summary>
        public static void LoadContent()
        {
            savingScreenTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/LoadSaveScreen/saving_screen");
        }

        /// <summary>
        /// After the loading timer has passed the view is removed and the
        /// actual game is loaded via the next screen
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If we lost focus the navigation bar will be empty and invalid
            if (!otherScreenHasFocus)
            {
                // Applied on every update while this screen has focus.
                ScreenManager.NavigationBar.SetLook(NavigationBarLooks.EmptyLook);
            }

            // The timer only advances while the screen is Active, not during its transitions.
            if (ScreenState == ScreenState.Active)
            {
                // Update the time alive
                elapsedTime += gameTime.ElapsedGameTime.TotalMilliseconds;

                // Time is up time to transition, should alternatly watch for correct data
                // for some more interesting usage
                if (elapsedTime >= ShowInterval || SelnozoGame.StorageManager.Device == null)
                {
                    // Close ourselves and load the next screen to create the actual game screen
                    ExitScreen();

                    if (nextScreen != null)
                    {
                        // Added after ExitScreen, under the same controlling player. A null target
                        // just closes this screen.
                        this.ScreenManager.AddScreen(nextScreen, ControllingPlayer);
                    }

                    // Cleared so a later reuse cannot re-add the old target.
                    nextScreen = null;
                    elapsedTime = 0;
                }
            }
        }

        /// <summary>
        /// Draws the darkened background and the saving image
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // If there is no storage device this screen should of never been loaded do not display
            if (SelnozoGame.StorageManager.Device == null)
            {
                // Without a device, only the base screen drawing happens.
                return;
            }

            // TransitionAlpha is used on a 0–255 scale below: the fade scales it by
            // PopupBackgroundFadeFactor, and the image tint divides it by 255, so 128 draws at
            // about 50%.
            RelativeSpriteBatch SpriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.MenuItemFont;

            // Darken the background some
            ScreenManager.FadeBackBufferToBlack((int)((float)TransitionAlpha * PopupBackgroundFadeFactor));

            // Begin the sprite drawing
            SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // Draw the saving screen
            SpriteBatch.Draw(savingScreenTexture, SavingScreenPosition, Color.White * ((float)TransitionAlpha / 255.0f));

            // End the sprite drawing
            SpriteBatch.End();
        }
    }
}
