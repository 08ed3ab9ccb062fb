/*
 * Asks the player to confirm quitting to the dashboard and reports the answer through the Accepted
 * and Cancelled events. Update picks the navigation bar look, a trial-specific one in trial mode,
 * and HandleInput acts on at most one of select, cancel or purchase per call, in that order of
 * priority.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
    public class ExitConfirmationScreen : MessageBoxScreen
    {
        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        /// <summary>
        /// Evaluates to (50, 120) and replaces the message box's text offset in the constructor.
        /// </summary>
        private static readonly Vector2 TextOffset = new Vector2(50, 250 - 130);

        public ExitConfirmationScreen() :
            base("EXIT GAME",
                "Are you sure you want\nto exit the game and\nreturn to Dashboard?")
        {
            messageBoxTextOffset = TextOffset;
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!otherScreenHasFocus)
            {
                if ((ScreenState == ScreenState.Active) && !coveredByOtherScreen)
                {
                    ScreenManager.NavigationBar.SetLook(
                        SelnozoGame.IsTrialMode() ?
                        NavigationBar.NavigationBarLooks.ExitTrialScreenLook
                        : NavigationBar.NavigationBarLooks.ExitScreenLook);
                }
                else
                {
                    // Blank the bar while transitioning or covered, but leave it untouched once
                    // the screen is hidden.
                    if (ScreenState != ScreenState.Hidden)
                    {
                        ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
                    }

                }
            }
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;

            // Accepting only raises Accepted; the screen stays open, so any exit or shutdown is up
            // to the subscribers.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Cancelling plays the back sound, notifies Cancelled subscribers and then closes
                // the box itself.
                Sound.Play(SoundEntry.MenuBack);

                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (SelnozoGame.IsTrialMode() && input.IsMenuPurchase(ControllingPlayer, out playerIndex))
            {
                // The purchase button is honoured only in trial mode; it starts the purchase flow
                // for the pressing player and closes the box.
                Sound.Play(SoundEntry.MenuSelect);
                ScreenManager.PurchaseFlow(playerIndex);
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            RelativeSpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.MenuItemFont;

            base.Draw(gameTime);


            // Begin overlay texts drawing.

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.End();
        }

    }
}
