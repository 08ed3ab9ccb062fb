using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Selnozo.Source.Screens;
using Xunit;

namespace Selnozo.Tests
{
    /// <summary>
    /// Runs the one real SelnozoGame of the test run on a thread of its own (MonoGame's OpenGL
    /// device answers only the thread that created it) and steps it frame by frame.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private readonly Thread thread;

        public string StoragePath { get; } = Path.Combine(Path.GetTempPath(), "selnozo-tests-" + Guid.NewGuid().ToString("N"));

        internal SelnozoGame Game { get; private set; }

        internal ScreenManager Screens => this.Game.ScreenManager;

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("SELNOZO_STORAGE", this.StoragePath);
            this.thread = new Thread(() => { foreach (Action action in this.work.GetConsumingEnumerable()) action(); });
            this.thread.Start();
            this.Run(() =>
            {
                Program.Game = this.Game = new SelnozoGame();
                this.Game.RunOneFrame();
            });
        }

        /// <summary>
        /// Runs the action on the game's thread and waits for it.
        /// </summary>
        public void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                this.work.Add(() => { try { action(); } catch (Exception e) { error = e; } done.Set(); });
                done.Wait();
            }
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public void Frames(int count) => this.Run(() => { for (int i = 0; i < count; i++) this.Game.RunOneFrame(); });

        /// <summary>
        /// Steps frames until the condition holds, failing after about 25 seconds of frames.
        /// </summary>
        public void FramesUntil(Func<bool> condition)
        {
            bool met = false;
            this.Run(() => { for (int i = 0; i < 1500 && !(met = condition()); i++) this.Game.RunOneFrame(); });
            Assert.True(met, "the game did not reach the expected state; screens: " + string.Join(", ", this.Screens.GetScreens().Select(s => s.GetType().Name + (s.IsExiting ? " (exiting)" : ""))));
        }

        /// <summary>
        /// Gives a key press to the game's own InputState: the screens read it in the next frame.
        /// </summary>
        public void Press(Keys key)
        {
            this.Run(() => SelnozoGame.InputHelper.CurrentKeyboardStates[0] = new KeyboardState(key));
            this.Frames(2);
        }

        internal GameScreen TopScreen() => this.Screens.GetScreens().LastOrDefault(s => !s.IsExiting);

        /// <summary>
        /// Steps frames until the screen is on top and takes input.
        /// </summary>
        internal void WaitForScreen(GameScreen screen) =>
            this.FramesUntil(() => this.TopScreen() == screen && screen.ScreenState == ScreenState.Active);

        /// <summary>
        /// Takes the game from the splash screen, with a key, to the main menu.
        /// </summary>
        internal void ReachMainMenu()
        {
            if (this.TopScreen() == this.Screens.SplashScreen)
            {
                this.WaitForScreen(this.Screens.SplashScreen);
                this.Press(Keys.Enter);
            }
            this.WaitForScreen(this.Screens.MainMenuScreen);
        }

        /// <summary>
        /// Moves the menu's selection down to the entry with the arrow key, then selects it.
        /// </summary>
        internal void Choose(MenuScreen menu, int index)
        {
            this.WaitForScreen(menu);
            FieldInfo selected = typeof(MenuScreen).GetField("selectedEntry", BindingFlags.Instance | BindingFlags.NonPublic);
            int count = ((IList)typeof(MenuScreen).GetProperty("MenuEntries", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu)).Count;
            int downs = (index - (int)selected.GetValue(menu) + count) % count;
            for (int i = 0; i < downs; i++) this.Press(Keys.Down);
            this.Press(Keys.Enter);
        }

        public void Dispose()
        {
            this.work.CompleteAdding();
            this.thread.Join();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
