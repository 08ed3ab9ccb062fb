/*
 * Shows a credits page: a fixed list of title-and-name pairs is drawn in a centered column that
 * slides during screen transitions and fades with the transition alpha. Update switches the shared
 * navigation bar to the credits look while the screen is active and uncovered. HandleInput closes
 * the screen on either select or cancel. The static fonts must be loaded through LoadContent
 * before the first Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selnozo.Source.Utils;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selnozo.Source.View;

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// Pairs a role title with the text shown under it; both strings are drawn as given.
    /// </summary>
    public class CreditsScreenEntry
    {
        #region Fields

        public string Title = string.Empty;
        public string Name = string.Empty;

        #endregion

        #region @Structors
        public CreditsScreenEntry(string title, string name)
        {
            Title = title;
            Name = name;
        }

        #endregion
    }

    public class CreditsScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Entry i puts its title at (640, 180 + 100i) and its name 40 lower, so the second entry's
        /// name sits at (640, 320).
        /// </summary>
        private static Vector2 TextAnchor = new Vector2(640, 180);
        private static Vector2 TitleTextOffset = new Vector2(0, 0);
        private static Vector2 NameTextOffset = new Vector2(0, 40);
        private static Vector2 TextGap = new Vector2(0, 100);
        private static Color TitleTextColor = new Color(255, 132, 74);
        private static Color NameTextColor = Color.LightGray;

        /// <summary>
        /// Static, so they are loaded once for all instances. Draw dereferences them, which is why
        /// LoadContent must run first.
        /// </summary>
        static SpriteFont titleFont;
        static SpriteFont nameFont;

        List<CreditsScreenEntry> creditScreenEntries = new List<CreditsScreenEntry>();

        #endregion

        #region @Structors

        public CreditsScreen()
        {
            screenTitleTextureName = "Textures/Screens/CreditsScreen/credits_screen_title";
            screenTitlePosition = new Vector2(640, 112);

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            creditScreenEntries.Add(new CreditsScreenEntry("Game Design", "Alex Porter"));
            creditScreenEntries.Add(new CreditsScreenEntry("Art Design", "Sam Holloway"));
            creditScreenEntries.Add(new CreditsScreenEntry("Programming", "Alex Porter"));
            creditScreenEntries.Add(new CreditsScreenEntry("Special Thanks", "Jamie Fenwick, Casey Rowan, Robin Ashby"));
        }

        #endregion

        #region @Methods

        public static void LoadContent()
        {
            titleFont = SelnozoGame.Content.Load<SpriteFont>("Textures/Fonts/CreditsTitleFont");
            nameFont = SelnozoGame.Content.Load<SpriteFont>("Textures/Fonts/CreditsNameFont");
        }

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!otherScreenHasFocus)
            {
                // Active and uncovered shows the credits look; any other state except hidden
                // clears the bar to the empty look. Nothing changes while another screen has
                // focus.
                if ((ScreenState == ScreenState.Active) && (!coveredByOtherScreen))
                {
                    ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.CreditsScreenLook);
                }
                else if (ScreenState != ScreenState.Hidden)
                {
                    ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            RelativeSpriteBatch batch = ScreenManager.SpriteBatch;
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            Vector2 postion = Vector2.Zero;
            Vector2 origin;
            Color color;
            // Squaring the transition position eases the slide: at position 0.5 the factor is
            // 0.25, which moves an entering title 64 units right of its place.
            float nonLinearGap = (float)Math.Pow(TransitionPosition, 2);
            for (int i = 0; i < creditScreenEntries.Count; ++i)
            {
                postion = TextAnchor + TextGap * i + TitleTextOffset;
                // Titles and names slide opposite ways. While entering, titles come from the right
                // and names from the left over 256 units; any other state uses 718 units in the
                // reverse directions.
                if (ScreenState == ScreenState.TransitionOn)
                {
                    postion.X += nonLinearGap * 256;
                }
                else
                {
                    postion.X -= nonLinearGap * 718;
                }

                // Using half the measured string size as origin centers each line on its position.
                origin = titleFont.MeasureString(creditScreenEntries[i].Title) / 2;

                // Scaling every channel by TransitionAlpha / 255 fades the text together with the
                // screen.
                color = TitleTextColor * (TransitionAlpha / 255f);

                batch.DrawString(titleFont, creditScreenEntries[i].Title, postion, color, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);

                postion = TextAnchor + TextGap * i + NameTextOffset;
                if (ScreenState == ScreenState.TransitionOn)
                {
                    postion.X -= nonLinearGap * 256;
                }
                else
                {
                    postion.X += nonLinearGap * 718;
                }

                origin = nameFont.MeasureString(creditScreenEntries[i].Name) / 2;

                color = NameTextColor * (TransitionAlpha / 255f);

                batch.DrawString(nameFont, creditScreenEntries[i].Name, postion, color, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
            }

            batch.End();
        }

        #endregion

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;

            // Either input leaves the screen with the back sound; the out player index is not
            // used.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex) || input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                Sound.Play(SoundEntry.MenuBack);

                ExitScreen();
            }
        }

        #endregion
    }
}
