using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// A screen is a single layer that has update and draw logic, and which
    /// can be combined with other layers to build up a complex menu system.
    /// For instance the main menu, the options menu, the "are you sure you
    /// want to quit" message box, and the main game itself are all implemented
    /// as screens.
    /// </summary>
    public abstract class GameScreen
    {
        #region Properties

        /// <summary>
        /// Normally when one screen is brought up over the top of another,
        /// the first screen will transition off to make room for the new
        /// one. This property indicates whether the screen is only a small
        /// popup, in which case screens underneath it do not need to bother
        /// transitioning off.
        /// </summary>
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }


        /// <summary>
        /// Indicates how long the screen takes to
        /// transition on when it is activated.
        /// </summary>
        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }


        /// <summary>
        /// Indicates how long the screen takes to
        /// transition off when it is deactivated.
        /// </summary>
        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }


        /// <summary>
        /// Gets the current position of the screen transition, ranging
        /// from zero (fully active, no transition) to one (transitioned
        /// fully off to nothing).
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }


        /// <summary>
        /// Gets the current alpha of the screen transition, ranging
        /// from 255 (fully active, no transition) to 0 (transitioned
        /// fully off to nothing).
        /// </summary>
        public byte TransitionAlpha
        {
            // Position 0 gives 255, 1 gives 0, and 0.5 gives 127 because the byte cast truncates
            // 127.5. This relies on UpdateTransition's clamp keeping the position within 0 to 1.
            get { return (byte)(255 - TransitionPosition * 255); }
        }


        /// <summary>
        /// Gets the current screen transition state.
        /// </summary>
        public ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }


        /// <summary>
        /// There are two possible reasons why a screen might be transitioning
        /// off. It could be temporarily going away to make room for another
        /// screen that is on top of it, or it could be going away for good.
        /// This property indicates whether the screen is exiting for real:
        /// if set, the screen will automatically remove itself as soon as the
        /// transition finishes.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            protected internal set { isExiting = value; }
        }


        /// <summary>
        /// Checks whether this screen is active and can respond to user input.
        /// </summary>
        public bool IsActive
        {
            get
            {
                // Input is accepted while fading in as well as when fully active.
                // otherScreenHasFocus is the value passed to the last Update, so this can lag by
                // one frame.
                return !otherScreenHasFocus &&
                       (screenState == ScreenState.TransitionOn ||
                        screenState == ScreenState.Active);
            }
        }


        /// <summary>
        /// Gets the manager that this screen belongs to.
        /// </summary>
        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }


        /// <summary>
        /// Gets the index of the player who is currently controlling this screen,
        /// or null if it is accepting input from any player. This is used to lock
        /// the game to a specific player profile. The main menu responds to input
        /// from any connected gamepad, but whichever player makes a selection from
        /// this menu is given control over all subsequent screens, so other gamepads
        /// are inactive until the controlling player returns to the main menu.
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
        }


        /// <summary>
        /// Each screen holds its own copy of the default and may move its title.
        /// </summary>
        protected Vector2 screenTitlePosition = DefaultScreenTitlePosition;

        #endregion


        #region Private/Protected fields

        private bool isPopup;
        private TimeSpan transitionOnTime = TimeSpan.Zero;
        private TimeSpan transitionOffTime = TimeSpan.Zero;
        /// <summary>
        /// A new screen starts fully off in the TransitionOn state, so it fades in over
        /// transitionOnTime.
        /// </summary>
        private float transitionPosition = 1;
        private ScreenState screenState = ScreenState.TransitionOn;
        private bool isExiting = false;
        private bool otherScreenHasFocus;
        private ScreenManager screenManager;
        private PlayerIndex? controllingPlayer;

        // locale-dependent screen title texture name, may or may not exist
        protected string screenTitleTextureName;
        /// <summary>
        /// Stays null unless a title name was set and LoadScreenContent ran; Draw skips the title
        /// while it is null.
        /// </summary>
        protected Texture2D screenTitleTexture;

        // Default title position is on top of the screen
        public static readonly Vector2 DefaultScreenTitlePosition = new Vector2( 640f, 120f );

        // Fraction that is applied to the walls static background when a menu is active
        public static readonly double PopupBackgroundFadeFactor = 0.707;

        #endregion


        #region Public methods

        /// <summary>
        /// Called by the framework when this screen should be initializing or loading content.
        /// </summary>
        public virtual void LoadScreenContent() {
            // load screen title
            if (screenTitleTextureName != null && screenTitleTextureName != String.Empty) {
                // A null or empty name skips loading, so the screen draws no title.
                screenTitleTexture = SelnozoGame.Content.Load<Texture2D>( screenTitleTextureName );
            }
        }

        /// <summary>
        /// Called by the framework when this screen should be unloading content.
        /// </summary>
        public virtual void UnloadScreenContent()
        {
        }

        /// <summary>
        /// Called by the manager when the screen goes through a volatile level condition, i.e. when it's shown.
        /// </summary>
        public virtual void Show()
        {
        }

        /// <summary>
        /// Allows the screen to update. In here, we set transition positions, states, etc.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Stored so IsActive can report focus between updates.
            this.otherScreenHasFocus = otherScreenHasFocus;

            // Exiting takes priority over being covered, so an exiting screen keeps fading out
            // even when covered.
            if (isExiting)
            {
                // If the screen is going away to die, it should transition off.
                screenState = ScreenState.TransitionOff;

                // The screen is removed only once the position reaches 1, after the fade has
                // completed.
                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    // When the transition finishes, remove the screen.
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                // If the screen is covered by another, it should transition off.
                if (UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    // Still busy transitioning.
                    screenState = ScreenState.TransitionOff;
                }
                else
                {
                    // Transition finished!
                    screenState = ScreenState.Hidden;
                }
            }
            else
            {
                // Otherwise the screen should transition on and become active.
                if (UpdateTransition(gameTime, transitionOnTime, -1))
                {
                    // Still busy transitioning.
                    screenState = ScreenState.TransitionOn;
                }
                else
                {
                    // Transition finished!
                    screenState = ScreenState.Active;
                }
            }
        }


        /// <summary>
        /// Helper for updating the screen transition position.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            // How much should we move by?
            float transitionDelta;

            // A zero duration would divide by zero; a delta of 1 finishes the transition in a
            // single update. For example, a 16.67 ms frame against 0.2 s gives about 0.083 per
            // update, or about 12 updates.
            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);


            // Update the transition position.
            transitionPosition += transitionDelta * direction;


            // Did we reach the end of the transition?
            if (((direction < 0) && (transitionPosition <= 0)) ||
                ((direction > 0) && (transitionPosition >= 1)))
            {
                // Clamping stops an overshoot such as 1.05 or -0.03 from reaching TransitionAlpha.
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }


            // Otherwise we are still busy transitioning.
            return true;
        }


        /// <summary>
        /// Allows the screen to handle user input. Unlike Update, this method
        /// is only called when the screen is active, and not when some other
        /// screen has taken the focus.
        /// </summary>
        public virtual void HandleInput(InputState input, GameTime gameTime)
        {
        }


        /// <summary>
        /// This is called when the screen should draw itself. In our case
        /// it basically does nothing but add a screen title if it is set.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
            // screen title
            if (screenTitleTexture != null) {
                // ScreenManager must already be set, or this throws.
                RelativeSpriteBatch spriteBatch = ScreenManager.SpriteBatch;

                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                Vector2 origin = new Vector2(screenTitleTexture.Width / 2f, screenTitleTexture.Height / 2f);
                // The title fades with the screen: alpha 255 gives opaque white and 0 gives fully
                // transparent.
                Color color = Color.White * ((float)TransitionAlpha / 255);
                spriteBatch.Draw(screenTitleTexture, screenTitlePosition, 1f, color, 0f, origin);

                spriteBatch.End();
            }
        }

        /// <summary>
        /// Tells the screen to go away. Unlike ScreenManager.RemoveScreen, which
        /// instantly kills the screen, this method respects the transition timings
        /// and will give the screen a chance to gradually transition off.
        /// </summary>
        public void ExitScreen() {
            // Update removes the screen after the fade, so isExiting alone is enough here.
            if (TransitionOffTime == TimeSpan.Zero) {
                // If the screen has a zero transition time, remove it immediately.
                ScreenManager.RemoveScreen( this );
            } else {
                // Otherwise flag that it should transition off and then exit.
                isExiting = true;
            }
        }

        /// <summary>
        /// Tells the screen en exit its Parent and also remove itself. This is exclusively used
        /// by pop-ups, i.e. message boxes.
        /// </summary>
        public void ExitParent() {
            // The parent is looked up while this screen is still registered. A null parent means
            // only this screen goes away.
            GameScreen parent = ScreenManager.GetParentScreen( this );

            // Remove us
            ScreenManager.RemoveScreen( this );

            // Exit parent (causes this screen to be removed again)
            if( parent != null )
                parent.ExitScreen();
        }

        #endregion
    }
}
