using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selnozo.Source.Screens.NavigationBar;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// Shows a full-screen promotional background that fades in and out over half a second. Select
    /// or cancel leaves the screen. When a game is running in a mode other than Arcade, it ends
    /// that game, closes every screen and opens the main menu. Otherwise it just exits, revealing
    /// the screen below. Purchase starts the purchase flow for the player who pressed and then
    /// exits.
    /// </summary>
    public class PromoScreen : GameScreen
    {
        static Texture2D backgroundTexture;

        public PromoScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public static void LoadContent()
        {
            backgroundTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Backgrounds/promo_screen_bg");
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Update the fade in/out
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Set the navigation bar
            if (!otherScreenHasFocus)
            {
                // Both branches set the same empty look; a hidden screen leaves the bar unchanged.
                if (ScreenState == ScreenState.Active && coveredByOtherScreen == false)
                {
                    ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
                }
                else if (ScreenState != ScreenState.Hidden) // Entering the Screen
                {
                    ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Draw the gameplay screen, otherwise it won't be transitioned
            base.Draw(gameTime);

            // Draw the rest of the screen
            RelativeSpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            //Begin the spritebatch
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            //Draw the background
            Color backgroundColor = Color.White * (TransitionAlpha / 255f);
            // Vector2.Zero is the layout's top-left corner; RelativeSpriteBatch moves it to the
            // letterbox offset and scales the texture.
            spriteBatch.Draw(backgroundTexture, Vector2.Zero, backgroundColor);

            //End the spritebatch
            spriteBatch.End();
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;
            // Resume the game on Menu Select.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex) ||
                input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                Sound.Play(SoundEntry.MenuBack); //Play the menubacking sound
                // A null GamePlayLogic falls to the else branch, so the screen only exits.
                if (ScreenManager.GamePlayScreen.GamePlayLogic != null && ScreenManager.GamePlayScreen.GamePlayLogic.GameMode != Model.Engine.GameMode.Arcade)
                {
                    ScreenManager.GamePlayScreen.EndGame();
                    ScreenManager.CloseAllScreens();
                    ScreenManager.AddScreen(ScreenManager.MainMenuScreen, null);
                }
                else
                {
                    ExitScreen();
                }
            }
            else if (input.IsMenuPurchase(ControllingPlayer, out playerIndex))
            {
                Sound.Play(SoundEntry.MenuSelect);
                // playerIndex here is whichever player pressed purchase, which may differ from the
                // controlling player.
                ScreenManager.PurchaseFlow(playerIndex);
                ExitScreen(); 
            }
        }
    }
}
