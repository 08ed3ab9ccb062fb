/*
 * Shows a fixed list of caption-and-text paragraphs inside a clipped region that the player
 * scrolls with menu up and down. HandleInput picks a scrolling state and resets the speed to
 * MinScrollSpeed whenever the direction changes. Update accelerates that speed by elapsed
 * milliseconds and moves currentOffset.Y, clamped between MinEntryOffset and 0. Draw lays out the
 * paragraphs from HelpEntriesArchor plus that offset under a scissor rectangle. The static
 * LoadContent must run before any Draw, because the font and textures are shared static fields.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Selnozo.Source.Utils;
using Selnozo.Source.Screens.NavigationBar;

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// Help screen
    /// </summary>
    public class HelpScreen : GameScreen
    {

        //Const and static members	
        private static Color DefaultHelpTextColor = new Color(180, 180, 180);
        private static Color CaptionHelpTextColor = new Color(255, 132, 74);		
        private static Vector2 HelpTextBackgroundPosition = new Vector2(135, 165);
        /// <summary>
        /// Top-left of the first caption when the offset is 0. Its X matches the scissor
        /// rectangle's left edge (235), and it sits 7 pixels below the clip top (215).
        /// </summary>
        private static Vector2 HelpEntriesArchor = new Vector2(235, 222);        
        private static readonly Vector2 DownArrowPosition = new Vector2(900, 600);
        private static readonly Vector2 UpArrowPosition = new Vector2(950, 600);

        private const float ParagraphTextOffsetY = 0;
        private const float GapBetweenParagraphsY = 24;
        /// <summary>
        /// Lowest allowed offset. At this value the first caption starts at Y 222 - 2860 = -2638.
        /// It is a fixed number, not computed from the measured text height, so adding or
        /// shortening paragraphs needs it adjusted by hand.
        /// </summary>
        private const float MinEntryOffset = -2860;

        /// <summary>
        /// Speeds are in pixels per millisecond and acceleration in pixels per millisecond squared,
        /// matching the millisecond elapsed time used in Update.
        /// </summary>
        private const float MinScrollSpeed = 0.01f;
        private const float MaxScrollSpeed = 0.26f;
        private const float ScrollAcceleration = 0.0006f;

        /// <summary>
        /// Clip area for the paragraph text: Top is 215 and Bottom is 215 + 325 = 540. Draw uses
        /// these edges both for the scissor test and to skip paragraphs that are fully out of view.
        /// </summary>
        public static readonly Rectangle HelpTextScissorRectangle = new Rectangle(235, 215, 805, 325);

        private const float HelpTextScale = 0.91f;

        //Members
        private HelpScreenState helpScreenState;
        private HelpTextParagraph[] helpParagraphs;
        /// <summary>
        /// Only Y is ever changed, and it stays within [MinEntryOffset, 0]. At 0 the text is
        /// scrolled to its start.
        /// </summary>
        private Vector2 currentOffset = Vector2.Zero;
        private float currentScrollSpeed;

        /// <summary>
        /// Created once per instance and reused every frame, so Draw allocates no render state.
        /// </summary>
        private RasterizerState ScissorTestRasterizerState;

        /// <summary>
        /// Static and shared by every HelpScreen instance. These stay null until the static
        /// LoadContent has run.
        /// </summary>
        private static SpriteFont helpTextFont;
        private static Texture2D upArrow;
        private static Texture2D downArrow;
        private static Texture2D helpTextBackgroundTexture;
       

        /// <summary>
        /// Construction
        /// </summary>
        public HelpScreen()
        {
            screenTitleTextureName = "Textures/Screens/Help/help_screen_title";

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            ScissorTestRasterizerState = new RasterizerState() { ScissorTestEnable = true };

            // Create our menu entries.
            CreateEntries();
        }

        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public static new void LoadContent()
        {
            helpTextBackgroundTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Backgrounds/help_text_bg");
            helpTextFont = SelnozoGame.Content.Load<SpriteFont>("Textures/Fonts/HelpTextFont");
            upArrow = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Help/arrow_up");
            downArrow = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Help/arrow_down");
        }

        /// <summary>
        /// Updates the state of the screen
        /// </summary>
        /// <param name="gameTime">Game time</param>
        /// <param name="otherScreenHasFocus">If another screen has focus</param>
        /// <param name="coveredByOtherScreen">If the screen is covered by another screen</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!otherScreenHasFocus)
            {
                // Only applies while this screen has focus. An active, uncovered screen shows the
                // back-button look. Any other non-hidden state, such as a transition, shows the
                // empty look. A hidden screen leaves the bar unchanged.
                if (ScreenState == ScreenState.Active && !coveredByOtherScreen)
                    ScreenManager.NavigationBar.SetLook(NavigationBarLooks.GenericBackScreenLook);
                else if (ScreenState != ScreenState.Hidden)
                    ScreenManager.NavigationBar.SetLook(NavigationBarLooks.EmptyLook);
            }

            // Milliseconds, so at about 16.67 ms per frame the speed grows by roughly 0.01 each
            // frame.
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            switch (helpScreenState)
            {
                // Speed is raised before the offset moves, so even the first frame moves at
                // MinScrollSpeed plus one frame of acceleration. Starting from 0.01, the speed
                // reaches the 0.26 cap after about 25 frames. After that it moves about 0.26 ×
                // 16.67 ≈ 4.3 pixels per frame.
                case HelpScreenState.ScrollingDown:
                    {                        
                        //Update scrolling speed (apply acceleration)
                        //and check for max speed to prevent moving too fast...
                        currentScrollSpeed += ScrollAcceleration * elapsedTime;
                        if (currentScrollSpeed > MaxScrollSpeed)
                            currentScrollSpeed = MaxScrollSpeed;

                        // Scrolling down lowers Y, moving the text upward; the clamp below stops
                        // it at MinEntryOffset.
                        currentOffset.Y -= (currentScrollSpeed * elapsedTime);

                        //Prevent moving too far...
                        if (currentOffset.Y < MinEntryOffset)
                            currentOffset.Y = MinEntryOffset;
                        
                        break;
                    }

                case HelpScreenState.ScrollingUp:
                    {
                        //Update scrolling speed (apply acceleration)
                        //and check for max speed to prevent moving too fast...
                        currentScrollSpeed += ScrollAcceleration * elapsedTime;
                        if (currentScrollSpeed > MaxScrollSpeed)
                            currentScrollSpeed = MaxScrollSpeed;

                        // Scrolling up raises Y back toward 0, the start of the text, and is
                        // clamped there.
                        currentOffset.Y += (currentScrollSpeed * elapsedTime);

                        //Prevent moving too far...
                        if (currentOffset.Y > 0)
                            currentOffset.Y = 0;
                        
                        break;
                    }

                // Idle leaves both the offset and currentScrollSpeed untouched. The next press
                // resets the speed anyway.
                case HelpScreenState.Idle:
                    break;
            }
        }

        /// <summary>
        /// Handles user input
        /// </summary>
        /// <param name="gameTime">Game time</param>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;

            //Exit screen...
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                Sound.Play(SoundEntry.MenuBack);
                // Select and cancel both leave the screen with the same back sound. Execution
                // continues into the scrolling checks below in the same call.
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                Sound.Play(SoundEntry.MenuBack);
                ExitScreen();
            }

            // Down is checked first, so it wins if both directions are held. While the same
            // direction stays held the state does not change, so the speed keeps its accumulated
            // acceleration instead of being reset.
            if (input.IsMenuDown(ControllingPlayer) || input.IsMenuDownRepeat(ControllingPlayer))
            {
                if (helpScreenState != HelpScreenState.ScrollingDown)
                {
                    helpScreenState = HelpScreenState.ScrollingDown;
                    currentScrollSpeed = MinScrollSpeed;
                }
            }
            else if (input.IsMenuUp(ControllingPlayer) || input.IsMenuUpRepeat(ControllingPlayer))
            {
                if (helpScreenState != HelpScreenState.ScrollingUp)
                {
                    helpScreenState = HelpScreenState.ScrollingUp;
                    currentScrollSpeed = MinScrollSpeed;
                }
            }
            else
                helpScreenState = HelpScreenState.Idle;
        }

        /// <summary>
        /// Draws the screen
        /// </summary>
        /// <param name="gameTime">Game time</param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            RelativeSpriteBatch relativeSpriteBatch = ScreenManager.SpriteBatch;

            //Draw background and arrows
            relativeSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // TransitionAlpha is scaled to 0–1 and multiplied into every colour channel, so all
            // drawn elements fade together during the half-second transitions.
            Color bgColor = Color.White * ((float)TransitionAlpha / 255f);
            relativeSpriteBatch.Draw(helpTextBackgroundTexture, HelpTextBackgroundPosition, bgColor);
            relativeSpriteBatch.Draw(downArrow, DownArrowPosition, bgColor);
            relativeSpriteBatch.Draw(upArrow, UpArrowPosition, bgColor);  
            relativeSpriteBatch.End();
                        
            //Draw help content - text, using scissor test to clip content!
            Rectangle scissorRectangle = HelpTextScissorRectangle;         
            // The device scissor rectangle is set from HelpTextScissorRectangle, passed through
            // ResizeRect, before the batch below begins. Only draws made with
            // ScissorTestRasterizerState are clipped by it, so the background and arrows drawn
            // above are not.
            ScreenManager.GraphicsDevice.ScissorRectangle = relativeSpriteBatch.ResizeRect(scissorRectangle);
            relativeSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, ScissorTestRasterizerState);
            
            // Running pen position. Each paragraph advances it by its caption height, then its
            // text height plus GapBetweenParagraphsY.
            Vector2 p = HelpEntriesArchor + currentOffset;                      

            foreach (HelpTextParagraph htp in helpParagraphs)
            {
                // Once p.Y passes the clip bottom (540) it only grows, so every later paragraph is
                // skipped without being measured.
                if (p.Y <= HelpTextScissorRectangle.Bottom)
                {
                    // The caption is measured and drawn at scale 1, while the body text is
                    // measured at HelpTextScale (0.91). This keeps the advance equal to the drawn
                    // height.
                    Vector2 caption_size = helpTextFont.MeasureString(htp.Caption);
                    Vector2 txt_size = helpTextFont.MeasureString(htp.Text) * HelpTextScale;

                    // A caption is drawn only if its bottom edge is below the clip top. Anything
                    // entirely above is skipped, but p.Y still advances so the layout stays
                    // correct.
                    if (p.Y + caption_size.Y > HelpTextScissorRectangle.Top)
                    {
                        bgColor = CaptionHelpTextColor * ((float)TransitionAlpha / 255f);
                        relativeSpriteBatch.DrawString(helpTextFont, htp.Caption,
                                                       p, bgColor, 0, Vector2.Zero, 1,
                                                       SpriteEffects.None, 0);
                    }

                    // ParagraphTextOffsetY is 0, so body text starts directly under the caption.
                    p.Y += caption_size.Y + ParagraphTextOffsetY;

                    if (p.Y + txt_size.Y > HelpTextScissorRectangle.Top)
                    {
                        bgColor = DefaultHelpTextColor * ((float)TransitionAlpha / 255f);
                        relativeSpriteBatch.DrawString(helpTextFont, htp.Text,
                                                       p, bgColor, 0, Vector2.Zero, HelpTextScale,
                                                       SpriteEffects.None, 0);
					}
                    // Example: two-line text measuring 40 pixels scaled to about 36.4 pushes the
                    // next caption down by 36.4 + 24 pixels.
                    p.Y += txt_size.Y + GapBetweenParagraphsY;
                }                                            
            }
				
            relativeSpriteBatch.End();            
        }        

        /// <summary>
        /// Creates entries
        /// </summary>
        private void CreateEntries()
        {
            // Array order is drawing order. Line breaks come only from the embedded newline
            // characters, since MeasureString counts every line and DrawString does not wrap to
            // the clip width.
            helpParagraphs = new HelpTextParagraph[]
                {        
                    new HelpTextParagraph("Overview", "Murphid is a hand-crafted blend of pure fun\nand addictive entertainment. Fast gameplay\nand challenging puzzles will keep you busy\nfor hours."),		      
                    new HelpTextParagraph("Objective", "Your objective is to prevent marbles from\nreaching the top of the game board.\nMatching 3 or more marbles of the same color\nwill remove them from the game board\nand help you achieve your goal. "),					
                    new HelpTextParagraph("Game modes", "Campaign mode is a magic journey\nthrough more than 70 progressively\nchallenging levels.\n\nIn Arcade mode you'll need good reaction\nand fast thinking to survive longer\nthan a few minutes.\n\nSurvival mode is the ultimate challenge.\nOnly the fittest shall survive. How long can\nyou last?"),	
                    new HelpTextParagraph("Regular Marbles", "There are many types of regular colored\nmarbles. You can remove these marbles from\ngame board by putting together 3 or more\nmarbles of the same color."),
                    new HelpTextParagraph("Special Marbles", "Blocker Marbles are special marbles that\ncannot be removed by matching. Use power-ups\nto clear them.\n\nLife Marbles can be cleared with regular marbles\nof the same color. This will earn you a life!"),	                    
                    new HelpTextParagraph("Powerups", "Powerup Marbles are unique items that can be\nearned by clearing several matches in a row\n(combo). Powerups give you special abilities\nand sometimes can produce completely\nunexpected results."),	                    
					new HelpTextParagraph("Joker Powerup", "Joker matches any regular color marble,\nthough not Blocker Marbles."), 					
                    new HelpTextParagraph("Chainsaw Powerup", "Chainsaw removes 5 marbles of any type directly\nbelow."), 					
                    new HelpTextParagraph("Bomb Powerup", "Bomb destroys all types of marbles within its\nblast radius."), 
                    new HelpTextParagraph("Other Powerups", "There are many other Powerups that you'll\nencounter during your journey. We hope you'll\nhave fun figuring out what they do."),	
                    new HelpTextParagraph("Scoring", "You earn score for each marble that is removed\nfrom the game board. The more marbles you\nremove in one match, the higher the score.\nClear more than one match in a row (combo)\nto activate your score multiplier -\nthis will help you earn score much faster."),	
                    new HelpTextParagraph("High Scores", "Murphid supports High Score Tables so you can\ntrack your best results and compare your scores\nto other players'.\nYour score is checked for qualification for\nHigh Score Table at the end of each game."),	
					new HelpTextParagraph("Awards", "You can earn prestigious in-game awards by\nperforming specific actions in the game or by\nachieving certain milestones.\n"),						
                    new HelpTextParagraph("Have Fun and Enjoy", "Northwind Games")    
                };						
        }
    }
}
