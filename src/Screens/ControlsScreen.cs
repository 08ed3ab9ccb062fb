/*
 * Shows a picture of the controller, lets the player flip the rumble setting and keeps the
 * navigation bar in step with that setting. The static LoadContent must run before the first Draw,
 * because the controller texture lives in a static field shared by every instance. HandleInput
 * changes the setting and Update shows it in the bar on the next frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selnozo.Source.Utils;
using System;

namespace Selnozo.Source.Screens
{
    public class ControlsScreen : GameScreen
    {
        // Textures
        static Texture2D controllerFrontTexture;

        // Vectors
        static Vector2 controllerFrontPosition = new Vector2(344, 185);

        public ControlsScreen() :
            base()
        {
            this.screenTitleTextureName = "Textures/Screens/ControlsScreen/controls_screen_title";
            this.screenTitlePosition = new Vector2(640, 112);

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        public static void LoadContent()
        {
            // Static content isn't loaded with ScreenManager.Load() 
            // so the content is preloaded for every screen from any content manager so it is accessible everywhere.
                        controllerFrontTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/ControlsScreen/controller_front");
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!otherScreenHasFocus)
            {

                // While fully active and uncovered, the bar shows the rumble-on or rumble-off look
                // chosen from the current VibrateController value.
                if ((ScreenState == ScreenState.Active) && !coveredByOtherScreen)
                {
                    ScreenManager.NavigationBar.SetLook(GameSettingsManager.GameSettings.VibrateController
                        ? NavigationBar.NavigationBarLooks.ControlsScreenRumbleOnLook
                        : NavigationBar.NavigationBarLooks.ControlsScreenRumbleOffLook);
                }
                else
                {
                    // During a transition or while covered the bar is blanked, but once the screen
                    // is hidden it stops touching the bar.
                    if (ScreenState != ScreenState.Hidden)
                    {
                        ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
                    }

                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            RelativeSpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // The controller colour is White scaled by TransitionAlpha / 255, so 255 draws it
            // fully opaque and 128 at about half strength while fading.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // Fade in / out screen
            Color colorOverlay = Color.White * (TransitionAlpha / 255f);

            // Draw controller picture
            spriteBatch.Draw(controllerFrontTexture, controllerFrontPosition, colorOverlay);

            spriteBatch.End();
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;

            // Select and cancel both close the screen with the back sound; the rumble toggle below
            // is still checked in the same call.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex)
                || input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                Sound.Play(SoundEntry.MenuBack);

                ExitScreen();
            }

            // check key to toggle rumble
            if (input.IsToggleRumble(ControllingPlayer))
            {
                GameSettingsManager.GameSettings.VibrateController = !GameSettingsManager.GameSettings.VibrateController;
            }
        }
    }
}
