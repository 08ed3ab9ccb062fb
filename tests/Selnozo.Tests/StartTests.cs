/*
 * Checks the start path: from the splash key to the main menu, a storage device is chosen, the
 * main menu holds eight entries read through its private MenuEntries, and Escape there asks to
 * exit.
 */
using System.Collections;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Selnozo.Source.Screens;
using Xunit;

namespace Selnozo.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        private readonly GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void SplashKeyChoosesStorageAndLoadsIntoMainMenuWhoseCancelAsksToExit()
        {
            ScreenManager screens = this.game.Screens;
            this.game.ReachMainMenu();

            Assert.NotNull(SelnozoGame.StorageManager.Device);
            var entries = (IList)typeof(MenuScreen).GetProperty("MenuEntries", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screens.MainMenuScreen);
            Assert.Equal(8, entries.Count);

            this.game.Press(Keys.Escape);
            this.game.WaitForScreen(screens.ExitConfirmationScreen);
            // A second Escape cancels the exit, leaving the main menu for the next test.
            this.game.Press(Keys.Escape);
            this.game.WaitForScreen(screens.MainMenuScreen);
        }
    }
}
