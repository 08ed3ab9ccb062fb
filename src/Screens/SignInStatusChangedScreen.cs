#region new statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Selnozo.Source.Utils;
#endregion

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// This screen is shown whenever the sign in status changes in the game. The gamer is returned to the
    /// main menu screen if the sign in status changes only because of achievements those expect the gamer
    /// to be signed in.
    /// </summary>
    public class SignInStatusChangedScreen : MessageBoxScreen
    { 
        /// <summary>
        /// Offset of the message text inside the box.
        /// </summary>
        static readonly Vector2 TextOffset = new Vector2(50, 85);

        public SignInStatusChangedScreen() : base("Sign-in Status Changed", "\nYou have returned to the\nmain menu because the\nactive player signed in or\nsigned out. ")
        {
            messageBoxTextOffset = TextOffset;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The navigation bar is only touched while this screen has focus. Its own look shows
            // while it is active and uncovered, and the bar is cleared while it transitions.
            if (!otherScreenHasFocus)
            {
                if (ScreenState == ScreenState.Active && !coveredByOtherScreen)
                {
                    ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.SignInStatusChangedScreenLook);
                }
                else if(ScreenState != ScreenState.Hidden)
                {
                    ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
                }
            }
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex pi;

            // A null player means any gamepad can dismiss the notice.
            if (input.IsMenuSelect(null, out pi) || input.IsMenuCancel(null, out pi))
            {
                Sound.Play(SoundEntry.MenuBack);
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            RelativeSpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont texture = ScreenManager.MenuItemFont;

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            spriteBatch.End();
        }
    }
}
