/*
 * Shows a message box saying that sign-in with communication permissions is needed. Select closes
 * it and opens the platform sign-in prompt, while cancel only closes it. Update keeps the
 * navigation bar in its sign-in look while the box is active and uncovered.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
    public class SignInToLiveRequiredScreen : MessageBoxScreen
    {
        #region Fields

        /// <summary>
        /// Offset of the message text inside the box.
        /// </summary>
        private static readonly Vector2 TextOffset = new Vector2(50, 75);

        #endregion

        #region Initialization

        public SignInToLiveRequiredScreen() : base("Sign-in to XBOX Live",
            "\nTo share the joy of Murphid\nwith your friends you need\nto be signed-in to XBOX LIVE\nand your LIVE account\nshould have communication\npermissions.")
        {
            this.messageBoxTextOffset = TextOffset;
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                    bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (otherScreenHasFocus == true)
                return;

            if (ScreenState == ScreenState.Active && coveredByOtherScreen == false)
                ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.SignInToLiveRequiredScreenLook);

            else if (ScreenState != ScreenState.Hidden)
                ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
        }

        #endregion

        #region Handle Input

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // We cancel the message box if the user accepts or cancels it.
            PlayerIndex playerIndex;

            // Select is read only from the controlling player.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                Sound.Play(SoundEntry.MenuSelect);

                // The screen exits first, and the sign-in prompt is requested only while the
                // system guide is not already showing.
                ExitScreen();

                if (!Guide.IsVisible)
                {
                    try
                    {
                        // Asks the guide for a single sign-in pane restricted to online profiles;
                        // any exception from it is caught and ignored, so the screen still closes.
                        Guide.ShowSignIn(1, true);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (input.IsMenuCancel(null, out playerIndex))
            {
                // Cancel is accepted from any player, because null is passed instead of
                // ControllingPlayer.
                Sound.Play(SoundEntry.MenuBack);

                ExitScreen();
            }
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            RelativeSpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            SpriteFont font = ScreenManager.MenuItemFont;

            // The base message box and its text are drawn first.
            base.Draw(gameTime);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.End();
        }

        #endregion
    }
}
