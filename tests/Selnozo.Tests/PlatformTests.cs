/*
 * Checks the game's persistence and platform reactions on the running game: files written and read
 * back by PersistentGameData, recovery when the storage folder disappears, saving on exit only
 * outside trial mode, and a sign-in that ends a game. Files are inspected in the one container
 * folder under the fixture's storage path, and any sign-in is undone in finally so later tests
 * start signed out.
 */
using System.IO;
using System.Linq;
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
    /// Saving and loading through the storage stand-in, the trial check on exit and sign-in
    /// changes, as the running game joins them.
    /// </summary>
    [Collection("Game")]
    public class PlatformTests
    {
        private readonly GameFixture game;

        public PlatformTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// The single folder that the game saves into under the storage path; Single throws if
        /// there is none or more than one.
        /// </summary>
        private string Container => Directory.GetDirectories(this.game.StoragePath).Single();

        [Fact]
        public void SavedHighScoreAndStageComeBackAndAMissingFileKeepsTheDefaults()
        {
            this.game.ReachMainMenu();
            this.game.Run(() =>
            {
                HighScoreManager.HighScores.AddScore(HighScoreTableID.ArcadeTableID, "Saver", 987654, false);
                CampaignProgressManager.Progress.UnlockStage(7);
                PersistentGameData.SaveData();
                // All four data files must exist after one save.
                Assert.All(new[] { "settings.dat", "highscores.dat", "campaign.dat", "awards.dat" },
                    file => Assert.True(File.Exists(Path.Combine(this.Container, file)), file));

                // Resetting the managers to their defaults before loading shows that the score and
                // stage come back from the files.
                HighScoreManager.Initialize();
                CampaignProgressManager.Initialize();
                PersistentGameData.LoadData();
                Assert.True(CampaignProgressManager.Progress.IsStageUnlocked(7));
                Assert.Contains(HighScoreManager.HighScores.GetTable(HighScoreTableID.ArcadeTableID).TableEntries,
                    e => e.PlayerName == "Saver" && e.Score == 987654);

                // With campaign.dat gone, loading keeps the default progress: stage 0 open and
                // stage 7 locked.
                File.Delete(Path.Combine(this.Container, "campaign.dat"));
                CampaignProgressManager.Initialize();
                PersistentGameData.LoadData();
                Assert.True(CampaignProgressManager.Progress.IsStageUnlocked(0));
                Assert.False(CampaignProgressManager.Progress.IsStageUnlocked(7));
            });
        }

        [Fact]
        public void ALostStorageDeviceIsChosenAgainAndTheDataReloaded()
        {
            this.game.ReachMainMenu();
            // Deleting the whole storage folder makes the game pick a device again and reload
            // through LoadingScreen, ending at the main menu.
            this.game.Run(() => Directory.Delete(this.game.StoragePath, true));
            this.game.FramesUntil(() => this.game.TopScreen() == this.game.Screens.LoadingScreen);
            Assert.True(SelnozoGame.StorageManager.Device.IsConnected);
            this.game.WaitForScreen(this.game.Screens.MainMenuScreen);
        }

        [Fact]
        public void ExitSavesOnlyInTheFullGame()
        {
            this.game.ReachMainMenu();
            this.game.Run(() =>
            {
                // OnExiting is called through reflection, so its save runs without the game
                // closing.
                MethodInfo onExiting = typeof(SelnozoGame).GetMethod("OnExiting", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (string file in Directory.GetFiles(this.Container)) File.Delete(file);

                // The test game runs in trial mode, so this exit writes no files.
                onExiting.Invoke(this.game.Game, new object[] { this, new ExitingEventArgs() });
                Assert.Empty(Directory.GetFiles(this.Container));

                Guide.IsTrialMode = false;
                try
                {
                    onExiting.Invoke(this.game.Game, new object[] { this, new ExitingEventArgs() });
                }
                finally
                {
                    // Trial mode is restored even if the call throws, since later tests expect it.
                    Guide.IsTrialMode = true;
                }
                Assert.True(File.Exists(Path.Combine(this.Container, "settings.dat")));
            });
        }

        [Fact]
        public void SigningInDuringAGameEndsItAndSaysSo()
        {
            ScreenManager screens = this.game.Screens;
            this.game.ReachMainMenu();
            // One Down from the top of the main menu then Enter starts an Arcade game.
            this.game.Press(Keys.Down);
            this.game.Press(Keys.Enter);
            this.game.WaitForScreen(screens.GamePlayScreen);
            Assert.Equal(GameMode.Arcade, screens.GamePlayScreen.GamePlayLogic.GameMode);

            // Signing in during a game: one frame later the logic is gone and the status screen
            // shows over the main menu.
            this.game.Run(() => Guide.ShowSignIn(1, false));
            this.game.Frames(1);
            try
            {
                Assert.Null(screens.GamePlayScreen.GamePlayLogic);
                this.game.WaitForScreen(screens.SignInStatusChangedScreen);
                Assert.Contains(screens.MainMenuScreen, screens.GetScreens());
            }
            finally
            {
                this.game.Run(() => SignedInGamer.SignOut(PlayerIndex.One));
            }
            // Enter dismisses the status screen.
            this.game.Press(Keys.Enter);
            this.game.WaitForScreen(screens.MainMenuScreen);
        }
    }
}
