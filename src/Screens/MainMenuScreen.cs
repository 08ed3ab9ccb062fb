using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Selnozo.Source.Model.Engine;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    public class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// MainMenuScreen constructor.
        /// </summary>
        public MainMenuScreen()
        {
            // Set Screen Title.
            screenTitleTextureName = "Textures/Screens/MainMenuScreen/main_menu_screen_title";

            // Set Screen Title Position.
            screenTitlePosition = new Vector2(640.0f, 115.0f);

            /************************************************
             *  Create the game menu entries and configure
             *  their listeners.
             ************************************************/

            // Campaign Game menu entry.
            MenuEntry CampaignGameMenuEntry =
                new MenuEntry("Campaign",
                              "Progress through\n12 stages of\nmarble-smashing\ngoodness!",
                              "Textures/Screens/MainMenuScreen/campaign_menu_entry_regular",
                              "Textures/Screens/MainMenuScreen/campaign_menu_entry_selected");

            // Campaign opens stage selection first, not the gameplay screen.
            CampaignGameMenuEntry.Selected += CampaignGameMenuEntrySelected;

            // Arcade Game menu entry.
            MenuEntry ArcadeGameMenuEntry =
                new MenuEntry("Arcade",
                              "Test your reaction\nand matching skills\nin the unforgiving\nArcade mode!",
                              "Textures/Screens/MainMenuScreen/arcade_menu_entry_regular",
                              "Textures/Screens/MainMenuScreen/arcade_menu_entry_selected");

            ArcadeGameMenuEntry.Selected += ArcadeGameMenuEntrySelected;

            // Strategy Game menu entry.
            MenuEntry StrategyGameMenuEntry =
                new MenuEntry("Survival",
                              "Find out how long\nyou can survive\nagainst the machine!",
                              "Textures/Screens/MainMenuScreen/strategy_menu_entry_regular",
                              "Textures/Screens/MainMenuScreen/strategy_menu_entry_selected");
            
            StrategyGameMenuEntry.Selected += StrategyGameMenuEntrySelected;

            // High Scores Game menu entry.
            MenuEntry HighScoresGameMenuEntry =
                new MenuEntry("High Scores",
                              "View High Scores\nachieved by yourself\nand other players",
                              "Textures/Screens/MainMenuScreen/hst_menu_entry_regular",
                              "Textures/Screens/MainMenuScreen/hst_menu_entry_selected");
            
            HighScoresGameMenuEntry.Selected += HighScoresGameMenuEntrySelected;

            // Awards Game menu entry.
            MenuEntry AwardsGameMenuEntry =
                new MenuEntry("Awards",
                              "Complete the game\nchallenges to earn\nprestigious awards ",
                              "Textures/Screens/MainMenuScreen/awards_menu_entry_regular",
                              "Textures/Screens/MainMenuScreen/awards_menu_entry_selected");

            AwardsGameMenuEntry.Selected += AwardsGameMenuEntrySelected;

            // Options Screen menu entry.
            MenuEntry OptionsMenuEntry =
                new MenuEntry("Options",
                              "View and edit\ngame options:\nsound, storage,\ncontrols",
                              "Textures/Screens/MainMenuScreen/options_menu_entry_regular",
                              "Textures/Screens/MainMenuScreen/options_menu_entry_selected");

            OptionsMenuEntry.Selected += OptionsMenuEntrySelected;

            // Help Screen menu entry.
            MenuEntry HelpGameMenuEntry =
                new MenuEntry("Help",
                              "Lost or Stuck?",
                              "Textures/Screens/MainMenuScreen/help_menu_entry_regular",
                              "Textures/Screens/MainMenuScreen/help_menu_entry_selected");

            HelpGameMenuEntry.Selected += HelpGameMenuEntrySelected;

            // Exit Game menu entry.
            MenuEntry ExitGameMenuEntry =
                new MenuEntry("Exit",
                              "Leave the game\nand return\nto Dashboard",
                              "Textures/Screens/MainMenuScreen/exit_menu_entry_regular",
                              "Textures/Screens/MainMenuScreen/exit_menu_entry_selected");

            // Exit uses the same cancel path as the back button, so both ask for confirmation
            // before the game quits.
            ExitGameMenuEntry.Selected += OnCancel;

            /************************************************
             *  Add the game menu entries.
             ************************************************/

            // The game menu entries are added in the following order:
            // Campaign Mode, Arcade Mode, Strategy Mode, High Scores, Awards, Options, Help, Exit Game.
            MenuEntries.Add(CampaignGameMenuEntry);
            // The order of these Add calls sets the on-screen order and the up/down navigation
            // order of the entries.
            MenuEntries.Add(ArcadeGameMenuEntry);
            MenuEntries.Add(StrategyGameMenuEntry);
            MenuEntries.Add(HighScoresGameMenuEntry);
            MenuEntries.Add(AwardsGameMenuEntry);
            MenuEntries.Add(OptionsMenuEntry);
            MenuEntries.Add(HelpGameMenuEntry);
            MenuEntries.Add(ExitGameMenuEntry);
        }

        /// <summary>
        /// Updates the screen and sets the navigation bar look
        /// according to the screen state.
        /// </summary>
        public override void Update(GameTime gameTime,
                                    bool otherScreenHasFocus,
                                    bool coveredByOtherScreen)
        {
            // Overwrite the "Start" profile player.
            ControllingPlayer = null;

            // Update the underlying menu screen.
            base.Update(gameTime,
                        otherScreenHasFocus,
                        coveredByOtherScreen);

            // When another screen has focus, the bar is left as that screen set it.
            if (!otherScreenHasFocus)
            {
                // If the screen is not covered by another screen.
                if (ScreenState ==  ScreenState.Active &&
                   !coveredByOtherScreen)
                {
                    // This runs only while this menu is the active, uncovered screen. Trial
                    // players get a bar look of their own, separate from the full game's.
                    ScreenManager.NavigationBar.SetLook( SelnozoGame.IsTrialMode() ? 
                        NavigationBar.NavigationBarLooks.MainMenuTrialScreenLook :  
                        NavigationBar.NavigationBarLooks.MainMenuScreenLook );
                }
                else if (ScreenState != Screens.ScreenState.Hidden)
                {
                    // While transitioning or partly covered, the bar is blanked. A hidden menu
                    // leaves the bar alone so the screen on top keeps its own look.
                    ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
                }
            }
        }

        /// <summary>
        /// Draws the main menu screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        /// <summary>
        /// Responds to user input.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // If the game is in Trial Mode.
            if (SelnozoGame.IsTrialMode())
            {
                // And the Purchase button has been pressed.
                PlayerIndex playerIndex;
                // Passing null accepts the purchase button from any controller, and playerIndex
                // reports which one pressed it. A purchase press is used up here, so base input
                // handling is skipped for that frame.
                if (input.IsMenuPurchase(null, out playerIndex))
                {
                    // Start the Trial-to-Full purchase flow process.
                    ScreenManager.PurchaseFlow(playerIndex);
                }
                else
                {
                    // In trial mode, normal menu navigation still runs whenever purchase was not
                    // pressed.
                    base.HandleInput(input, gameTime);
                }
            }
            else
            {
                // The full game has no purchase button, so all input goes to the menu.
                base.HandleInput(input, gameTime);
            }
        }

        #region Menu Entries' Listeners

        /// <summary>
        /// Listener for Game menu entry selection events.
        /// </summary>
        private void CampaignGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The menu exits before the stage screen is added, so it is replaced rather than
            // stacked beneath.
            Sound.Play(SoundEntry.MenuSelect);

            // Exit.
            ExitScreen();

            // Show the next screen.

            ScreenManager.AddScreen(ScreenManager.SelectStageScreen, e.PlayerIndex);
        }

        /// <summary>
        /// Listener for Game menu entry selection events.
        /// </summary>
        private void ArcadeGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The select sound plays before the screen change so the press is heard even as the
            // menu leaves.
            Sound.Play(SoundEntry.MenuSelect);

            // Exit.
            ExitScreen();

            // Show the next screen.
            ScreenManager.GamePlayScreen.NewGame(GameMode.Arcade);
            // NewGame runs before the screen is added, so the gameplay screen starts with Arcade
            // mode already set up. The menu has already exited, so leaving gameplay does not fall
            // back to this menu on the stack.
            ScreenManager.AddScreen(ScreenManager.GamePlayScreen, e.PlayerIndex);

        }

        /// <summary>
        /// Listener for Game menu entry selection events.
        /// </summary>
        private void StrategyGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Sound.Play(SoundEntry.MenuSelect);

            // Exit.
            ExitScreen();

            // Show the next screen.
            ScreenManager.GamePlayScreen.NewGame(GameMode.Strategy);
            // The same order as Arcade applies here. The menu entry is labelled Survival, but it
            // starts GameMode.Strategy.
            ScreenManager.AddScreen(ScreenManager.GamePlayScreen, e.PlayerIndex);
        }

        /// <summary>
        /// Listener for High Scores menu entry selection events.
        /// </summary>
        private void HighScoresGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Sound.Play(SoundEntry.MenuSelect);

            // No ExitScreen here: high scores is stacked on top of the menu, so backing out of it
            // returns to this menu.
            ScreenManager.AddScreen(ScreenManager.HighScoresScreen, e.PlayerIndex);
        }


        /// <summary>
        /// Listener for Awards menu entry selection events.
        /// </summary>
        private void AwardsGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Sound.Play(SoundEntry.MenuSelect);

            // Awards is stacked over the menu in the same way, so the menu stays alive underneath.
            ScreenManager.AddScreen(ScreenManager.AwardsScreen, e.PlayerIndex);
        }

        /// <summary>
        /// Listener for Help menu entry selection events.
        /// </summary>
        private void HelpGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Sound.Play(SoundEntry.MenuSelect);

            // Help is stacked over the menu, so closing it returns here.
            ScreenManager.AddScreen(ScreenManager.HelpScreen, e.PlayerIndex);
        }


        /// <summary>
        /// Listener for Options menu entry selection events.
        /// </summary>
        private void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Sound.Play(SoundEntry.MenuSelect);

            // Options is stacked over the menu, so the menu stays beneath while it is open.
            ScreenManager.AddScreen(ScreenManager.OptionsScreen, e.PlayerIndex);
        }

        #endregion

        #region Screen Listeners

        /// <summary>
        /// Overriden method that responds to the user pressing the
        /// back button on the main menu screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // The back sound plays as soon as cancel is pressed, before the confirmation screen
            // appears.
            Sound.Play(SoundEntry.MenuBack);

            // ExitConfirmationScreen is a shared instance held by ScreenManager, so this handler
            // is attached to that same object each time the menu is cancelled. It is shown with a
            // null controlling player so that any controller can answer it.
            ScreenManager.ExitConfirmationScreen.Accepted += ConfirmExitMessageBoxAccepted;
            ScreenManager.AddScreen(ScreenManager.ExitConfirmationScreen, null);
        }


        /// <summary>
        /// Responds to the "Accepted" event of a Confirmation
        /// Screen so that it quits the application.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Clear the frame buffer to the color black.
            ScreenManager.SpriteBatch.GraphicsDevice.Clear(Color.Black);

            // Exit game.
            SelnozoGame.StartExiting();
        }

        #endregion
    }
}
