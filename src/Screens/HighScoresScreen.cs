/*
 * Shows one of three high-score tables at a time, switched with menu left and right, and closes on
 * select or cancel. The table index serves as a game mode when choosing the title texture and as a
 * table id when fetching entries, so the 0–2 cycle in HandleInput must stay in step with both.
 * Draw fades everything by the transition alpha and draws an alternating stripe for each row. On
 * filled rows it also draws a right-aligned rank, the player name and a right-aligned score.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Selnozo.Source.Utils;
using Selnozo.Source.Model.Engine;
using Selnozo.Source.Model.HighScores;

namespace Selnozo.Source.Screens {
    public class HighScoresScreen : GameScreen {
        #region Fields

        /// <summary>
        /// Title positions per mode; SetTitle picks one together with the title texture.
        /// </summary>
        private static readonly Vector2 CampaignTitlePosition = new Vector2(642, 114);
        private static readonly Vector2 ArcadeTitlePosition = new Vector2(642, 114);
        private static readonly Vector2 StrategyTitlePosition = new Vector2(642, 114);

        /// <summary>
        /// Number and score positions are right edges: Draw subtracts the measured text width so
        /// those columns align right, while names align left.
        /// </summary>
        private static readonly Vector2 NamePosition = new Vector2(280, 174);
        private static readonly Vector2 NumberPosition = new Vector2(255, 174);
        private static readonly Vector2 ScorePosition = new Vector2(1060, 174);

        private static readonly Vector2 StripePosition = new Vector2(200, 174);
        private static readonly Vector2 LeftArrowPosition = new Vector2(200, 95);
        private static readonly Vector2 RightArrowPosition = new Vector2(1055, 95);

        /// <summary>
        /// Vertical distance between rows; row i is drawn LineGap × i below the first row's
        /// positions, so row 3 sits 126 lower.
        /// </summary>
        private static readonly int LineGap = 42;

        private static readonly Color HighScoreTextColor = new Color(255, 132, 74);

        private static SpriteFont highScoreTextFont;

        private static Texture2D leftArrow;
        private static Texture2D rightArrow;
        private static Texture2D stripeTextureEven;
        private static Texture2D stripeTextureOdd;

        /// <summary>
        /// Index 0–2 of the table on show; cast to GameMode for the title and to HighScoreTableID
        /// for the entries.
        /// </summary>
        private int currentTableID;

        #endregion

        #region Initialization

        /// <summary>
        /// currentTableID is still zero here, so the first title matches table 0.
        /// </summary>
        public HighScoresScreen() {
            SetTitle();

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Load

        /// <summary>
        /// Loads the font and textures into static fields shared by every instance; it must run
        /// before any instance draws.
        /// </summary>
        public static void LoadContent() {
            highScoreTextFont = SelnozoGame.Content.Load<SpriteFont>("Textures/Fonts/HighScoreTextFont");

            leftArrow = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/HighScores/arrow_left");
            rightArrow = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/HighScores/arrow_right");
            stripeTextureEven = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/HighScores/stripe_01");
            stripeTextureOdd = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/HighScores/stripe_02");
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (otherScreenHasFocus == true)
                return;

            // Uses the back-screen navigation look only while fully active and uncovered. During
            // transitions or while covered the bar is set empty, and a hidden screen leaves it
            // alone.
            if (ScreenState == ScreenState.Active && coveredByOtherScreen == false) {
                ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.GenericBackScreenLook);
            } else if (ScreenState != ScreenState.Hidden) {
                ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
            }
        }

        public override void Draw(GameTime gameTime) {
            RelativeSpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // TransitionAlpha is divided by 255, so 255 gives full colour and 128 about half.
            Color safeArrowColor = Color.White * (TransitionAlpha / 255f);

            spriteBatch.Draw(leftArrow, LeftArrowPosition, safeArrowColor);
            spriteBatch.Draw(rightArrow, RightArrowPosition, safeArrowColor);

            // If no table is returned, the rows are skipped but the arrows still draw.
            HighScoreTable table = HighScoreManager.HighScores.GetTable((HighScoreTableID) this.currentTableID);

            Color safeTextColor = HighScoreTextColor * (TransitionAlpha / 255f);
            Color safeStripeColor = Color.White * (TransitionAlpha / 255f);

            if (table != null) {
                Vector2 position = new Vector2();

                // Every row gets a stripe, alternating between the two textures by parity, even
                // when its entry is empty.
                for (int i = 0; i < table.TableEntries.Length; i++) {
                    position = StripePosition;
                    position.Y += (LineGap * i);

                    spriteBatch.Draw((i % 2 == 0 ? stripeTextureEven : stripeTextureOdd), position, safeStripeColor);

                    // Rows with an empty name or a score of zero or less show only the stripe.
                    if (table.TableEntries[i].PlayerName != "" &&
                        table.TableEntries[i].Score > 0) {

                        // rank number
                        string text = (i + 1).ToString();

                        position = NumberPosition;
                        position.Y += (LineGap * i);

                        // The rank is right-aligned on NumberPosition: a "10" measuring 20 wide is
                        // drawn from x 235 so it ends at 255.
                        Vector2 textSize = highScoreTextFont.MeasureString(text);

                        position.X -= textSize.X;

                        spriteBatch.DrawString(highScoreTextFont, text, position, safeTextColor,
                                               0.0f, Vector2.Zero, 1.0f,
                                               SpriteEffects.None, 0);

                        // player name
                        text = table.TableEntries[i].PlayerName;

                        position = NamePosition;
                        position.Y += (LineGap * i);

                        spriteBatch.DrawString(highScoreTextFont, text, position, safeTextColor,
                                               0.0f, Vector2.Zero, 1.0f,
                                               SpriteEffects.None, 0);

                        // player score
                        text = table.TableEntries[i].Score.ToString("N0");

                        // N0 gives group separators and no decimals, in the current culture's
                        // format.
                        position = ScorePosition;
                        position.Y += (LineGap * i);

                        // The score ends at x 1060 the same way: a text 90 wide is drawn from x
                        // 970.
                        textSize = highScoreTextFont.MeasureString(text);

                        position.X -= textSize.X;

                        spriteBatch.DrawString(highScoreTextFont, text, position, safeTextColor,
                                               0.0f, Vector2.Zero, 1.0f,
                                               SpriteEffects.None, 0);
                    }
                }
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion

        #region Handle Input

        public override void HandleInput(InputState input, GameTime gameTime) {
            // Look up inputs for the active player profile.
            if (input.IsMenuRight(ControllingPlayer)) {
                Sound.Play(SoundEntry.MenuNavigation);

                this.currentTableID++;

                // The table index wraps from 2 to 0 going right and from 0 to 2 going left.
                if (this.currentTableID == 3) {
                    this.currentTableID = 0;
                }

                // The title is set before LoadScreenContent so that call sees the new texture name
                // and position.
                this.SetTitle();
                this.LoadScreenContent();
            }

            if (input.IsMenuLeft(ControllingPlayer)) {
                Sound.Play(SoundEntry.MenuNavigation);

                this.currentTableID--;

                if (this.currentTableID == -1) {
                    this.currentTableID = 2;
                }

                this.SetTitle();
                this.LoadScreenContent();
            }

            PlayerIndex playerIndex;

            // Select and cancel both close the screen with the back sound.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex) || input.IsMenuCancel(ControllingPlayer, out playerIndex)) {
                Sound.Play(SoundEntry.MenuBack);

                ExitScreen();
            }
        }

        #endregion

        #region Auxiliar methods

        private void SetTitle() {
            // Any index that is neither Campaign nor Arcade falls through to the strategy title.
            switch ((GameMode) this.currentTableID) {
                case GameMode.Campaign:
                    this.screenTitleTextureName = "Textures/Screens/HighScores/campaign_high_scores_screen_title";
                    this.screenTitlePosition = CampaignTitlePosition;
                    break;
                case GameMode.Arcade:
                    this.screenTitleTextureName = "Textures/Screens/HighScores/arcade_high_scores_screen_title";
                    this.screenTitlePosition = ArcadeTitlePosition;
                    break;
                default:
                    this.screenTitleTextureName = "Textures/Screens/HighScores/strategy_high_scores_screen_title";
                    this.screenTitlePosition = StrategyTitlePosition;
                    break;
            }
        }

        #endregion
    }
}
