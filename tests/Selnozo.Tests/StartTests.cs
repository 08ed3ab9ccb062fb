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
            if (this.game.TopScreen() == screens.SplashScreen)
            {
                this.game.WaitForScreen(screens.SplashScreen);
                this.game.Press(Keys.Enter);
            }
            this.game.WaitForScreen(screens.MainMenuScreen);

            Assert.NotNull(SelnozoGame.StorageManager.Device);
            var entries = (IList)typeof(MenuScreen).GetProperty("MenuEntries", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screens.MainMenuScreen);
            Assert.Equal(8, entries.Count);

            this.game.Press(Keys.Escape);
            this.game.WaitForScreen(screens.ExitConfirmationScreen);
            this.game.Press(Keys.Escape);
            this.game.WaitForScreen(screens.MainMenuScreen);
        }
    }
}
