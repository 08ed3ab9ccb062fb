using Microsoft.Xna.Framework;
using Selnozo.Source.Utils;
using Microsoft.Xna.Framework.Graphics;

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// Message box shown when a purchase is refused; select or cancel from any controller closes
    /// it.
    /// </summary>
    public class PurchaseNotAllowedScreen : MessageBoxScreen
    {
        /// <summary>
        /// Screen-space offset kept with the other layout values; nothing in this file reads it.
        /// </summary>
        private static readonly Vector2 PlayerIndicatorOffset =
            new Vector2(150, 320);

        /// <summary>
        /// Replaces the base message box text offset so the five-line message fits.
        /// </summary>
        private static readonly Vector2 TextOffset =
            new Vector2(50, 85);

        /// <summary>
        /// One texture per controller slot, shared by every instance and filled once by the static
        /// LoadContent.
        /// </summary>
        private static Texture2D[] playerIndicatorTextures =
            new Texture2D[4];

        /// <summary>
        /// Constructor.
        /// </summary>
        public PurchaseNotAllowedScreen()
            : base("Purchase Not Allowed",
                "To unlock the full game\n" +
                "your profile should be\n" +
                "signed into XBOX Live\n" +
                "and have content purchase\n" +
                "permissions.")
        {
           messageBoxTextOffset = TextOffset;
        }


        /// <summary>
        /// Loads the screen content.
        /// </summary>
        public static void LoadContent()
        {
            // Loads assets player_indicator_1 to player_indicator_4; the array index is one less
            // than the asset suffix.
            for (int i = 0; i < PurchaseNotAllowedScreen.playerIndicatorTextures.Length; i++)
            {
                PurchaseNotAllowedScreen.playerIndicatorTextures[i] =
                    SelnozoGame.Content.Load<Texture2D>
                        ("Textures/Screens/player_indicator_" + (i + 1).ToString());
            }
        }

        /// <summary>
        /// Updates the state of a menu screen.
        /// </summary>
        public override void Update(GameTime gameTime,
            bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update runs first so ScreenState reflects this frame's transition before
            // the navigation bar is chosen.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update the navigation bar only once - when the screen loses
            // or gain focus
            if (otherScreenHasFocus == false)
            {
                // Check if this screen was covered or not active since last check
                if (ScreenState == ScreenState.Active && coveredByOtherScreen == false)
                {
                    // Runs on every frame the screen is active and uncovered, so the look is
                    // reapplied each frame rather than once.
                    ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.PurchseNotAllowedScreenLook);
                }
                else if (ScreenState != ScreenState.Hidden)
                {
                    // Covered or transitioning but not yet hidden: the bar is blanked so the hints
                    // do not apply to a screen the player cannot act on.
                    ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
                }
            }
        }

        /// <summary>
        /// Responds to user input, changing the selected entry.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // Required by the out parameters; which player pressed is not used.
            PlayerIndex player;

            // Allow for select and return to exit this screen
            if (input.IsMenuSelect(null, out player) || input.IsMenuCancel(null, out player))
            {
                // The same back sound plays for both select and cancel, since both only dismiss
                // the message.
                Sound.Play(SoundEntry.MenuBack);
                // Signal the screen manager to close this screen
                ExitScreen();
            }
        }

        /// <summary>
        /// Draws the pause menu screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The message box background and text come from base.Draw.
            RelativeSpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.MenuItemFont;

            // Draw the background
            base.Draw(gameTime);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.End();
        }
    }
}
