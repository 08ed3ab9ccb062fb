using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selnozo.Source.Screens.NavigationBar;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// A message box shown when the controlling player's controller disconnects. It draws that
    /// player's indicator and button images over the dialog. Select from the controlling player
    /// closes it. Select from any other controller makes that player the one the storage manager
    /// prompts, closes every screen and opens the main menu. LoadContent must fill the four
    /// indicator textures before the first Draw.
    /// </summary>
    public class ControllerDisconnectedScreen : MessageBoxScreen
    {
        // Position of player indicator image
        static readonly Vector2 PlayerIndicatorOffset  = new Vector2(50, 122);
        static readonly Vector2 PlayerTextOffset  = new Vector2(130, 111);

        // Text for message body
        const string PlayerText  = "Turn on controller and\npress      to continue.";
        static readonly Vector2 TextOffset = new Vector2(50, 220);

        // Position of extra continue button image
        static readonly Vector2 PlayerContinueButtonOffset  = new Vector2(240, 154);
        static readonly Vector2 OtherContinueButtonOffset   = new Vector2(159, 227);

        /// <summary>
        /// Indexed by the PlayerIndex value 0–3, while the asset names run 1–4; PlayerIndex.Two
        /// (value 1) loads player_indicator_2.
        /// </summary>
        static Texture2D[] playerIndicatorTextures = new Texture2D[4];

        public ControllerDisconnectedScreen()
            : base("Controller Disconnected", "Press      on other controller\nto exit to main menu.")
        {
            messageBoxTextOffset = TextOffset;
        }

        public static void LoadContent()
        {
            for (int i = 0; i < playerIndicatorTextures.Length; i++)
            {
                playerIndicatorTextures[i] = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/player_indicator_" + (i+1));
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Update the fade in/out
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!otherScreenHasFocus)
            {
                // Active and uncovered shows the disconnected look. While transitioning, the bar
                // is emptied. When hidden, it is left alone for whatever screen is on top.
                if (ScreenState == ScreenState.Active && coveredByOtherScreen == false)
                {
                    ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.RemoteDisconnectedScreenLook); //Set the NavigationBar Look
                }
                else if (ScreenState != ScreenState.Hidden)
                    ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
            }
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;

            // We check for Menu Select on either controller - either exit's the screen
            if (input.IsMenuSelect(null, out playerIndex))
            {
                Sound.Play(SoundEntry.MenuSelect);
                // Requires ControllingPlayer to be set: Nullable.Value throws
                // InvalidOperationException when it is null.
                if (playerIndex == ControllingPlayer.Value)
                {
                    ExitScreen();
                }
                else
                {
                    // Assign the controllingPlayer to the be the controller other that disconnected
                    SelnozoGame.StorageManager.PlayerToPrompt = playerIndex;

                    ScreenManager.CloseAllScreens();
                    ScreenManager.AddScreen(ScreenManager.MainMenuScreen, null);
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            RelativeSpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont titleFont = ScreenManager.MenuItemFont;

            // Draw the message screen
            base.Draw(gameTime);

            // Draw the remainder of the screen
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // Draw the player indicator
            spriteBatch.Draw(playerIndicatorTextures[(int)ControllingPlayer.Value], MessageBoxScreen.DialogBackgroundAnchor + PlayerIndicatorOffset, 0.44f, Color.White);

            // Draw player text
            spriteBatch.DrawString(messageBoxTextFont, PlayerText, MessageBoxScreen.DialogBackgroundAnchor + PlayerTextOffset, MessageBoxScreen.DefaultDialogTextColor * (1 - TransitionPosition), 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);

            // Draw the continue buttons on controllers
            spriteBatch.Draw(NavigationBar.NavigationBar.buttonTextures[0], MessageBoxScreen.DialogBackgroundAnchor + PlayerContinueButtonOffset, Color.White);
            spriteBatch.Draw(NavigationBar.NavigationBar.buttonTextures[0], MessageBoxScreen.DialogBackgroundAnchor + OtherContinueButtonOffset, Color.White);

            spriteBatch.End();
        }
    }
}
