using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// Base class for the screens that allow the user to choose from a list
    /// of menu entries.
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        #region Entries

        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// Position of menu screen title
        /// </summary>
        protected Vector2 titlePosition = DefaultMenuScreenTitlePosition;

        /// <summary>
        /// Position of menu items
        /// </summary>
        protected Vector2 menuItemsPosition = DefaultMenuItemsPosition;

        /// <summary>
        /// Position of menu background
        /// </summary>
        protected Vector2 menuBackgroundPosition = DefaultMenuBackgroundPosition;

        /// <summary>
        /// Texture of background instantiated upon screen loading
        /// </summary>
        protected Texture2D backgroundTexture = DefaultMenuBackgroundTexture;

        /// <summary>
        /// Menu color for titles.
        /// </summary>
        protected static readonly Color MenuTitleColor = new Color(255, 169, 48);

        private List<MenuEntry> menuEntries = new List<MenuEntry>();

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen()
        {
            // Transitions take half a second in each direction; Draw hides the entries while a
            // transition on is still under way, so this length sets how long the menu stays empty.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            // assigning first repeat interval
            currentRepeatInterval = MenuFirstRepeatInterval;
        }

        /// <summary>
        /// Static content loading.
        /// </summary>
        public static void LoadContent()
        {
           // Loads the one background shared by every menu. It must run before any menu draws, or
           // Draw finds no default to fall back on.
           DefaultMenuBackgroundTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Backgrounds/menu_screen_bg");
        }

        /// <summary>
        /// Load content referenced by this screen.
        /// </summary>
        public override void LoadScreenContent()
        {
            // Entries load after the base screen content, and each entry must already be in the
            // list by now, so entries added after loading get no content.
            base.LoadScreenContent();

            // loading content for each menu entry
            foreach (MenuEntry menuEntry in menuEntries)
            {
                menuEntry.LoadItemContent();
            }
        }

        /// <summary>
        /// Changed behavior of show method, selected entry now resetted to 0.
        /// </summary>
        public override void Show()
        {
            base.Show();

            // Each Show puts the highlight back on the first entry. An empty menu still gets index
            // 0, and any select would then fail on the lookup.
            selectedEntry = 0;
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Input handler that processes the menu input and menu specific key handling.
        /// It calls out to a protected virtual method for part-specific key handling.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // All four directions are read at once, but the chain below acts on at most one,
            // checking up before down. A fresh press always wins over a held repeat.
            bool upPress = input.IsMenuUp(ControllingPlayer);
            bool upRepeat = input.IsMenuUpRepeat(ControllingPlayer);
            bool downPress = input.IsMenuDown(ControllingPlayer);
            bool downRepeat = input.IsMenuDownRepeat(ControllingPlayer);

            PlayerIndex playerIndex;

            if (upPress)
            {
                // menu up logic
                selectedEntry--;

                if (selectedEntry < 0)
                {
                    // Moving up from the first entry wraps to the last one.
                    selectedEntry = menuEntries.Count - 1;
                }

                // updating key press times for repetition
                keyPressTime = gameTime.TotalGameTime.TotalMilliseconds;
                // A fresh press restarts the timer and brings back the longer first delay, so a
                // held key waits 600 ms before its first repeat.
                currentRepeatInterval = MenuFirstRepeatInterval;

                Sound.Play(SoundEntry.MenuNavigation);
            }
            else if (upRepeat)
            {
                TimeSpan delta = gameTime.TotalGameTime;

                // menu up REPEAT logic
                if ((delta.TotalMilliseconds - keyPressTime) >= currentRepeatInterval)
                {
                    selectedEntry--;

                    if (selectedEntry < 0)
                    {
                        selectedEntry = menuEntries.Count - 1;
                    }

                    // updating key press times for repetition
                    keyPressTime = gameTime.TotalGameTime.TotalMilliseconds;
                    // After the first repeat, the shorter interval keeps a held key scrolling
                    // faster.
                    currentRepeatInterval = MenuRepeatInterval;
                    Sound.Play(SoundEntry.MenuNavigation);
                }
            }
            else if (downPress)
            {
                // menu down logic

                selectedEntry++;

                // Moving down from the last entry wraps to the first one.
                if (selectedEntry >= menuEntries.Count)
                {
                    selectedEntry = 0;
                }

                // updating key press times for repetition
                keyPressTime = gameTime.TotalGameTime.TotalMilliseconds;
                currentRepeatInterval = MenuFirstRepeatInterval;

                Sound.Play(SoundEntry.MenuNavigation);
            }
            else if (downRepeat)
            {

                TimeSpan delta = gameTime.TotalGameTime;

                // menu down running logic
                if ((delta.TotalMilliseconds - keyPressTime) >= currentRepeatInterval)
                {
                    selectedEntry++;

                    if (selectedEntry >= menuEntries.Count)
                    {
                        selectedEntry = 0;
                    }

                    // updating key press times for repetition
                    keyPressTime = gameTime.TotalGameTime.TotalMilliseconds;
                    currentRepeatInterval = MenuRepeatInterval;
                    Sound.Play(SoundEntry.MenuNavigation);
                }
            }
            else // no key pressed
            {
                // Letting go of every direction brings back the long first delay, so the next hold
                // starts slow again.
                currentRepeatInterval = MenuFirstRepeatInterval;
            }


            // Select and cancel are checked after navigation in the same frame, so a select acts
            // on the entry just moved to.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Uses selectedEntry, not entryIndex, so an override that passes some other index does
            // not change which entry gets triggered.
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);
        }

        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            Sound.Play(SoundEntry.MenuBack);
            ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // Lets OnCancel be hooked straight onto a MenuEntry.Selected event, as the sound
            // options Back entry does.
            OnCancel(e.PlayerIndex);
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Only an active screen marks an entry as selected, so covered screens show no
                // highlight.
                bool isSelected = IsActive && (i == selectedEntry);
                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            RelativeSpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // added because some subclasses could fail to instantiate background texture
            if (backgroundTexture == null && DefaultMenuBackgroundTexture != null)
            {
                // The texture is set once here on the first draw and then kept.
                backgroundTexture = DefaultMenuBackgroundTexture;
            }

            // While transitioning on, entries are drawn only once TransitionPosition has fallen to
            // 0.303 or below, so they appear late in the fade-in.
            if ((ScreenState != ScreenState.TransitionOn) 
                || (TransitionPosition <= 0.303f))
            {
                // Draw each menu entry in turn.
                Vector2 position = menuItemsPosition;

                for (int i = 0; i < menuEntries.Count; i++)
                {
                    MenuEntry menuEntry = menuEntries[i];

                    bool isSelected = (i == selectedEntry);
                    // Only the last entry gets an 8 px gap above it, which sets it apart from the
                    // rest of the list.
                    if (i == menuEntries.Count - 1)
                    {
                        position.Y += 8f; // add an extra padding space

                    }
                    menuEntry.Draw(this, position, i, isSelected, (i == 0),
                                    menuBackgroundPosition,
                           this.backgroundTexture,
                                    gameTime);

                    // Each entry's own height moves the cursor down, so entries with different
                    // heights stack without overlapping.
                    position.Y += menuEntry.GetHeight(this);

                }
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }


        #endregion

        /// <summary>
        /// Indexes into menuEntries. Navigation keeps it within 0..Count-1 whenever the list is not
        /// empty.
        /// </summary>
        protected int selectedEntry;
        #region Repetition constants

        private double keyPressTime;

        /// <summary>
        /// Both intervals are in milliseconds and are compared against
        /// TotalGameTime.TotalMilliseconds.
        /// </summary>
        private const double MenuFirstRepeatInterval = 600f;
        private const double MenuRepeatInterval = 200f;
        private double currentRepeatInterval;

        #endregion

        #region Position constants

        static protected readonly Vector2 DefaultMenuScreenTitlePosition = GameScreen.DefaultScreenTitlePosition;
        static protected readonly Vector2 DefaultMenuItemsPosition = new Vector2(295f, 220f);
        static protected readonly Vector2 DefaultMenuBackgroundPosition = new Vector2(220f, 180f);

        protected static Texture2D DefaultMenuBackgroundTexture;
        #endregion
    }
}
