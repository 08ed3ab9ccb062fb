/*
 * Renders one frame of the marble-game screen from a GamePlayLogic, reading its board, falling,
 * next-row and next marbles, board animations, launcher position, score and AnimationState, and
 * picking the background, HUD parts and decorations by mode (arcade, strategy or campaign). The
 * static LoadContent fills the shared textures, fonts and marble shader and has to run before any
 * instance draws. Draw then layers the frame in a fixed order: background and HUD in one sprite
 * batch, the next-marble preview, the board clipped to the board rectangle with the launcher
 * around it, the decoration frame, board animations, and finally the popup that matches the
 * current AnimationState. Each stage begins and ends its own batch with its own blend, scissor or
 * effect settings. Board-space positions become screen positions through BoardToScreen, which adds
 * the board's top-left corner and the current BoardShift.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Selnozo.Source.Model;
using Selnozo.Source.Model.Animations;
using Selnozo.Source.Model.Engine;
using ProjectMercury.Renderers;
using Selnozo.Source.Model.LevelManager;

namespace Selnozo.Source.View
{
    public class GamePlayRenderer
    {
        /***********************************
         *           Static Fields         *
         ***********************************/

        #region Static Fields

        public static readonly int LeftEdge = 446;
        /// <summary>
        /// LeftEdge and TopEdge are the screen position of the board's top-left corner; every
        /// board-to-screen conversion and the animation anchor add them to board coordinates.
        /// </summary>
        public static readonly int TopEdge = 44;
        /// <summary>
        /// Same corner as a vector; the launcher uses only its Y component to place its fixed
        /// vertical offset.
        /// </summary>
        public static readonly Vector2 BoardAnchor = new Vector2(LeftEdge, TopEdge);
        /// <summary>
        /// Clip area for marbles, links and trails: 480 by 640 pixels from (446, 44), so anything
        /// outside x 446 to 926 and y 44 to 684 is cut off while the scissor test is enabled.
        /// </summary>
        public static readonly Rectangle BoardScissorRectangle = new Rectangle(LeftEdge, TopEdge, 480, 640);

        /// <summary>
        /// Nudges the guide ray one pixel down from the launcher's row-0 board position.
        /// </summary>
        private static readonly Vector2 GuideRayOffset = new Vector2(0, 1.0f);

        /// <summary>
        /// Score text is centred on these points; the campaign and strategy modes share one point,
        /// arcade has its own.
        /// </summary>
        private static readonly Vector2 ArcadeScoreOffset = new Vector2(267, 193);
        private static readonly Vector2 CampaignScoreOffset = new Vector2(260, 150);
        private static readonly Vector2 SurvivalScoreOffset = new Vector2(260, 150);
        /// <summary>
        /// All three modes use the same point, (1068, 525), as the centre of the multiplier text.
        /// </summary>
        private static readonly Vector2 ArcadeMultiplierOffset = new Vector2(1067 + 1, 524 + 1);
        private static readonly Vector2 CampaignMultiplierOffset = new Vector2(1067 + 1, 524 + 1);
        private static readonly Vector2 SurvivalMultiplierOffset = new Vector2(1067 + 1, 524 + 1);

        /// <summary>
        /// Centre points for the campaign level label and the strategy rows-survived counter.
        /// </summary>
        private static readonly Vector2 LevelIndicatorOffset = new Vector2(220, 295);
        private static readonly Vector2 SurvivedRowsOffset = new Vector2(260, 545);

        /// <summary>
        /// Popup frames are drawn with their top-left corner at the Background offsets, while the
        /// text offsets are centre points, because the text is drawn with an origin of half its
        /// measured size.
        /// </summary>
        private static readonly Vector2 GameOverPopupBackgroundOffset = new Vector2(540, 230);
        private static readonly Vector2 GameOverPopupBodyTextOffset = new Vector2(692, 360);
        private static readonly Vector2 GameOverPopupScoreTextOffset = new Vector2(692, 400);

        private static readonly Vector2 StartLevelPopupBackgroundOffset = new Vector2(540, 200);
        private static readonly Vector2 StartLevelPopupCaptionTextOffset = new Vector2(665, 270);

        /// <summary>
        /// Used instead of the standard start-level frame when a level has its own intro image.
        /// </summary>
        private static readonly Vector2 StartLevelIntroPopupBackgroundOffset = new Vector2(254, 60);

        private static readonly Vector2 LevelCompletePopupBackgroundOffset = new Vector2(490, 250);
        private static readonly Vector2 LevelCompletePopupCaptionTextOffset = new Vector2(688, 290);
        private static readonly Vector2 LevelCompletePopupBodyTextOffset = new Vector2(688, 365);
        private static readonly Vector2 LevelCompletePopupScoreTextOffset = new Vector2(688, 405);

        private static readonly Vector2 GetReadyPopupBackgroundOffset = new Vector2(432, 230);
        
        private static readonly Vector2 StageCompletePopupBackgroundOffset = new Vector2(485, 250);
        private static readonly Vector2 StageCompletePopupCaptionTextOffset = new Vector2(680, 309);

        private static readonly Vector2 GameWinPopupBackgroundOffset = new Vector2(341, 50);
        private static readonly Vector2 GameWinPopupBodyTextOffset = new Vector2(646, 450);

        /// <summary>
        /// Static assets shared by every renderer instance; they stay null until LoadContent runs,
        /// so drawing before it would fail on the first texture or font use.
        /// </summary>
        private static Texture2D campaignBackgroundTexture;
        private static Texture2D arcadeBackgroundTexture;
        private static Texture2D strategyBackgroundTexture;
        private static Texture2D gameOverTexture;
        private static Texture2D gameWinTexture;
        private static Texture2D startLevelPopupTexture;
        private static Texture2D levelCompletePopupTexture;
        private static Texture2D getReadyPopupTexture;
        private static Texture2D stageCompletePopupTexture;
        private static Texture2D marbleNormalmapTexture;
        private static Texture2D progressBarTexture;
        /// <summary>
        /// Seven danger-bar images; slot i is loaded from the file numbered i + 1, and
        /// DrawDangerBar indexes this array by item index, so the bar may have at most seven items.
        /// </summary>
        private static Texture2D[] dangerBarItemTextures = new Texture2D[7];
        private static Texture2D lifeIndicatorTexture;
        private static SpriteFont scoreFont;
        private static SpriteFont scoreMultiplierFont;
        private static SpriteFont levelIndicatorFont;
        private static SpriteFont survivedRowsFont;
        private static Texture2D horizontalMarbleLauncherBottomLayerTexture;
        private static Texture2D horizontalMarbleLauncherTopLayerTexture;
        private static Texture2D verticalMarbleLauncherBottomLayerTexture;
        private static Texture2D verticalMarbleLauncherTopLayerTexture;
        private static Texture2D guideRayVerticalTexture;
        private static Texture2D guideRayHorizontalTexture;
        private static SpriteFont popupCaptionTextFont;
        private static SpriteFont popupBodyTextFont;

        /// <summary>
        /// Shader that lights marbles through a normal map; PrepareNormalMapEffect fills its
        /// parameters before each lit batch.
        /// </summary>
        private static Effect normalmapEffect;

        #endregion

        /***********************************
         *              Static             *
         ***********************************/

        #region Static

        #region Content Loading

        public static void LoadContent()
        {
            // Load common content
            MarbleRenderer.LoadContent();

            // Each animation type loads its own assets here, ahead of AnimationRenderer, which
            // draws them during gameplay.
            FlyingLifeAnimation.LoadContent();
            UsingLifeAnimation.LoadContent();
            BreakingAnimation.LoadContent();
            BombAnimation.LoadContent();
            TectonicAnimation.LoadContent();
            DrillAnimation.LoadContent();
            LightningAnimation.LoadContent();
            BlockerBreakingAnimation.LoadContent();
            LifeEarnedAnimation.LoadContent();
            ColorizerAnimation.LoadContent();
            GameWinAnimation.LoadContent();
            StopperAnimation.LoadContent();

            // Assets from here on are read by this class's own draw methods.
            AnimationRenderer.LoadContent();

            // Load mode-specific content
            arcadeBackgroundTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Backgrounds/gameplay_bg_arcade");
            strategyBackgroundTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Backgrounds/gameplay_bg_strategy");
            campaignBackgroundTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Backgrounds/gameplay_bg_campaign");
            // Loads the per-mode decoration textures and positions that DrawBoardDecorations later
            // reads.
            BoardDecorationLooks.LoadContent();
            progressBarTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/progress_bar");
            // Loads level1 through level7 into slots 0 to 6; the loop bound is the array length,
            // so resizing the array changes how many files are requested.
            for (int i = 0; i < dangerBarItemTextures.Length; i++)
            {
                dangerBarItemTextures[i] = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Danger/level" + (i + 1));
            }
            lifeIndicatorTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/life_indicator");
            scoreFont = SelnozoGame.Content.Load<SpriteFont>("Textures/Fonts/ScoreFont");
            scoreMultiplierFont = SelnozoGame.Content.Load<SpriteFont>("Textures/Fonts/ScoreMultiplierFont");
            levelIndicatorFont = SelnozoGame.Content.Load<SpriteFont>("Textures/Fonts/LevelIndicatorFont");
            survivedRowsFont = SelnozoGame.Content.Load<SpriteFont>("Textures/Fonts/SurvivedRowsFont");

            horizontalMarbleLauncherBottomLayerTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Marbles/MarbleLauncher/horizontal_marble_launcher_bottom");
            horizontalMarbleLauncherTopLayerTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Marbles/MarbleLauncher/horizontal_marble_launcher_top");
            verticalMarbleLauncherBottomLayerTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Marbles/MarbleLauncher/vertical_marble_launcher_bottom");
            verticalMarbleLauncherTopLayerTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Marbles/MarbleLauncher/vertical_marble_launcher_top");

            guideRayHorizontalTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Marbles/MarbleLauncher/guide_ray_horizontal");
            guideRayVerticalTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Marbles/MarbleLauncher/guide_ray_vertical");

            gameOverTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/game_over_frame");
            gameWinTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/game_win_frame");

            startLevelPopupTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/level_start_frame");
            getReadyPopupTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/get_ready_frame");
            levelCompletePopupTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/level_complete_frame");
            stageCompletePopupTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/stage_complete_frame");

            popupCaptionTextFont = SelnozoGame.Content.Load<SpriteFont>("Textures/Fonts/PopupCaptionTextFont");
            popupBodyTextFont = SelnozoGame.Content.Load<SpriteFont>("Textures/Fonts/PopupBodyTextFont");

            marbleNormalmapTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Marbles/marble_normal_map");
            normalmapEffect = SelnozoGame.Content.Load<Effect>("Shaders/MarbleShader");
        }

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// The game state read on every frame; the renderer only reads it and never changes
        /// gameplay.
        /// </summary>
        private GamePlayLogic gameplay;
        /// <summary>
        /// Mid-grey tint; the sprite batch multiplies it into the texture colour, so unlit next-row
        /// marbles and their links appear at about half brightness.
        /// </summary>
        private Color NextRowDarkenColor = new Color(128, 128, 128);
        /// <summary>
        /// Chooses between the normal-mapped shader path and the plain tinted path for board and
        /// preview marbles; when true, the tint colour carries the marble's position instead of a
        /// colour.
        /// </summary>
        private bool drawWithLights;
        /// <summary>
        /// Direction of the fixed light for the shader, set to (0, 0, 1) in the constructor.
        /// </summary>
        private Vector3 defaultMarbleLightDirection;
        private Vector3 DefaultMarbleLightPowerVector = new Vector3(1f, 1f, 1f);
        /// <summary>
        /// 0.618 of full power, used to dim the lit next row the way NextRowDarkenColor dims the
        /// unlit one.
        /// </summary>
        private Vector3 NextRowMarbleLightPowerVector = new Vector3(0.618f, 0.618f, 0.618f);
        private Vector3 DefaultFallingMarbleLightPowerVector = new Vector3(1.10f, 1.10f, 1.10f);
        /// <summary>
        /// The shader takes this many dynamic lights; PrepareNormalMapEffect clears that many slots
        /// and fills no more than that.
        /// </summary>
        private const int MaxDynamicLightSources = 2;
        private const float DefaultMarbleLightPower = 1.0f;
        private const float NextRowMarbleLightPower = 0.618f;
        private const float DefaultFallingMarbleLightPower = 1.10f;

        /// <summary>
        /// Reference point of the next-marble preview; the draw methods shift it by 20 or 40 pixels
        /// depending on how many marbles come next and how they are arranged.
        /// </summary>
        private const int NextMarbleX = 1071;
        private const int NextMarbleY = 200;
        /// <summary>
        /// Both launcher layers shift 10 pixels left of the launcher column; the Y values are
        /// absolute offsets from TopEdge, not offsets from the marble row.
        /// </summary>
        private const int LauncherTopLayerOffsetX = -10;
        private const int LauncherTopLayerOffsetY = -90;
        private const int LauncherBottomLayerOffsetX = -10;
        private const int LauncherBottomLayerOffsetY = -90;

        /// <summary>
        /// Screen position of the bottom of the empty progress bar; the filled part is drawn lower
        /// by the height that is cut off.
        /// </summary>
        private const int ProgressBarX = 183;
        private const int ProgressBarY = 508;

        /// <summary>
        /// Every danger-bar image is drawn at this one point, stacked on top of the others.
        /// </summary>
        private const int DangerBarItemX = 91;
        private const int DangerBarItemY = 422;

        /// <summary>
        /// Created once per renderer; any batch started with it is clipped to the device's current
        /// ScissorRectangle.
        /// </summary>
        private RasterizerState ScissorTestRasterizerState;
        /// <summary>
        /// Reused position vectors; the draw methods overwrite their fields each frame instead of
        /// allocating new vectors.
        /// </summary>
        private Vector2 animationDrawPosition = new Vector2();
        private Vector2 nextMarbleDrawPosition = new Vector2();
        private Vector2 progressBarDrawPosition = new Vector2();
        private Vector2 dangerBarDrawPosition = new Vector2();

        #endregion

        /***********************************
         *            Constructor          *
         ***********************************/

        #region Constructor/Factory

        public GamePlayRenderer(GamePlayLogic gameplayLogic)
        {
            // The renderer holds this game logic for its whole life; every draw call reads state
            // from it.
            gameplay = gameplayLogic;
            defaultMarbleLightDirection = new Vector3(0, 0, 1);
            // The vector already has unit length, so normalizing leaves it unchanged; a direction
            // changed here needs the call so the shader gets a unit vector.
            defaultMarbleLightDirection.Normalize();
            // Scissor clipping applies only to batches that pass this state explicitly; batches
            // begun without it ignore the scissor rectangle.
            ScissorTestRasterizerState = new RasterizerState { ScissorTestEnable = true };
        }

        #endregion

        /***********************************
         *         Public Methods          *
         ***********************************/

        #region Public Methods

        public void Update(GameTime gameTime)
        {
        }

        #region Draw

        /// <summary>
        /// transitionAlpha runs from 0 (fully faded out) to 255 (fully shown) and fades the
        /// background, HUD, decorations and popups, but the marbles, launcher and animations are
        /// drawn without it.
        /// </summary>
        public void Draw(GameTime gameTime, byte transitionAlpha)
        {
            // The shared batch is read on every call, so Draw does nothing until it exists.
            RelativeSpriteBatch spriteBatch = SelnozoGame.SpriteBatch;

            if (spriteBatch == null)
            {
                return;
            }

            // This first batch holds the background and every HUD element; it has to be ended
            // before the next-marble and board stages, which begin their own batches.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // The background goes in before the early exit, so even a fully faded frame submits
            // it, at zero colour.
            DrawBackgroundElements(spriteBatch, transitionAlpha);

            // At 0 the whole screen is faded out, so the HUD, board, animations and popups are
            // skipped for this frame.
            if (transitionAlpha == 0)
            {
                spriteBatch.End();
                return;
            }

            // Mode is chosen by the logic's runtime type: campaign shows progress and lives,
            // arcade shows the danger bar, strategy shows the rows-survived count; any other type
            // gets none of them.
            if (gameplay is CampaignGamePlayLogic)
            {
                DrawProgressBar(spriteBatch, transitionAlpha);
                DrawLives(spriteBatch, transitionAlpha);
            }
            else if (gameplay is ArcadeGamePlayLogic)
            {
                DrawDangerBar(spriteBatch, transitionAlpha);
            }
            else if (gameplay is StrategyGamePlayLogic)
            {
                DrawSurvivedRowsIndicator(spriteBatch, transitionAlpha);
            }

            // Score and multiplier are drawn in every mode; their positions are chosen inside by
            // GameMode.
            DrawScore(spriteBatch, transitionAlpha);
            DrawMultiplier(spriteBatch, transitionAlpha);

            // Only campaign has a level number to show.
            if (gameplay is CampaignGamePlayLogic)
            {
                DrawLevelIndicator(spriteBatch, transitionAlpha);
            }

            // The HUD batch ends here, before the sprite stages that need other blend, scissor or
            // shader settings.
            spriteBatch.End();

            // The preview is drawn before the board, so any board sprite that overlaps it covers
            // it.
            if (CanDrawNextMarble())
            {
                if (drawWithLights)
                {
                    DrawNextMarbleWithLights(spriteBatch);
                }
                else
                {
                    DrawNextMarbleWithoutLights(spriteBatch);
                }
            }

            // Sets the scissor rectangle to the board area; the decoration stage right after
            // resets it to the full view.
            DrawBoard(spriteBatch, gameTime);

            // Decorations go after the board so the frame sits over the marble edges, and before
            // animations so effects show over the frame.
            DrawBoardDecorations(spriteBatch, transitionAlpha);

            DrawBoardAnimations(spriteBatch);

            // Popups come last so they cover everything else on screen.
            DrawPopups(spriteBatch, transitionAlpha);
        }

        #endregion

        #endregion

        /***********************************
        *          Private Methods         *
        ***********************************/

        #region Private Methods

        #region Background Elements

        private void DrawBackgroundElements(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            // Multiplying White by the fraction scales all four channels, so at transitionAlpha
            // 128 each channel becomes about 128, the premultiplied form that
            // BlendState.AlphaBlend expects.
            Color color = Color.White * (transitionAlpha / 255f);

            // A logic type other than the three listed draws no background at all.
            if (gameplay is ArcadeGamePlayLogic)
            {
                spriteBatch.Draw(arcadeBackgroundTexture, Vector2.Zero, color);
            }
            else if (gameplay is StrategyGamePlayLogic)
            {
                spriteBatch.Draw(strategyBackgroundTexture, Vector2.Zero, color);
            }
            else if (gameplay is CampaignGamePlayLogic)
            {
                spriteBatch.Draw(campaignBackgroundTexture, Vector2.Zero, color);
            }
        }

        #endregion

        #region Board

        /// <summary>
        /// Layering inside the board: the launcher's bottom layer with the guide ray, then the
        /// marbles, then the link overlays, then the launcher's top layer, so marbles pass between
        /// the two launcher layers.
        /// </summary>
        private void DrawBoard(RelativeSpriteBatch spriteBatch, GameTime gameTime)
        {
            // While the game is starting nothing on the board is drawn, launcher included.
            if (CanDrawBoard())
            {
                // This bottom layer is drawn before the scissor rectangle is set and its batch has
                // no scissor state, so it is not clipped to the board.
                if (CanDrawLauncher())
                {
                    DrawLauncher(spriteBatch, gameTime, false);
                }

                // ResizeRect converts the fixed board rectangle through the relative sprite batch
                // before it becomes the clip area; every later batch begun with
                // ScissorTestRasterizerState uses it.
                spriteBatch.GraphicsDevice.ScissorRectangle = spriteBatch.ResizeRect(BoardScissorRectangle);

                // Draws trails, fixed marbles, falling marbles and the next row in separate
                // scissored batches.
                DrawBoardMarlbes(spriteBatch, gameTime);

                // Links are drawn in their own pass after every marble, so no marble sprite covers
                // a link drawn in an earlier batch.
                if (CanDrawMarbleLinks())
                {
                    DrawBoardMarlbesLinksTop(spriteBatch);
                }

                // Top layer last, so it covers the marbles under the launcher.
                if (CanDrawLauncher())
                {
                    DrawLauncher(spriteBatch, gameTime, true);
                }
            }
        }

        /// <summary>
        /// Three scissored batches in order: falling-marble trails, then fixed board marbles with
        /// falling marbles, then the incoming next row with its own dimmer lighting or grey tint.
        /// </summary>
        private void DrawBoardMarlbes(RelativeSpriteBatch spriteBatch, GameTime gameTime)
        {
            Vector2 drawPosition;

            // Draw falling marble trail using standard alpha blending and buffer
            if (CanDrawFallingMarblesTrail())
            {
                // Trails get their own batch so they lie under every marble drawn afterwards.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, ScissorTestRasterizerState);

                // Both checks index slots 0 and 1 directly, so the falling-marble array needs at
                // least two entries.
                for (int i = 0; i < gameplay.FallingMarbles.Length; i++)
                {
                    Marble marble = gameplay.FallingMarbles[i];

                    // Only marbles still in the Falling animation leave a trail.
                    if (marble != null && marble.Animation == Animation.Falling)
                    {
                        // In domax, if one falling marble column is partially obscured, don't draw the other marble
                        if (gameplay.FallingMarbles [1] != null) {

                            // With slot 0 at a larger Y than slot 1, any falling marble on slot
                            // 0's row is skipped, so only slot 1's trail is drawn; for example Y 5
                            // against Y 3 draws only the trail of the marble at Y 3.
                            if (gameplay.FallingMarbles [0] != null && gameplay.FallingMarbles [0].BoardPosition.Y > gameplay.FallingMarbles [1].BoardPosition.Y)
                            {
                                // The comparison is on row, not identity, so a marble sharing that
                                // row loses its trail as well.
                                if (marble.BoardPosition.Y == gameplay.FallingMarbles [0].BoardPosition.Y)
                                    continue;
                            }
                            else if (gameplay.FallingMarbles [0] != null && gameplay.FallingMarbles [0].BoardPosition.Y < gameplay.FallingMarbles [1].BoardPosition.Y)
                            {
                                // The mirror case: slot 1 lower, so marbles on slot 1's row are
                                // skipped; equal rows match neither branch and both trails are
                                // drawn.
                                if (marble.BoardPosition.Y == gameplay.FallingMarbles [1].BoardPosition.Y)
                                    continue;
                            }
                        } else if (i != 0) {
                            // With slot 1 empty only slot 0's trail is drawn, and entries at
                            // higher indexes are skipped.
                            continue;
                        }
                            

                        // BoardToScreen adds BoardShift and the next line takes it off again, so
                        // falling marbles and their trails keep their place while the board
                        // shifts.
                        drawPosition = BoardToScreen(marble);
                        drawPosition.Y -= gameplay.BoardShift;

                        MarbleRenderer.DrawFallingMarbleTrail(spriteBatch, marble, drawPosition, gameTime);
                    }

                }

                spriteBatch.End();
            }

            // Fixed and falling marbles share this batch and, on the lit path, the same default
            // light settings.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, ScissorTestRasterizerState);

            // The pass is applied after Begin so the shader and the normal map in texture slot 1
            // are in place for this batch's sprites.
            if (drawWithLights)
            {
                PrepareNormalMapEffect(spriteBatch, defaultMarbleLightDirection, DefaultMarbleLightPowerVector);
                normalmapEffect.CurrentTechnique.Passes[0].Apply();
            }

            // Empty board cells hold null and are skipped.
            foreach (Marble marble in gameplay.Board)
            {
                if (marble != null)
                {
                    drawPosition = BoardToScreen(marble);
                    if (drawWithLights)
                    {
                        // On the lit path the tint colour carries the marble's normalized screen
                        // position for the shader, not a colour.
                        MarbleRenderer.DrawMarble(spriteBatch, marble, drawPosition, EncodePositionAsColor(drawPosition.X, drawPosition.Y), 0);
                    }
                    else
                    {
                        MarbleRenderer.DrawMarble(spriteBatch, marble, drawPosition, Color.White, 0);  
                    }
                }
            }

            // Same state filter as the trail pass; during fills, clears, board destruction, life
            // use and the level or game messages, no falling marbles are drawn.
            if (CanDrawFallingMarbles())
            {
                foreach (Marble marble in gameplay.FallingMarbles)
                {
                    if (marble != null)
                    {
                        drawPosition = BoardToScreen(marble);
                        // Cancels the BoardShift that BoardToScreen added, as for the trails.
                        drawPosition.Y -= gameplay.BoardShift;

                        if (drawWithLights)
                        {
                            // Falling marbles pass their current animation frame; board and
                            // next-row marbles always use frame 0.
                            MarbleRenderer.DrawMarble(spriteBatch, marble, drawPosition, EncodePositionAsColor(drawPosition.X, drawPosition.Y), marble.AnimationFrame);
                        }
                        else
                        {
                            MarbleRenderer.DrawMarble(spriteBatch, marble, drawPosition, Color.White, marble.AnimationFrame);
                        }
                    }
                }
            }

            spriteBatch.End();

            // The next row gets a batch of its own so the lit path can apply the weaker 0.618
            // light power to it alone.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, ScissorTestRasterizerState);

            if (drawWithLights)
            {
                // Refills the shader parameters with the dimmer power vector, the board's light
                // direction and the same dynamic lights.
                PrepareNormalMapEffect(spriteBatch, defaultMarbleLightDirection, NextRowMarbleLightPowerVector);
                normalmapEffect.CurrentTechnique.Passes[0].Apply();
            }

            // The next row is positioned through BoardToScreen without cancelling BoardShift, so
            // it moves with the board.
            foreach (Marble marble in gameplay.NextRow)
            {
                if (marble != null)
                {
                    drawPosition = BoardToScreen(marble);

                    if (drawWithLights)
                    {
                        MarbleRenderer.DrawMarble(spriteBatch, marble, drawPosition, EncodePositionAsColor(drawPosition.X, drawPosition.Y), 0);
                    }
                    else
                    {
                        // The unlit next row uses the grey tint to stand out from the playable
                        // board.
                        MarbleRenderer.DrawMarble(spriteBatch, marble, drawPosition, NextRowDarkenColor, 0);
                    }
                }
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Draws link overlays for board, falling and next-row marbles, each with the same position
        /// rule and tint as its marble pass, so a link lines up with its marble.
        /// </summary>
        private void DrawBoardMarlbesLinksTop(RelativeSpriteBatch spriteBatch)
        {
            // Uses the scissor rectangle set in DrawBoard, so links outside the board area are
            // clipped.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, ScissorTestRasterizerState);

            foreach (Marble marble in gameplay.Board)
            {
                if (marble != null)
                {
                    MarbleRenderer.DrawMarbleLink(spriteBatch, marble, BoardToScreen(marble), Color.White);
                }
            }

            // Same condition as the falling-marble pass, so a falling link never shows without its
            // marble.
            if (CanDrawFallingMarbles())
            {
                foreach (Marble marble in gameplay.FallingMarbles)
                {
                    if (marble != null)
                    {
                        Vector2 drawPosition = BoardToScreen(marble);
                        drawPosition.Y -= gameplay.BoardShift;
                        MarbleRenderer.DrawMarbleLink(spriteBatch, marble, drawPosition, Color.White);
                    }
                }
            }

            // Next-row links take the grey tint whether lighting is on or off.
            foreach (Marble marble in gameplay.NextRow)
            {
                if (marble != null)
                {
                    MarbleRenderer.DrawMarbleLink(spriteBatch, marble, BoardToScreen(marble), NextRowDarkenColor);
                }
            }

            spriteBatch.End();
        }
        #endregion

        #region Next Marble

        /// <summary>
        /// Lit preview: for each layout the marbles go in a batch that carries the normal-map
        /// effect, then the links in a plain batch drawn after, so the links are not shaded.
        /// </summary>
        private void DrawNextMarbleWithLights(RelativeSpriteBatch spriteBatch)
        {
            // One marble made next
            if (gameplay.NextMarbles[1] == null)
            {
                // Slot 1 empty means a single marble; if slot 0 is empty as well, nothing is
                // drawn.
                if (gameplay.NextMarbles[0] != null)
                {
                    // A single marble sits 20 pixels up and left of the reference point, at (1051,
                    // 180).
                    nextMarbleDrawPosition.X = NextMarbleX - 20;
                    nextMarbleDrawPosition.Y = NextMarbleY - 20;

                    // Passing the effect to Begin makes the batch draw its sprites with the marble
                    // shader.
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, normalmapEffect);

                    PrepareNormalMapEffect(spriteBatch, defaultMarbleLightDirection, DefaultMarbleLightPowerVector);
                    normalmapEffect.CurrentTechnique.Passes[0].Apply();

                    MarbleRenderer.DrawMarble(spriteBatch, gameplay.NextMarbles[0], nextMarbleDrawPosition, Color.White, 0);

                    // Links are drawn after the shaded batch ends so they come out unshaded and on
                    // top of the marble.
                    spriteBatch.End();

                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                    MarbleRenderer.DrawMarbleLink(spriteBatch, gameplay.NextMarbles[0], nextMarbleDrawPosition, Color.White);

                    spriteBatch.End();
                }
            }
            // Two marbles made next
            else if (gameplay.NextMarbles[0] != null && gameplay.NextMarbles[1] != null)
            {
                
                // Double horizontal
                if(gameplay.NextMarbles[0].BoardPosition.Y == gameplay.NextMarbles[1].BoardPosition.Y)
                {
                    // Two marbles on the same row are laid side by side; otherwise they are
                    // stacked.
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, normalmapEffect);

                    PrepareNormalMapEffect(spriteBatch, defaultMarbleLightDirection, DefaultMarbleLightPowerVector);
                    normalmapEffect.CurrentTechnique.Passes[0].Apply();

                    // The horizontal pair sits at x 1031 and 1071, 40 pixels apart, both at y 180,
                    // with slot 0 on the left.
                    nextMarbleDrawPosition.X = 1031;
                    nextMarbleDrawPosition.Y = NextMarbleY - 20;

                    MarbleRenderer.DrawMarble(spriteBatch, gameplay.NextMarbles[0], nextMarbleDrawPosition, Color.White, 0);

                    // The second marble goes exactly on the reference X, 40 pixels right of the
                    // first.
                    nextMarbleDrawPosition.X = NextMarbleX;
                    nextMarbleDrawPosition.Y = NextMarbleY - 20;

                    MarbleRenderer.DrawMarble(spriteBatch, gameplay.NextMarbles[1], nextMarbleDrawPosition, Color.White, 0);

                    spriteBatch.End();

                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                    nextMarbleDrawPosition.X = 1031;
                    nextMarbleDrawPosition.Y = NextMarbleY - 20;

                    MarbleRenderer.DrawMarbleLink(spriteBatch, gameplay.NextMarbles[0], nextMarbleDrawPosition, Color.White);

                    nextMarbleDrawPosition.X = NextMarbleX;
                    nextMarbleDrawPosition.Y = NextMarbleY - 20;

                    MarbleRenderer.DrawMarbleLink(spriteBatch, gameplay.NextMarbles[1], nextMarbleDrawPosition, Color.White);

                    spriteBatch.End();
                }
                // Double vertical
                else
                {
                    // Rows that differ are treated as a vertical pair, whichever one is higher on
                    // the board.
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, normalmapEffect);

                    PrepareNormalMapEffect(spriteBatch, defaultMarbleLightDirection, DefaultMarbleLightPowerVector);
                    normalmapEffect.CurrentTechnique.Passes[0].Apply();

                    // The vertical pair shares x 1051 and sits at y 160 and 200, slot 0 above slot
                    // 1.
                    nextMarbleDrawPosition.X = NextMarbleX - 20;
                    nextMarbleDrawPosition.Y = NextMarbleY - 40;

                    MarbleRenderer.DrawMarble(spriteBatch, gameplay.NextMarbles[0], nextMarbleDrawPosition, Color.White, 0);

                    // The lower marble uses the reference Y without offset, 40 pixels below the
                    // upper one.
                    nextMarbleDrawPosition.X = NextMarbleX - 20;
                    nextMarbleDrawPosition.Y = NextMarbleY;

                    MarbleRenderer.DrawMarble(spriteBatch, gameplay.NextMarbles[1], nextMarbleDrawPosition, Color.White, 0);

                    spriteBatch.End();

                    // The links reuse the marble positions so each overlay lines up with its
                    // marble.
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                    nextMarbleDrawPosition.X = NextMarbleX - 20;
                    nextMarbleDrawPosition.Y = NextMarbleY - 40;

                    MarbleRenderer.DrawMarbleLink(spriteBatch, gameplay.NextMarbles[0], nextMarbleDrawPosition, Color.White);

                    nextMarbleDrawPosition.X = NextMarbleX - 20;
                    nextMarbleDrawPosition.Y = NextMarbleY;

                    MarbleRenderer.DrawMarbleLink(spriteBatch, gameplay.NextMarbles[1], nextMarbleDrawPosition, Color.White);

                    spriteBatch.End();
                }
            }
        }

            /// <summary>
            /// Unlit preview: the same three layouts and positions as the lit version, but marbles
            /// and links share one plain batch, each link drawn right after its marble or pair.
            /// </summary>
            private void DrawNextMarbleWithoutLights(RelativeSpriteBatch spriteBatch)
            {
                // One batch for every case; when both slots are empty it opens and closes without
                // drawing anything.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                // One marble made next
                if (gameplay.NextMarbles[1] == null)
                {
                    if (gameplay.NextMarbles[0] != null)
                    {
                        // Single marble at (1051, 180), the same spot as on the lit path.
                        nextMarbleDrawPosition.X = NextMarbleX - 20;
                        nextMarbleDrawPosition.Y = NextMarbleY - 20;

                        MarbleRenderer.DrawMarble(spriteBatch, gameplay.NextMarbles[0], nextMarbleDrawPosition, Color.White, 0);
                        MarbleRenderer.DrawMarbleLink(spriteBatch, gameplay.NextMarbles[0], nextMarbleDrawPosition, Color.White);
                    }
                }
                // Two marbles made next
                else if (gameplay.NextMarbles[0] != null && gameplay.NextMarbles[1] != null)
                {
                    // Double horizontal
                    if(gameplay.NextMarbles[0].BoardPosition.Y == gameplay.NextMarbles[1].BoardPosition.Y)
                    {
                        // Horizontal pair at x 1031 and 1071, y 180.
                        nextMarbleDrawPosition.X = 1031;
                        nextMarbleDrawPosition.Y = NextMarbleY - 20;

                        MarbleRenderer.DrawMarble(spriteBatch, gameplay.NextMarbles[0], nextMarbleDrawPosition, Color.White, 0);

                        nextMarbleDrawPosition.X = NextMarbleX;
                        nextMarbleDrawPosition.Y = NextMarbleY - 20;

                        MarbleRenderer.DrawMarble(spriteBatch, gameplay.NextMarbles[1], nextMarbleDrawPosition, Color.White, 0);

                        nextMarbleDrawPosition.X = 1031;
                        nextMarbleDrawPosition.Y = NextMarbleY - 20;

                        MarbleRenderer.DrawMarbleLink(spriteBatch, gameplay.NextMarbles[0], nextMarbleDrawPosition, Color.White);

                        nextMarbleDrawPosition.X = NextMarbleX;
                        nextMarbleDrawPosition.Y = NextMarbleY - 20;

                        MarbleRenderer.DrawMarbleLink(spriteBatch, gameplay.NextMarbles[1], nextMarbleDrawPosition, Color.White);
                    }
                    // Double vertical
                    else
                    {
                        // Vertical pair at x 1051, y 160 and 200.
                        nextMarbleDrawPosition.X = NextMarbleX - 20;
                        nextMarbleDrawPosition.Y = NextMarbleY - 40;

                        MarbleRenderer.DrawMarble(spriteBatch, gameplay.NextMarbles[0], nextMarbleDrawPosition, Color.White, 0);

                        nextMarbleDrawPosition.X = NextMarbleX - 20;
                        nextMarbleDrawPosition.Y = NextMarbleY;

                        MarbleRenderer.DrawMarble(spriteBatch, gameplay.NextMarbles[1], nextMarbleDrawPosition, Color.White, 0);

                        nextMarbleDrawPosition.X = NextMarbleX - 20;
                        nextMarbleDrawPosition.Y = NextMarbleY - 40;

                        MarbleRenderer.DrawMarbleLink(spriteBatch, gameplay.NextMarbles[0], nextMarbleDrawPosition, Color.White);

                        nextMarbleDrawPosition.X = NextMarbleX - 20;
                        nextMarbleDrawPosition.Y = NextMarbleY;

                        MarbleRenderer.DrawMarbleLink(spriteBatch, gameplay.NextMarbles[1], nextMarbleDrawPosition, Color.White);
                    }
                }

                spriteBatch.End();
            }

            #endregion

        #region Board Decorations

        /// <summary>
        /// Draws the mode's decoration frame over the board; it runs after DrawBoard, whose scissor
        /// rectangle would otherwise still clip this batch to the board area.
        /// </summary>
        private void DrawBoardDecorations(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            // Widens the clip area to the whole view so the frame can reach beyond the board.
            spriteBatch.GraphicsDevice.ScissorRectangle = spriteBatch.ViewRect;

            // The scissor state stays on, but with the view rectangle it clips nothing inside the
            // screen.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, ScissorTestRasterizerState);

            Vector2 position = Vector2.Zero;
            Texture2D texture = null;
            // Only the alpha byte follows the transition; the colour channels stay at full white.
            Color decorationColor = Color.White;
            decorationColor.A = transitionAlpha;

            // The decoration is chosen by the GameMode enum, unlike the background, which is
            // chosen by logic type.
            switch(gameplay.GameMode)
            {
                case GameMode.Arcade:
                    position = BoardDecorationLooks.ArcadeDecoration.Position;
                    texture = BoardDecorationLooks.ArcadeDecoration.DecorationTexture;
                    break;
                case GameMode.Strategy:
                    position = BoardDecorationLooks.StrategyDecoration.Position;
                    texture = BoardDecorationLooks.StrategyDecoration.DecorationTexture;
                    break;
                case GameMode.Campaign:
                    position = BoardDecorationLooks.CampaingDecoration.Position;
                    texture = BoardDecorationLooks.CampaingDecoration.DecorationTexture;
                    break;
                default:
                    break;
            }

            // Draws the chosen texture at its decoration position, both read from
            // BoardDecorationLooks.
            spriteBatch.Draw(texture, position, decorationColor);

            spriteBatch.End();
        }

        #endregion

        #region Animations

        /// <summary>
        /// Every active animation gets the board origin, and AnimationRenderer places the effect
        /// relative to it.
        /// </summary>
        private void DrawBoardAnimations(RelativeSpriteBatch spriteBatch)
        {
            // Draw board animations
            foreach (BoardAnimation animation in gameplay.BoardAnimations)
            {
                if (animation != null)
                {
                    // Animations are anchored at the board's corner plus BoardShift, so they
                    // follow the board as it shifts.
                    animationDrawPosition.X = LeftEdge;
                    animationDrawPosition.Y = TopEdge + gameplay.BoardShift;

                    AnimationRenderer.DrawAnimation(gameplay, spriteBatch, animation, animationDrawPosition);
                }
            }
        }

        #endregion

        #region Popups

        /// <summary>
        /// Shows at most one popup, chosen from the current AnimationState; any other state draws
        /// none.
        /// </summary>
        private void DrawPopups(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            // The start-game state shows the get-ready frame.
            if (gameplay.AnimationState == Animation.StartGameMessage)
            {
                DrawStartGame(spriteBatch, transitionAlpha);
            }
            else if (gameplay.AnimationState == Animation.GameOverMessage)
            {
                DrawGameOver(spriteBatch, transitionAlpha);
            }
            else if (gameplay.AnimationState == Animation.GameWinMessage)
            {
                DrawGameWin(spriteBatch, transitionAlpha);
            }
            else if (gameplay.AnimationState == Animation.StartLevelMessage)
            {
                DrawStartLevel(spriteBatch, transitionAlpha);
            }
            else if (gameplay.AnimationState == Animation.LevelCompleteMessage)
            {
                DrawLevelComplete(spriteBatch, transitionAlpha);
            }
            else if (gameplay.AnimationState == Animation.StageCompleteMessage)
            {
                DrawStageComplete(spriteBatch, transitionAlpha);
            }
        }

        #endregion

        #region GameMode Specific

        #region Campaign

        /// <summary>
        /// Shows the campaign progress as the bottom part of a vertical bar texture, growing upward
        /// as CurrentValue approaches MaxValue.
        /// </summary>
        private void DrawProgressBar(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            // Runs only for campaign logic, which Draw checks before calling.
            ProgressBar progressBar = (gameplay as CampaignGamePlayLogic).ProgressBar;
            float currentValue = progressBar.CurrentValue;
            float maxValue = progressBar.MaxValue;
            // Expected to lie between 0 and 1; MaxValue must be positive for the ratio to mean
            // anything.
            float percent = currentValue / maxValue;

            Color color = Color.White;
            color.A = transitionAlpha;

            // Rows cut from the top of the texture; with a 400-pixel texture at 25 percent, (1 -
            // 0.25) * 400 = 300 rows are cut.
            int sourceRectY = (int)((1.0f - percent) * progressBarTexture.Height);
            // The source keeps the remaining bottom rows, 100 in the example above.
            Rectangle sourceRect = new Rectangle(0, sourceRectY, progressBarTexture.Width, progressBarTexture.Height - sourceRectY);
            progressBarDrawPosition.X = ProgressBarX;
            // Moves the draw down by the cut height so the bar's bottom stays fixed, at 508 + 300
            // = 808 in the example above.
            progressBarDrawPosition.Y = ProgressBarY + sourceRectY;

            spriteBatch.Draw(progressBarTexture, progressBarDrawPosition, sourceRect, color);
        }

        /// <summary>
        /// Shows one life icon for each life-bar item that is On, each at the item's own position.
        /// </summary>
        private void DrawLives(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            Color color = Color.White;
            color.A = transitionAlpha;

            // The local variable hides the field with the campaign-typed cast.
            CampaignGamePlayLogic gameplay = this.gameplay as CampaignGamePlayLogic;
            LifeBarItem[] lifeBarItems = gameplay.LifeBar.Items;
            for (int i = 0; i < lifeBarItems.Length; i++)
            {
                // Items in any other state are left out, so lost lives show as gaps.
                if (lifeBarItems[i].State == LifeBarItemState.On)
                {
                    spriteBatch.Draw(lifeIndicatorTexture, lifeBarItems[i].Position, color);
                }
            }
        }

        #endregion

        #region Arcade
        
        /// <summary>
        /// Draws each active danger level as its own image at one shared point, so the images stack
        /// on top of each other.
        /// </summary>
        private void DrawDangerBar(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            // Runs only for arcade logic, which Draw checks before calling.
            ArcadeGamePlayLogic gameplay = this.gameplay as ArcadeGamePlayLogic;
            DangerBarItem[] dangerBarItems = gameplay.DangerBar.Items;

            // Every item uses this single point; the level images themselves differ.
            dangerBarDrawPosition.X = DangerBarItemX;
            dangerBarDrawPosition.Y = DangerBarItemY;

            Color color = Color.White;

            // Loops from the last item down so item 0 is drawn last and ends up on top.
            for (int i = dangerBarItems.Length - 1; i >= 0; i--)
            {
                if (dangerBarItems[i].State != DangerBarItemState.Off)
                {
                    // The item's Transition fraction times the screen fade gives the alpha; at
                    // Transition 0.5 and transitionAlpha 255 it is 127.
                    color.A = (byte)(255 * dangerBarItems[i].Transition * (transitionAlpha / 255f));
                    spriteBatch.Draw(dangerBarItemTextures[i], dangerBarDrawPosition, color);
                }
            }
        }
        
        #endregion

        #region Launcher

        /// <summary>
        /// Draws one launcher layer; the bottom layer also draws the guide ray, and the top layer
        /// is drawn last to cover the marbles.
        /// </summary>
        private void DrawLauncher(RelativeSpriteBatch spriteBatch, GameTime gameTime, bool drawTop)
        {
            Texture2D texture;
            Texture2D ray = null;
            // The logic's launcher orientation picks the texture set; only the bottom layers have
            // a matching guide ray.
            if (gameplay.IsVerticalLauncher)
            {
                if (drawTop)
                {
                    texture = verticalMarbleLauncherTopLayerTexture;
                }
                else
                {
                    texture = verticalMarbleLauncherBottomLayerTexture;
                    ray = guideRayVerticalTexture;
                }
            }
            else
            {
                if (drawTop)
                {
                    texture = horizontalMarbleLauncherTopLayerTexture;
                }
                else
                {
                    texture = horizontalMarbleLauncherBottomLayerTexture;
                    ray = guideRayHorizontalTexture;
                }
            }

            Vector2 position;

            // Draw guide first
            if (ray != null && gameplay.GameMode != GameMode.Arcade)
            {
                // Begin block scoping for additive guide ray drawing
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);

                // The launcher's logical column is turned into a board position at row 0, then
                // into screen space.
                position = BoardToScreen(GamePlayLogic.LogicalToBoard(gameplay.LauncherPosition, 0));

                // Shifts the ray one pixel down.
                position += GuideRayOffset;

                // Cancels the BoardShift that BoardToScreen added, so the ray stays put while the
                // board shifts.
                position.Y -= gameplay.BoardShift;

                spriteBatch.Draw(ray, position, Color.White);

                spriteBatch.End();
            }

            // Recomputed from scratch because the ray block may have changed position.
            position = BoardToScreen(GamePlayLogic.LogicalToBoard(gameplay.LauncherPosition, 0));

            // Both layers currently use the same -10 horizontal shift.
            position.X += drawTop ? LauncherTopLayerOffsetX : LauncherBottomLayerOffsetX;
            // Assigning instead of adding throws away the board Y, so the layer's top sits at a
            // fixed -90 relative to the board top, whatever the row or BoardShift.
            position.Y = drawTop ? LauncherTopLayerOffsetY : LauncherBottomLayerOffsetY;
            // Adding TopEdge gives the final screen Y: -90 + 44 = -46.
            position.Y += BoardAnchor.Y;

            // A plain batch without scissor state, so the launcher is not clipped to the board.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.Draw(texture, position, Color.White);

            spriteBatch.End();
        }

        #endregion

        #region Score

        /// <summary>
        /// Shows the score centred on a per-mode point, taking the tally animation's running value
        /// while it plays so the number counts up.
        /// </summary>
        private void DrawScore(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            // Premultiplied fade: every channel follows the screen transition.
            Color color = Color.White * (transitionAlpha / 255f);

            string scoreText;
            if (gameplay.ScoreTallyAnimation.Started)
            {
                // While the tally runs its running value is shown instead of the final score.
                scoreText = gameplay.ScoreTallyAnimation.CurrentPosition.ToString("N0");
            }
            else
            {
                // N0 groups thousands with the current culture's separator and shows no decimals,
                // giving 1,234,567 under an English culture.
                scoreText = gameplay.ScoreManager.Score.ToString("N0");
            }

            // HeadToHead and any unlisted mode fall back to the arcade position.
            Vector2 scoreOffset = Vector2.Zero;
            switch (gameplay.GameMode)
            {
                case GameMode.Arcade:
                    scoreOffset = ArcadeScoreOffset;
                    break;
                case GameMode.Campaign:
                    scoreOffset = CampaignScoreOffset;
                    break;
                case GameMode.Strategy:
                    scoreOffset = SurvivalScoreOffset;
                    break;
                case GameMode.HeadToHead:
                default:
                    scoreOffset = ArcadeScoreOffset;
                    break;
            }

            // Half the measured size as origin centres the text on the offset, so longer numbers
            // spread out evenly to both sides.
            Vector2 origin = scoreFont.MeasureString(scoreText) / 2;
            spriteBatch.DrawString(scoreFont, scoreText, scoreOffset, color, 0f, origin, 1.0f, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Shows the score multiplier as x followed by the number, centred on the mode's point,
        /// which is the same for every mode.
        /// </summary>
        private void DrawMultiplier(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            Color color = Color.White * (transitionAlpha / 255f);

            int multiplier = gameplay.ScoreManager.Multiplier;
            // A multiplier of 3 gives the text x3.
            string multiplierText = string.Format("x{0}", multiplier);

            Vector2 multiplierOffset = Vector2.Zero;
            switch (gameplay.GameMode)
            {
                case GameMode.Arcade:
                    multiplierOffset = ArcadeMultiplierOffset;
                    break;
                case GameMode.Strategy:
                    multiplierOffset = SurvivalMultiplierOffset;
                    break;
                case GameMode.Campaign:
                    multiplierOffset = CampaignMultiplierOffset;
                    break;
                case GameMode.HeadToHead:
                default:
                    multiplierOffset = ArcadeMultiplierOffset;
                    break;
            }

            // Centring keeps x3 and x12 balanced about the same point.
            Vector2 multiplierOrigin = scoreMultiplierFont.MeasureString(multiplierText) / 2;
            spriteBatch.DrawString(scoreMultiplierFont, multiplierText, multiplierOffset, color, 0f, multiplierOrigin, 1.0f, SpriteEffects.None, 0f);
        }

        #endregion

        /// <summary>
        /// Shows the campaign level number centred above the HUD.
        /// </summary>
        private void DrawLevelIndicator(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            Color color = Color.White * (transitionAlpha / 255f);

            // Relies on LevelManager being a CampaignLevelManager; otherwise the cast yields null
            // and the next call throws.
            CampaignLevelManager lvl = gameplay.LevelManager as CampaignLevelManager;

            // The number comes from GetLevelNumber, not from the Level field that DrawStartLevel
            // passes to the popup lookup.
            string text = string.Format("Level {0}", lvl.GetLevelNumber());
            Vector2 origin = levelIndicatorFont.MeasureString(text) / 2;
            spriteBatch.DrawString(levelIndicatorFont, text, LevelIndicatorOffset, color, 0f, origin, 1.0f, SpriteEffects.None, 0f);
        }
        #endregion

        #region Strategy

        /// <summary>
        /// Shows how many rows the player has survived in strategy mode.
        /// </summary>
        private void DrawSurvivedRowsIndicator(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            Color color = Color.White * (transitionAlpha / 255f);

            StrategyGamePlayLogic gameplay = this.gameplay as StrategyGamePlayLogic;

            // Formats the raw count with no grouping, so 1200 shows as 1200.
            string text = string.Format("{0}", gameplay.RowsSurvived);
            Vector2 origin = survivedRowsFont.MeasureString(text) / 2;
            spriteBatch.DrawString(survivedRowsFont, text, SurvivedRowsOffset, color, 0f, origin, 1.0f, SpriteEffects.None, 0f);
        }

        #endregion

        #region Popup Types

        /// <summary>
        /// Game-over popup: the frame fades in by popup time and screen fade, and the final score
        /// sits under a caption.
        /// </summary>
        private void DrawGameOver(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // The frame uses the time-based popup alpha, so it fades in over the popup's first 300
            // time units.
            spriteBatch.Draw(gameOverTexture, GameOverPopupBackgroundOffset, Color.White * (CalculatePopupAlpha(transitionAlpha) / 255f));

            string text = "Total Score";
            Vector2 origin = popupBodyTextFont.MeasureString(text) / 2;
            // The text uses only the screen fade and is at full strength from the popup's first
            // frame.
            spriteBatch.DrawString(popupBodyTextFont, text, GameOverPopupBodyTextOffset, Color.White * (transitionAlpha / 255f), 0f, origin, 1.0f, SpriteEffects.None, 0f);

            // Shows the final score, not the tally value.
            text = gameplay.ScoreManager.Score.ToString("N0");
            origin = popupBodyTextFont.MeasureString(text) / 2;
            spriteBatch.DrawString(popupBodyTextFont, text, GameOverPopupScoreTextOffset, Color.White * (transitionAlpha / 255f), 0f, origin, 1.0f, SpriteEffects.None, 0f);

            spriteBatch.End();
        }

        /// <summary>
        /// Game-win popup: the frame is drawn at full strength, and only the score text follows the
        /// screen fade.
        /// </summary>
        private void DrawGameWin(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.Draw(gameWinTexture, GameWinPopupBackgroundOffset, Color.White);

            // The newline splits the caption and the number into two lines, and MeasureString
            // covers both, so the pair is centred as one block.
            string text = "Total Score:\n" + gameplay.ScoreManager.Score.ToString("N0");
            Vector2 origin = popupBodyTextFont.MeasureString(text) / 2;
            spriteBatch.DrawString(popupBodyTextFont, text, GameWinPopupBodyTextOffset, Color.White * (transitionAlpha / 255f), 0f, origin, 1.0f, SpriteEffects.None, 0f);

            spriteBatch.End();
        }

        /// <summary>
        /// Start-level popup: a level-specific intro image if one is registered for this stage and
        /// level, otherwise the standard frame with a level caption.
        /// </summary>
        private void DrawStartLevel(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);


            // Needs campaign level data; the cast yields null for any other manager type.
            CampaignLevelManager lvl = gameplay.LevelManager as CampaignLevelManager;
            // Looked up by the Stage and Level fields; a null result selects the standard frame.
            LevelPopupMessage customMessage = LevelPopupManager.FindLevelMessage(lvl.Stage, lvl.Level);

            // A custom intro image replaces both the frame and the caption text.
            if (customMessage != null)
            {
                spriteBatch.Draw(customMessage.Texture, StartLevelIntroPopupBackgroundOffset, Color.White * (CalculatePopupAlpha(transitionAlpha) / 255f));
            }
            else
            {
                // The standard frame fades by popup time, while the caption uses only the screen
                // fade.
                spriteBatch.Draw(startLevelPopupTexture, StartLevelPopupBackgroundOffset, Color.White * (CalculatePopupAlpha(transitionAlpha) / 255f));

                string text = string.Format("Level {0}", lvl.GetLevelNumber());
                Vector2 origin = popupCaptionTextFont.MeasureString(text) / 2;
                spriteBatch.DrawString(popupCaptionTextFont, text, StartLevelPopupCaptionTextOffset, Color.White * (transitionAlpha / 255f), 0f, origin, 1.0f, SpriteEffects.None, 0f);
            }

            spriteBatch.End();
        }

        /// <summary>
        /// The get-ready popup is a single frame with no text.
        /// </summary>
        private void DrawStartGame(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // Fades in over the popup's first 300 time units, scaled by the screen fade.
            spriteBatch.Draw(getReadyPopupTexture, GetReadyPopupBackgroundOffset, Color.White * (CalculatePopupAlpha(transitionAlpha) / 255f));
            
            spriteBatch.End();
        }

        /// <summary>
        /// Level-complete popup: frame, a level caption and the total score.
        /// </summary>
        private void DrawLevelComplete(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.Draw(levelCompletePopupTexture, LevelCompletePopupBackgroundOffset, Color.White * (CalculatePopupAlpha(transitionAlpha) / 255f));

            CampaignLevelManager lvl = gameplay.LevelManager as CampaignLevelManager;

            // Uses the same level number source as the HUD indicator.
            string text = string.Format("Level {0} Complete", lvl.GetLevelNumber());
            Vector2 origin = popupCaptionTextFont.MeasureString(text) / 2;
            spriteBatch.DrawString(popupCaptionTextFont, text, LevelCompletePopupCaptionTextOffset, Color.White * (transitionAlpha / 255f), 0f, origin, 1.0f, SpriteEffects.None, 0f);

            text = "Total Score";
            origin = popupBodyTextFont.MeasureString(text) / 2;
            spriteBatch.DrawString(popupBodyTextFont, text, LevelCompletePopupBodyTextOffset, Color.White * (transitionAlpha / 255f), 0f, origin, 1.0f, SpriteEffects.None, 0f);

            text = gameplay.ScoreManager.Score.ToString("N0");
            origin = popupBodyTextFont.MeasureString(text) / 2;
            spriteBatch.DrawString(popupBodyTextFont, text, LevelCompletePopupScoreTextOffset, Color.White * (transitionAlpha / 255f), 0f, origin, 1.0f, SpriteEffects.None, 0f);

            spriteBatch.End();
        }

        /// <summary>
        /// Stage-complete popup: frame and a one-based stage caption.
        /// </summary>
        private void DrawStageComplete(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.Draw(stageCompletePopupTexture, StageCompletePopupBackgroundOffset, Color.White * (CalculatePopupAlpha(transitionAlpha) / 255f));

            CampaignLevelManager lvl = gameplay.LevelManager as CampaignLevelManager;

            // Stage is zero-based here, so Stage 0 is shown as Stage 1 Complete.
            string text = string.Format("Stage {0} Complete", lvl.Stage + 1);
            Vector2 origin = popupCaptionTextFont.MeasureString(text) / 2;
            spriteBatch.DrawString(popupCaptionTextFont, text, StageCompletePopupCaptionTextOffset, Color.White * (transitionAlpha / 255f), 0f, origin, 1.0f, SpriteEffects.None, 0f);

            spriteBatch.End();
        }

        #endregion

        #region Draw States

        /// <summary>
        /// Hides the whole board only while the game is starting.
        /// </summary>
        private bool CanDrawBoard()
        {
            if (gameplay.AnimationState == Animation.StartingGame)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Links are also hidden during board fill and clear, while the marbles themselves may
        /// still be drawn.
        /// </summary>
        private bool CanDrawMarbleLinks()
        {
            if (gameplay.AnimationState == Animation.StartingGame ||
                gameplay.AnimationState == Animation.BoardFill ||
                gameplay.AnimationState == Animation.BoardClear)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hides falling marbles and their links during board changes, life use and the level and
        /// game message states.
        /// </summary>
        private bool CanDrawFallingMarbles()
        {
            if (gameplay.AnimationState == Animation.BoardFill ||
                gameplay.AnimationState == Animation.BoardClear ||
                gameplay.AnimationState == Animation.BoardDestroy ||
                gameplay.AnimationState == Animation.StartingGame ||
                gameplay.AnimationState == Animation.UsingLife ||
                gameplay.AnimationState == Animation.GameOverMessage ||
                gameplay.AnimationState == Animation.StageCompleteMessage ||
                gameplay.AnimationState == Animation.StartLevelMessage ||
                gameplay.AnimationState == Animation.LevelCompleteMessage)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same state list as for falling marbles, plus arcade logic never shows trails.
        /// </summary>
        private bool CanDrawFallingMarblesTrail()
        {
            // Arcade is ruled out by logic type before any state is checked.
            if (gameplay is ArcadeGamePlayLogic)
            {
                return false;
            }

            if (gameplay.AnimationState == Animation.BoardFill ||
                gameplay.AnimationState == Animation.BoardClear ||
                gameplay.AnimationState == Animation.BoardDestroy ||
                gameplay.AnimationState == Animation.StartingGame ||
                gameplay.AnimationState == Animation.UsingLife ||
                gameplay.AnimationState == Animation.GameOverMessage ||
                gameplay.AnimationState == Animation.StageCompleteMessage ||
                gameplay.AnimationState == Animation.StartLevelMessage ||
                gameplay.AnimationState == Animation.LevelCompleteMessage)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hides the launcher in arcade, and in the falling-marble states except UsingLife, so the
        /// launcher stays visible while a life is used.
        /// </summary>
        private bool CanDrawLauncher()
        {
            if (gameplay is ArcadeGamePlayLogic)
            {
                return false;
            }

            if (gameplay.AnimationState == Animation.BoardFill ||
                gameplay.AnimationState == Animation.BoardClear ||
                gameplay.AnimationState == Animation.BoardDestroy ||
                gameplay.AnimationState == Animation.StartingGame ||
                gameplay.AnimationState == Animation.GameOverMessage ||
                gameplay.AnimationState == Animation.StageCompleteMessage ||
                gameplay.AnimationState == Animation.StartLevelMessage ||
                gameplay.AnimationState == Animation.LevelCompleteMessage)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hides the preview during fill, clear, game start and the level and stage messages; it
        /// stays up during board destruction, life use, game over and game win.
        /// </summary>
        private bool CanDrawNextMarble()
        {
            if (gameplay.AnimationState == Animation.BoardFill ||
                gameplay.AnimationState == Animation.BoardClear ||
                gameplay.AnimationState == Animation.StartingGame ||
                gameplay.AnimationState == Animation.StageCompleteMessage ||
                gameplay.AnimationState == Animation.StartLevelMessage ||
                gameplay.AnimationState == Animation.LevelCompleteMessage)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Shader Preparing

        /// <summary>
        /// Fills the marble shader's inputs for the next lit batch: the normal map in texture slot
        /// 1, the fixed light, and up to MaxDynamicLightSources lights taken from active board
        /// animations.
        /// </summary>
        private void PrepareNormalMapEffect(RelativeSpriteBatch spriteBatch, Vector3 staticLightVectorDirection, Vector3 staticLightPowerVector)
        {
            // The marble shader reads its normal map from sampler slot 1; slot 0 holds the sprite
            // texture of each draw.
            spriteBatch.GraphicsDevice.Textures[1] = marbleNormalmapTexture;
            
            normalmapEffect.Parameters["StaticLightDirection"].SetValue(staticLightVectorDirection);
            normalmapEffect.Parameters["StaticLightPower"].SetValue(staticLightPowerVector);

            // Sets every dynamic light's power to zero first, so a slot not filled this call does
            // not keep a light from an earlier call.
            for (int i = 0; i < MaxDynamicLightSources; i++)
            {
                normalmapEffect.Parameters["DynamicLights"].Elements[i].StructureMembers["Power"].SetValue(0.0f);
            }

            // Counts filled light slots across all animations; lights are taken in animation order
            // and the first two win.
            int compiledLightEntries = 0;
            foreach (BoardAnimation boardAnimation in gameplay.BoardAnimations)
            {
                if (boardAnimation != null)
                {
                    foreach (BoardLightSource lightSource in boardAnimation.LightSources)
                    {
                        // The break leaves only the inner loop, but once the limit is reached
                        // every later animation breaks right away, so nothing more is written.
                        if (compiledLightEntries >= MaxDynamicLightSources)
                        {
                            break;
                        }

                        // The light's power goes in as given.
                        normalmapEffect.Parameters["DynamicLights"].Elements[compiledLightEntries].StructureMembers["Power"].SetValue(lightSource.LightSourcePower);
                        // The light's position is converted to screen space, normalized by 480 and
                        // 640 like the marble tint colours, and given a fixed depth of 0.1.
                        normalmapEffect.Parameters["DynamicLights"].Elements[compiledLightEntries].StructureMembers["Position"].SetValue(EncodePositionAsVector3(BoardToScreen(lightSource.LightSourcePosition), 0.1f));

                        compiledLightEntries++;
                    }
                }
            }
        }

        #endregion

        #region Position Transformation

        /// <summary>
        /// Board-to-screen for a marble: adds the board corner and the current BoardShift, so a
        /// marble at (0, 0) with shift 10 lands at (446, 54).
        /// </summary>
        protected Vector2 BoardToScreen(Marble marble)
        {
            return new Vector2(LeftEdge + marble.Position.X, TopEdge + marble.Position.Y + gameplay.BoardShift);
        }

        /// <summary>
        /// Same conversion for a raw board position, used for the launcher and light sources.
        /// </summary>
        protected Vector2 BoardToScreen(Vector2 position)
        {
            return new Vector2(LeftEdge + position.X, TopEdge + position.Y + gameplay.BoardShift);
        }

        /// <summary>
        /// Static form that takes the shift as an argument, for callers that have no renderer
        /// instance.
        /// </summary>
        public static Vector2 BoardToScreenStatic(Vector2 position, float boardShift)
        {
            return new Vector2(LeftEdge + position.X, TopEdge + position.Y + boardShift);
        }

        /// <summary>
        /// Packs a position into the tint colour for the shader by dividing by the board width and
        /// height; x 240, y 320 becomes red 0.5, green 0.5, blue 0.
        /// </summary>
        protected Color EncodePositionAsColor(float x, float y)
        {
            return new Color(x / 480f, y / 640f, 0f);
        }

        /// <summary>
        /// Same scaling as the colour encoding, so shader light and marble positions share one
        /// space, with z passed through.
        /// </summary>
        protected Vector3 EncodePositionAsVector3(Vector2 position, float z)
        {
            return new Vector3(position.X / 480f, position.Y / 640f, z);
        }

        #endregion

        #region Alpha Calculation

        /// <summary>
        /// Popup fade: a linear ramp over the first 300 units of ElapsedPopupTime, multiplied by
        /// the screen fade; at 150 with transitionAlpha 255 it gives 0.5 * 1 * 255 = 127.
        /// </summary>
        protected byte CalculatePopupAlpha(byte transitionAlpha)
        {
            double timeAlpha;
            double internalTransition = transitionAlpha / 255d;

            // Past 300 the time factor holds at 1, so only the screen fade controls the alpha.
            if (gameplay.ElapsedPopupTime <= 300)
            {
                timeAlpha = gameplay.ElapsedPopupTime / 300d;
            }
            else
            {
                timeAlpha = 1;
            }

            // The cast to byte drops the fraction, so 127.5 becomes 127; the result is between 0
            // and 255 as long as ElapsedPopupTime is not negative.
            return (byte)(timeAlpha * internalTransition * 255d);
        }

        #endregion

        #endregion
    }
}
