using Microsoft.Xna.Framework;
using Selnozo.Source.Utils;
using Selnozo.Source.Model.Engine;

namespace Selnozo.Source.Screens
{
	/// <summary>
	/// Display when the player pauses the game by pressing start or back button.
	/// </summary>
	public class InGameMenuScreen : MenuScreen
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public InGameMenuScreen()
		{
			screenTitleTextureName = "Textures/Screens/InGamePauseScreen/pause_screen_title";
			// Shown as a popup, so the game screen beneath stays drawn behind the dimmed menu.
			IsPopup = true;

			//Create menu buttons
			MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game", "Keep on playin'!", "Textures/Screens/InGamePauseScreen/resume_game_menu_entry_regular", "Textures/Screens/InGamePauseScreen/resume_game_menu_entry_selected");
			MenuEntry controlsMenuEntry = new MenuEntry("Controls", "View controller\nlayout used in the\ngame", "Textures/Screens/OptionsScreen/controls_menu_entry_regular", "Textures/Screens/OptionsScreen/controls_menu_entry_selected");
			MenuEntry optionsMenuEntry = new MenuEntry("Options", "View and edit\ngame options:\nsound, storage,\ncontrols", "Textures/Screens/InGamePauseScreen/options_menu_entry_regular", "Textures/Screens/InGamePauseScreen/options_menu_entry_selected");
			MenuEntry helpMenuEntry = new MenuEntry("Help", "Lost or Stuck?", "Textures/Screens/InGamePauseScreen/help_menu_entry_regular", "Textures/Screens/InGamePauseScreen/help_menu_entry_selected");
			// Exit submits the score, saves, ends the game, closes all screens, then shows the
			// main menu. The score is read from GamePlayScreen, so it must be submitted before
			// EndGame.
			MenuEntry mainMenuMenuEntry = new MenuEntry("Exit", "End current game\nand return\nto main menu", "Textures/Screens/InGamePauseScreen/dashboard_menu_entry_regular", "Textures/Screens/InGamePauseScreen/dashboard_menu_entry_selected");

			//Associate event handler
			resumeGameMenuEntry.Selected += OnCancel;
			controlsMenuEntry.Selected += ControlsMenuEntrySelected;
			optionsMenuEntry.Selected += OptionsMenuEntrySelected;
			helpMenuEntry.Selected += HelpMenuEntrySelected;
			mainMenuMenuEntry.Selected += MainMenuEntrySelected;

			//Add to menu
			MenuEntries.Add(resumeGameMenuEntry);
			MenuEntries.Add(controlsMenuEntry);
			MenuEntries.Add(optionsMenuEntry);
			MenuEntries.Add(helpMenuEntry);
			MenuEntries.Add(mainMenuMenuEntry);
		}

		/// <summary>
		/// Tick callback. Updates navigation bar look when visible
		/// </summary>
		/// <param name="gameTime"></param>
		/// <param name="otherScreenHasFocus"></param>
		/// <param name="coveredByOtherScreen"></param>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			//Update navigation bar
			if (!otherScreenHasFocus)
			{
				//Show navigation bar
				if (ScreenState == ScreenState.Active && coveredByOtherScreen == false)
				{
					// Which look is used depends on trial mode, matching the purchase input
					// handled in HandleInput.
					ScreenManager.NavigationBar.SetLook(SelnozoGame.IsTrialMode() ? NavigationBar.NavigationBarLooks.PauseMenuTrialScreenLook : NavigationBar.NavigationBarLooks.GenericMenuScreenLook);
				}
				//Hide navigation bar
				else if (ScreenState != ScreenState.Hidden)
				{
					// While transitioning or covered, but not hidden, the bar is blanked.
					ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
				}
			}
		}

		/// <summary>
		/// Handle input
		/// </summary>
		/// <param name="input"></param>
		/// <param name="gameTime"></param>
		public override void HandleInput(InputState input, GameTime gameTime)
		{
			//Trial mode
			if (SelnozoGame.IsTrialMode())
			{
				//Purchase trial
				PlayerIndex player;
				// A purchase request uses up this frame's input, so normal menu handling is
				// skipped.
				if (input.IsMenuPurchase(null, out player))
				{
					ScreenManager.PurchaseFlow(player);	
					return;
				}
			}
			base.HandleInput(input, gameTime);
		}

		/// <summary>
		/// Main menu entry callback. Exits game play screen and goes back to main menu
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void MainMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			//Play sound
			Sound.Play(SoundEntry.MenuSelect);
			//Submit score
			ScreenManager.SubmitScore(ScreenManager.GamePlayScreen.HighScoreTableID, ScreenManager.GamePlayScreen.GamePlayLogic.ScoreManager.Score);
			//Save score
			PersistentGameData.SaveData();
			//End current game session
			ScreenManager.GamePlayScreen.EndGame();
			//Close screens
			ScreenManager.CloseAllScreens();
			//Display new game screen
			ScreenManager.AddScreen(ScreenManager.MainMenuScreen, null);
		}

		/// <summary>
		/// In-Game controls menu entry callback
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void ControlsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			//Play sound
			Sound.Play(SoundEntry.MenuSelect);
			//Show Controls menu
			ScreenManager.AddScreen(ScreenManager.ControlsScreen, e.PlayerIndex);
		}

		/// <summary>
		/// Options menu entry callback
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			//Play sound
			Sound.Play(SoundEntry.MenuSelect);
			//Show options menu
			ScreenManager.AddScreen(ScreenManager.OptionsScreen, e.PlayerIndex);
		}

		/// <summary>
		/// Help menu entry callback
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void HelpMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			//Play sound
			Sound.Play(SoundEntry.MenuSelect);
			//Show help menu
			ScreenManager.AddScreen(ScreenManager.HelpScreen, e.PlayerIndex);
		}

		/// <summary>
		/// Quit entry callback. Display a dialog to confirm exit from game
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void QuitEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			//Play sound
			Sound.Play(SoundEntry.MenuSelect);
			//Add events
			ScreenManager.ExitConfirmationScreen.Accepted += ConfirmExitMessageBoxAccepted;
			//Add screen
			ScreenManager.AddScreen(ScreenManager.ExitConfirmationScreen, e.PlayerIndex);
		}

		/// <summary>
		/// Quit to main menu message box callback
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
		{
			// Reached only after the exit confirmation screen is accepted.
			SelnozoGame.StartExiting();
		}

		/// <summary>
		/// Override draw to increase dim effect on background
		/// </summary>
		/// <param name="gameTime"></param>
		public override void Draw(GameTime gameTime)
		{
			// The dim grows with TransitionAlpha, scaled by PopupBackgroundFadeFactor, so it fades
			// in with the popup.
			ScreenManager.FadeBackBufferToBlack((int)(TransitionAlpha * PopupBackgroundFadeFactor));
			base.Draw(gameTime);
		}
	}
}
