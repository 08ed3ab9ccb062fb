/*
 * Holds a fixed set of navigation bar looks, one for each screen or dialog. Each look combines an
 * anchor position, the shared button text offset and a list of buttons, and each button pairs a
 * gamepad image with a label and its own offset vector. All looks are built by static field
 * initializers and handed out through read-only properties, so screens pick a ready-made look
 * rather than build one. Static initializers run in textual order, which is why the three anchor
 * and offset vectors are declared above the looks; moved below them, the looks would be built with
 * zero vectors. Looks whose names contain Trial carry an extra ImageX button labelled Unlock Full
 * Game, placed to the right of the other buttons.
 */
using Microsoft.Xna.Framework;

namespace Selnozo.Source.Screens.NavigationBar
{
    /// <summary>
    /// Contains the navigation bar look for each screen
    /// </summary>
    public static class NavigationBarLooks
    {
        #region Private constants

        /// <summary>
        /// Offset of a text on the navigation bar button
        /// </summary>
        private static readonly Vector2 DefaultButtonTextOffset = new Vector2(37.0f, 1.0f);

        /// <summary>
        /// Default navigation bar anchor position
        /// </summary>
        private static readonly Vector2 DialogNavigationBarAnchor = new Vector2(235.0f, 605.0f);

        /// <summary>
        /// Navigation bar anchor position for message box on the InGame screen
        /// </summary>
        private static readonly Vector2 MessageBoxNavigationBarAnchor = new Vector2(355.0f, 506.5f);        

        #endregion

        #region Looks

        /// <summary>
        /// Empty look
        /// </summary>
        private static NavigationBarLook emptyLook = new NavigationBarLook();
        /// <summary>
        /// Old generic menu screen look
        /// </summary>
        private static NavigationBarLook genericMenuScreenLook = new NavigationBarLook(
            DialogNavigationBarAnchor,
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageA,
                "Select",
                new Vector2(0.0f, 0.0f)),
            new NavigationBarButton(
                NavigationBarButtonImage.ImageB,
                "Back",
                new Vector2(160.0f, 0.0f))); 
        /// <summary>
        /// Old generic back screen look
        /// </summary>
        private static NavigationBarLook genericBackScreenLook = new NavigationBarLook(
            DialogNavigationBarAnchor,
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageB,
                "Back",
                new Vector2(0.0f, 0.0f)));

        /// <summary>
        /// Awards screen look: a single Back button on B, like the generic back look, but anchored
        /// at its own position of 298, 608 instead of the shared dialog anchor.
        /// </summary>
        private static NavigationBarLook awardScreenLook = new NavigationBarLook(
           new Vector2(298f, 608f),
           DefaultButtonTextOffset,
           new NavigationBarButton(
               NavigationBarButtonImage.ImageB,
               "Back",
               new Vector2(0.0f, 0.0f)));

        /// <summary>
        /// Pause menu look for the trial: the same Select and Back buttons and 0 and 160 spacing as
        /// the generic menu look, with Unlock Full Game on X added at 295.
        /// </summary>
        private static NavigationBarLook pauseMenuTrialScreenLook = new NavigationBarLook(
            DialogNavigationBarAnchor,
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageA,
                "Select",
                new Vector2(0.0f, 0.0f)),
            new NavigationBarButton(
                NavigationBarButtonImage.ImageB,
                "Back",
                new Vector2(160.0f, 0.0f)),
            new NavigationBarButton(
                NavigationBarButtonImage.ImageX,
                "Unlock Full Game",
                new Vector2(295.0f, 0.0f)));
        /// <summary>
        /// Credits screen look
        /// </summary>
        private static NavigationBarLook creditsScreenLook = new NavigationBarLook(
            new Vector2(595.0f, 605.0f),
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageB,
                "Back",
                new Vector2(0.0f, 0.0f)));
        /// <summary>
        /// Controlls screen look when rumble is On
        /// </summary>
        private static NavigationBarLook controlsScreenRumbleOnLook = new NavigationBarLook(
            new Vector2(435.0f, 605.0f),
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageB,
                "Back",
                new Vector2(0.0f, 0.0f)),
            new NavigationBarButton(
                NavigationBarButtonImage.ImageY,
                "Turn Rumble Off",
                new Vector2(160.0f, 0.0f)));
        /// <summary>
        /// Controlls screen look when rumble is Off
        /// </summary>
        private static NavigationBarLook controlsScreenRumbleOffLook = new NavigationBarLook(
            new Vector2(435.0f, 605.0f),
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageB,
                "Back", 
                new Vector2(0.0f, 0.0f)),
            new NavigationBarButton(
                NavigationBarButtonImage.ImageY,
                "Turn Rumble On",
                new Vector2(160.0f, 0.0f)));
        /// <summary>
        /// Main menu screen look
        /// </summary>
        private static NavigationBarLook mainMenuScreenLook = new NavigationBarLook(
            DialogNavigationBarAnchor,
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageA,
                "Select",
                new Vector2(0.0f, 0.0f)),
            new NavigationBarButton(
                NavigationBarButtonImage.ImageB,
                "Exit",
                new Vector2(160.0f, 0.0f)));

        /// <summary>
        /// Main menu look for the trial: the main menu's Select and Exit buttons at 0 and 160, plus
        /// Unlock Full Game on X at 290, five units left of the pause menu trial look's X button.
        /// </summary>
        private static NavigationBarLook mainMenuTrialScreenLook = new NavigationBarLook(
            DialogNavigationBarAnchor,
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageA,
                "Select",
                new Vector2(0.0f, 0.0f)),
            new NavigationBarButton(
                NavigationBarButtonImage.ImageB,
                "Exit",
                new Vector2(160.0f, 0.0f)),
            new NavigationBarButton(
                NavigationBarButtonImage.ImageX,
                "Unlock Full Game",
                new Vector2(290.0f, 0.0f)));
        /// <summary>
        /// Exit screen look
        /// </summary>
        private static NavigationBarLook exitScreenLook = new NavigationBarLook(
            MessageBoxNavigationBarAnchor,
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageA,
                "Exit",
                new Vector2(0.0f, 0.0f)),
            new NavigationBarButton(
                NavigationBarButtonImage.ImageB,
                "Stay",
                new Vector2(120.0f, 0.0f)));

        /// <summary>
        /// Exit dialog look for the trial: it shares the message box anchor and the 120 spacing of
        /// the exit look. B reads Back here where the exit look says Stay, and X is placed at 250.
        /// </summary>
        private static NavigationBarLook exitTrialScreenLook = new NavigationBarLook(
            MessageBoxNavigationBarAnchor,
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageA,
                "Exit",
                new Vector2(0.0f, 0.0f)),
            new NavigationBarButton(
                NavigationBarButtonImage.ImageB,
                "Back",
                new Vector2(120.0f, 0.0f)),
            new NavigationBarButton(
                NavigationBarButtonImage.ImageX,
                "Unlock Full Game",
                new Vector2(250.0f, 0.0f)));

        /// <summary>
        /// Promo screen look: Continue on A and Unlock Full Game on X at 190. It has no B button,
        /// so this bar shows no Back option.
        /// </summary>
        private static NavigationBarLook promoScreenLook = new NavigationBarLook(
            DialogNavigationBarAnchor,
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageA,
                "Continue",
                new Vector2(0.0f, 0.0f)),
            new NavigationBarButton(
                NavigationBarButtonImage.ImageX,
                "Unlock Full Game",
                new Vector2(190.0f, 0.0f)));

        /// <summary>
        /// Shown when a purchase is not allowed: one Continue button on A at the message box
        /// anchor. It is exposed through PurchseNotAllowedScreenLook.
        /// </summary>
        private static NavigationBarLook purchaseNotAllowedScreenLook = new NavigationBarLook(
            MessageBoxNavigationBarAnchor,
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageA,
                "Continue",
                new Vector2(0.0f, 0.0f)));

        /// <summary>
        /// Sign-in status change notice: a lone Continue button on A at the message box anchor,
        /// laid out the same way as the purchase and remote-disconnect notices.
        /// </summary>
        private static NavigationBarLook signInStatusChangedScreenLook = new NavigationBarLook(
            MessageBoxNavigationBarAnchor,
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageA,
                "Continue",
                new Vector2(0.0f, 0.0f)));

        /// <summary>
        /// Asks for sign-in to Live: Sign-in on A and Back on B with a gap of 170, wider than the
        /// 120 used by the exit dialogs that share this anchor.
        /// </summary>
        private static NavigationBarLook signInToLiveRequiredScreenLook = new NavigationBarLook(
            MessageBoxNavigationBarAnchor,
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageA,
                "Sign-in",
                new Vector2(0.0f, 0.0f)),
            new NavigationBarButton(
                NavigationBarButtonImage.ImageB,
                "Back",
                new Vector2(170.0f, 0.0f)));

        /// <summary>
        /// Remote disconnect notice: one Continue button on A at the message box anchor.
        /// </summary>
        private static NavigationBarLook remoteDisconnectedScreenLook = new NavigationBarLook(
            MessageBoxNavigationBarAnchor,
            DefaultButtonTextOffset,
            new NavigationBarButton(
                NavigationBarButtonImage.ImageA,
                "Continue",
                new Vector2(0.0f, 0.0f)));


        

        #endregion

        #region Properties

        /// <summary>
        /// Gets the empty look
        /// </summary>
        public static NavigationBarLook EmptyLook { get { return emptyLook; } }
        /// <summary>
        /// Gets the main menu screen look
        /// </summary>
        public static NavigationBarLook MainMenuScreenLook { get { return mainMenuScreenLook; } }
        /// <summary>
        /// Gets the main menu screen trial look
        /// </summary>
        public static NavigationBarLook MainMenuTrialScreenLook 
        {
            // Returns the stored trial main menu look, which adds an X button to the Select and
            // Exit pair of MainMenuScreenLook.
            get { return mainMenuTrialScreenLook; }
        }
        /// <summary>
        /// Gets the credits screen look
        /// </summary>
        public static NavigationBarLook CreditsScreenLook { get { return creditsScreenLook; } }
        /// <summary>
        /// Gets the awards screen look
        /// </summary>
        public static NavigationBarLook AwardsScreenLook { get { return awardScreenLook; } }

        /// <summary>
        /// Gets the controlls screen look when rumble is On
        /// </summary>
        public static NavigationBarLook ControlsScreenRumbleOnLook
        {
            // The Y label on this look offers the opposite of the current rumble setting;
            // ControlsScreenRumbleOffLook holds the mirror case.
            get { return controlsScreenRumbleOnLook; }
        }

        /// <summary>
        /// Gets the controlls screen look when rumble is Off
        /// </summary>
        public static NavigationBarLook ControlsScreenRumbleOffLook
        {
            // Mirror of the rumble-on look: same anchor, same buttons and offsets, and only the Y
            // label differs.
            get { return controlsScreenRumbleOffLook; }
        }

        /// <summary>
        /// Gets the exit screen look
        /// </summary>
        public static NavigationBarLook ExitScreenLook { get { return exitScreenLook; } }

        /// <summary>
        /// Exposes the trial exit dialog look, the three-button counterpart of ExitScreenLook.
        /// </summary>
        public static NavigationBarLook ExitTrialScreenLook
        {
            get { return exitTrialScreenLook; }
        }

        /// <summary>
        /// Gets the generic menu screen look (old version)
        /// </summary>
        public static NavigationBarLook GenericMenuScreenLook
        {
            // Returns the Select and Back look at the shared dialog anchor; the pause menu trial
            // look uses the same layout and adds X.
            get { return genericMenuScreenLook; }
        }

        /// <summary>
        /// Exposes the single Back button look at the dialog anchor, for screens whose only bar
        /// action is going back.
        /// </summary>
        public static NavigationBarLook GenericBackScreenLook
        {
            get { return genericBackScreenLook; }
        }

        /// <summary>
        /// Exposes the trial pause menu look with Select, Back and Unlock Full Game.
        /// </summary>
        public static NavigationBarLook PauseMenuTrialScreenLook
        {
            get { return pauseMenuTrialScreenLook; }
        }

        /// <summary>
        /// Exposes the promo look, whose bar offers Continue and unlocking the full game but no
        /// Back.
        /// </summary>
        public static NavigationBarLook PromoScreenLook
        {
            get { return promoScreenLook; }
        }

        /// <summary>
        /// Exposes the look for a refused purchase, stored in purchaseNotAllowedScreenLook.
        /// </summary>
        public static NavigationBarLook PurchseNotAllowedScreenLook
        {
            get { return purchaseNotAllowedScreenLook; }
        }

        /// <summary>
        /// Exposes the single Continue look shown after the sign-in status changes.
        /// </summary>
        public static NavigationBarLook SignInStatusChangedScreenLook
        {
            get { return signInStatusChangedScreenLook; }
        }

        /// <summary>
        /// Exposes the look that asks for Live sign-in, with Sign-in and Back buttons.
        /// </summary>
        public static NavigationBarLook SignInToLiveRequiredScreenLook
        {
            get { return signInToLiveRequiredScreenLook; }
        }

        /// <summary>
        /// Exposes the single Continue look for a remote disconnect, laid out like the other
        /// one-button notices.
        /// </summary>
        public static NavigationBarLook RemoteDisconnectedScreenLook
        {
            get { return remoteDisconnectedScreenLook; }
        }

        #endregion

    }
}
