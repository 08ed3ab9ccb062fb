/*
 * Drives the one shared game through whole player journeys with keys, each test starting from the
 * main menu and returning to it so the next test in the "Game" collection finds the same state.
 * Menu entries are picked by index with Choose, and each step waits for the expected screen before
 * asserting on GamePlayLogic, settings, high scores or sign-in. States that keys would take long
 * to reach, such as a huge score, a lost pad or trial time, are set directly on the game thread
 * through Run, sometimes by reflection on private fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Selnozo.Source.Model.Engine;
using Selnozo.Source.Model.HighScores;
using Selnozo.Source.Screens;
using Selnozo.Source.Utils;
using Xunit;

namespace Selnozo.Tests
{
    /// <summary>
    /// The game's jobs driven as a player does, with keys through the game's own InputState.
    /// </summary>
    [Collection("Game")]
    public class JourneyTests
    {
        /// <summary>
        /// Main menu positions as Choose counts them from the top; position 1 is left unnamed here
        /// and is the entry PlatformTests reaches with one Down.
        /// </summary>
        private const int Campaign = 0, Survival = 2, HighScores = 3, Awards = 4, Options = 5, Help = 6;

        /// <summary>
        /// xUnit gives every class of the "Game" collection the same fixture instance, so all tests
        /// drive one game.
        /// </summary>
        private readonly GameFixture game;

        public JourneyTests(GameFixture game)
        {
            this.game = game;
        }

        private ScreenManager Screens => this.game.Screens;

        /// <summary>
        /// Read fresh on each use, because the game screen drops its logic when a game ends and
        /// this then returns null.
        /// </summary>
        private GamePlayLogic Logic => this.Screens.GamePlayScreen.GamePlayLogic;

        /// <summary>
        /// Waits until the logic lets the game pause and the start message has finished, so that an
        /// Escape pressed next opens the in-game menu.
        /// </summary>
        private void PlayUntilPausable() => this.game.FramesUntil(() => this.Logic.CanPause() && this.Logic.AnimationState != Animation.StartGameMessage);

        [Fact]
        public void CampaignStartsFromStageSelectAndThePauseMenuEndsIt()
        {
            this.game.ReachMainMenu();
            this.game.Choose(this.Screens.MainMenuScreen, Campaign);
            this.game.WaitForScreen(this.Screens.SelectStageScreen);
            // Enter starts the stage that the stage select screen has selected when it opens.
            this.game.Press(Keys.Enter);
            this.game.WaitForScreen(this.Screens.GamePlayScreen);
            Assert.Equal(GameMode.Campaign, this.Logic.GameMode);

            this.PlayUntilPausable();
            this.game.Press(Keys.Escape);
            // Entry 0 of the in-game menu brings the game screen back on top.
            this.game.Choose(this.Screens.InGameMenuScreen, 0);
            this.game.WaitForScreen(this.Screens.GamePlayScreen);
            this.game.Press(Keys.Escape);
            // Entry 4 ends the game: the main menu returns and the logic is gone.
            this.game.Choose(this.Screens.InGameMenuScreen, 4);
            this.game.WaitForScreen(this.Screens.MainMenuScreen);
            Assert.Null(this.Logic);
        }

        [Fact]
        public void SurvivalGameOverPutsTheScoreInTheHighScoreTable()
        {
            this.game.ReachMainMenu();
            this.game.Choose(this.Screens.MainMenuScreen, Survival);
            this.game.WaitForScreen(this.Screens.GamePlayScreen);
            // The Survival entry runs its logic in GameMode.Strategy.
            Assert.Equal(GameMode.Strategy, this.Logic.GameMode);
            this.PlayUntilPausable();

            int score = 0;
            // Runs on the game thread so that the score and board are not changed while a frame is
            // being run.
            this.game.Run(() =>
            {
                var broken = new List<Marble>();
                // Sixty marbles are scored as one break on each pass, until the score reaches
                // 5,000,000.
                for (int i = 0; i < 60; i++) broken.Add(new Marble());
                while (this.Logic.ScoreManager.Score < 5000000) this.Logic.ScoreManager.AddBreakingScore(broken);
                score = this.Logic.ScoreManager.Score;
                // A marble whose position lies above the board; the next wait expects it to bring
                // the game over message.
                this.Logic.Board[0, 0] = new Marble { Position = new Vector2(0, -200) };
            });
            // The logic can already be null if the game ended within these frames, so either state
            // counts.
            this.game.FramesUntil(() => this.Logic == null || this.Logic.AnimationState == Animation.GameOverMessage);
            this.game.Press(Keys.Enter);
            this.game.WaitForScreen(this.Screens.MainMenuScreen);

            // No profile is signed in at this point, so the score is filed under "Guest".
            Assert.Contains(HighScoreManager.HighScores.GetTable(HighScoreTableID.StrategyTableID).TableEntries,
                e => e.Score == score && e.PlayerName == "Guest");
        }

        [Fact]
        public void HighScoresAwardsAndHelpOpenPageAndGoBack()
        {
            this.game.ReachMainMenu();
            this.game.Choose(this.Screens.MainMenuScreen, HighScores);
            this.game.WaitForScreen(this.Screens.HighScoresScreen);
            // Right pages through the high score tables; the Escape after it needs no explicit
            // wait, since Choose first waits for the main menu.
            this.game.Press(Keys.Right);
            this.game.Press(Keys.Right);
            this.game.Press(Keys.Escape);

            this.game.Choose(this.Screens.MainMenuScreen, Awards);
            this.game.WaitForScreen(this.Screens.AwardsScreen);
            this.game.Press(Keys.Down);
            this.game.Press(Keys.Escape);

            this.game.Choose(this.Screens.MainMenuScreen, Help);
            this.game.WaitForScreen(this.Screens.HelpScreen);
            this.game.Press(Keys.Down);
            this.game.Press(Keys.Escape);
            this.game.WaitForScreen(this.Screens.MainMenuScreen);
        }

        [Fact]
        public void OptionsToggleRumbleChangeVolumeReselectStorageShowCreditsAndTellAFriend()
        {
            ScreenManager screens = this.Screens;
            this.game.ReachMainMenu();
            this.game.Choose(screens.MainMenuScreen, Options);

            bool rumble = GameSettingsManager.GameSettings.VibrateController;
            this.game.Choose(screens.OptionsScreen, 0);
            this.game.WaitForScreen(screens.ControlsScreen);
            // Y on the controls screen flips the rumble setting.
            this.game.Press(Keys.Y);
            Assert.NotEqual(rumble, GameSettingsManager.GameSettings.VibrateController);
            this.game.Press(Keys.Escape);

            float volume = GameSettingsManager.GameSettings.SoundVolume;
            this.game.Choose(screens.OptionsScreen, 1);
            this.game.WaitForScreen(screens.SoundOptionsScreen);
            // Left lowers the volume and Right raises it again, so the shared game keeps its
            // settings for later tests.
            this.game.Press(Keys.Left);
            Assert.True(GameSettingsManager.GameSettings.SoundVolume < volume);
            this.game.Press(Keys.Right);
            float music = GameSettingsManager.GameSettings.MusicVolume;
            this.game.Press(Keys.Down);
            this.game.Press(Keys.Left);
            Assert.True(GameSettingsManager.GameSettings.MusicVolume < music);
            this.game.Press(Keys.Right);
            this.game.Press(Keys.Escape);

            // Entry 2 chooses storage again; the options screen comes back on top with a device
            // set.
            this.game.Choose(screens.OptionsScreen, 2);
            this.game.WaitForScreen(screens.OptionsScreen);
            Assert.NotNull(SelnozoGame.StorageManager.Device);

            this.game.Choose(screens.OptionsScreen, 3);
            this.game.WaitForScreen(screens.CreditsScreen);
            this.game.Press(Keys.Escape);

            this.game.Choose(screens.OptionsScreen, 4);
            // Without a signed-in profile, entry 4 shows this screen, and Enter on it signs a
            // profile in to Live.
            this.game.WaitForScreen(screens.SignInToLiveRequiredScreen);
            this.game.Press(Keys.Enter);
            try
            {
                Assert.True(Gamer.SignedInGamers[PlayerIndex.One].IsSignedInToLive);
                this.game.Choose(screens.OptionsScreen, 4);
                // With a Live profile, the options screen stays on top after thirty frames.
                this.game.Frames(30);
                Assert.Equal(screens.OptionsScreen, this.game.TopScreen());
            }
            finally
            {
                // Signing out in finally keeps later tests signed out even when an assert fails.
                this.game.Run(() => SignedInGamer.SignOut(PlayerIndex.One));
            }
            this.game.Press(Keys.Escape);
            this.game.WaitForScreen(screens.MainMenuScreen);
        }

        [Fact]
        public void TrialPromoEndsASurvivalGameAndPurchaseNeedsALiveProfile()
        {
            ScreenManager screens = this.Screens;
            this.game.ReachMainMenu();
            this.game.Choose(screens.MainMenuScreen, Survival);
            this.game.WaitForScreen(screens.GamePlayScreen);
            // Sets the private trial timer to 199.9 so that the following frames bring up the
            // promo screen.
            this.game.Run(() => typeof(ScreenManager).GetField("elapsedTrialModeTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screens, 199.9));
            this.game.WaitForScreen(screens.PromoScreen);
            this.game.Press(Keys.Enter);
            this.game.WaitForScreen(screens.MainMenuScreen);
            Assert.Null(this.Logic);

            this.game.Press(Keys.Escape);
            this.game.WaitForScreen(screens.ExitConfirmationScreen);
            // Without a Live profile, pressing X on the exit confirmation leads to the purchase
            // refusal screen.
            this.PressPadX();
            this.game.WaitForScreen(screens.PurchaseNotAllowedScreen);
            this.game.Press(Keys.Escape);
            this.game.WaitForScreen(screens.MainMenuScreen);

            // Signs in a Live profile; with it, X on the exit confirmation returns to the main
            // menu and the game stays in trial mode.
            this.game.Run(() => Guide.ShowSignIn(1, true));
            try
            {
                this.game.Press(Keys.Escape);
                this.game.WaitForScreen(screens.ExitConfirmationScreen);
                this.PressPadX();
                this.game.WaitForScreen(screens.MainMenuScreen);
                Assert.True(SelnozoGame.IsTrialMode());
            }
            finally
            {
                this.game.Run(() => SignedInGamer.SignOut(PlayerIndex.One));
            }
        }

        [Fact]
        public void ADisconnectedControllerPausesTheGameUntilItsPlayerGoesOn()
        {
            ScreenManager screens = this.Screens;
            this.game.ReachMainMenu();
            this.game.Choose(screens.MainMenuScreen, Survival);
            this.game.WaitForScreen(screens.GamePlayScreen);

            // Marks pad one as disconnected, which brings the disconnected screen up over the
            // game; Enter there goes back to the game.
            this.game.Run(() => SelnozoGame.InputHelper.GamePadWasDisconnected[0] = true);
            this.game.WaitForScreen(screens.ControllerDisconnectedScreen);
            this.game.Press(Keys.Enter);
            this.game.WaitForScreen(screens.GamePlayScreen);

            this.PlayUntilPausable();
            this.game.Press(Keys.Escape);
            this.game.Choose(screens.InGameMenuScreen, 4);
            this.game.WaitForScreen(screens.MainMenuScreen);
        }

        /// <summary>
        /// The purchase button is the pad's X; the pad state is given for one frame, and the pad
        /// going back to the machine's real (absent) one is not taken for a disconnect.
        /// </summary>
        private void PressPadX()
        {
            this.game.Run(() => SelnozoGame.InputHelper.CurrentGamePadStates[0] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.X));
            // X is held for this one frame only.
            this.game.Frames(1);
            this.game.Run(() => SelnozoGame.InputHelper.GamePadWasDisconnected[0] = false);
            this.game.Frames(1);
        }
    }
}
