/*
 * Lets the player pick one of twelve campaign stages from a grid of icons three rows high and four
 * wide, and start it. LoadContent fills static texture fields once, and it must run before the
 * first Draw. Show sets the starting selection. Draw picks one of four icon variants per stage by
 * locked state and selection. HandleInput moves the selection through each entry's neighbour
 * indices, and selecting an unlocked stage starts a campaign game at that index. Locked state is
 * read from campaign progress on every query and is not cached here.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selnozo.Source.Model.Engine;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
	/// <summary>
	/// The select stage screen.
	/// </summary>
	public class SelectStageScreen : GameScreen
	{
        #region Static Members

        /// <summary>
        /// Top-left of the grid background only; the icons are placed relative to AnchorPoint, not
        /// to this.
        /// </summary>
        private static readonly Vector2 StageBackgroundPosition = new Vector2(232, 42);
        /// <summary>
        /// Offset added to every entry's Position when drawing; entry 5 at (422, 187) lands at
        /// (678, 350).
        /// </summary>
        private static readonly Vector2 AnchorPoint = new Vector2(256, 163);

        #endregion

        #region Static Resources

        /// <summary>
        /// Must equal the length of stageEntries, because Draw indexes both icon arrays with the
        /// entry index.
        /// </summary>
        private const int NumberOfStages = 12;
        /// <summary>
        /// An entry's Position is its column times StageGapX and its row times StageGapY.
        /// </summary>
        private const int StageGapX = 211;
        private const int StageGapY = 187;

        private static Texture2D stagesBackgroundTexture;
        private static Texture2D[] stageIconTextures;
        private static Texture2D[] selectedStageIconTextures;
        private static Texture2D lockedStageTexture;
        private static Texture2D selectedLockedStageTexture;

        #endregion

        #region Private Members

        /// <summary>
        /// Index into stageEntries, also passed as the campaign stage when a game starts; Show does
        /// not always reset it, so it can carry over between shows.
        /// </summary>
        private int currentSelection;

        /// <summary>
        /// Entries run in a snake order: 0 to 3 fill the top row left to right, 4 to 7 fill the
        /// middle row right to left, and 8 to 11 fill the bottom row left to right. The four
        /// numbers are the left, right, up and down neighbours, and they wrap: from entry 0, left
        /// goes to 3 at the end of its row and up goes to 8 at the bottom of its column.
        /// </summary>
        private readonly SelectStageScreenEntry[] stageEntries = new[]
        {
            new SelectStageScreenEntry( new Vector2(             0 +StageGapX*0, 0 +StageGapY*0), 3,1,8,7),
            new SelectStageScreenEntry( new Vector2(             0 +StageGapX*1, 0 +StageGapY*0), 0,2,9,6),
            new SelectStageScreenEntry( new Vector2(             0 +StageGapX*2, 0 +StageGapY*0), 1,3,10,5),
            new SelectStageScreenEntry( new Vector2(             0 +StageGapX*3, 0 +StageGapY*0),2,0,11,4),
            new SelectStageScreenEntry( new Vector2(             0 +StageGapX*3, 0 +StageGapY*1),5,7,3,11),
            new SelectStageScreenEntry( new Vector2(             0 +StageGapX*2, 0 +StageGapY*1), 6,4,2,10),
            new SelectStageScreenEntry( new Vector2(             0 +StageGapX*1, 0 +StageGapY*1), 7,5,1,9),
            new SelectStageScreenEntry( new Vector2(             0 +StageGapX*0, 0 +StageGapY*1),4,6,0,8),
            new SelectStageScreenEntry( new Vector2(             0 +StageGapX*0, 0 +StageGapY*2),11,9,7,0),
            new SelectStageScreenEntry( new Vector2(             0 +StageGapX*1, 0 +StageGapY*2),8,10,6,1),
            new SelectStageScreenEntry( new Vector2(             0 +StageGapX*2, 0 +StageGapY*2), 9,11,5,2),
            new SelectStageScreenEntry( new Vector2(             0 +StageGapX*3, 0 +StageGapY*2), 10,8,4,3),
        };

        #endregion

        #region Initialization

		/// <summary>
		/// Constructor.
		/// </summary>
		public SelectStageScreen()
		{
            screenTitleTextureName = "Textures/Screens/SelectStageScreen/select_stage_screen_title";
            screenTitlePosition = new Vector2(640,102);
            // Half-second transitions, during which Draw fades every sprite by TransitionAlpha.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
		}


        /// <summary>
        /// Statically loads screen content.
        /// </summary>
        public static void LoadContent()
        {
            stagesBackgroundTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Backgrounds/select_stage_bg");

            stageIconTextures = new Texture2D[NumberOfStages];
            for (int i=0;i<NumberOfStages;++i)
            {
                // Asset names count from 1, so index 0 loads stage_icon_1 and index 11 loads
                // stage_icon_12.
                stageIconTextures[i] = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/SelectStageScreen/stage_icon_" + (i+1).ToString());
            }

            selectedStageIconTextures = new Texture2D[NumberOfStages];
            for (int i = 0; i < NumberOfStages; ++i)
            {
                selectedStageIconTextures[i] = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/SelectStageScreen/selected_stage_icon_" + (i+1).ToString());
            }

            lockedStageTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/SelectStageScreen/stage_icon_locked");
            selectedLockedStageTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/SelectStageScreen/selected_stage_icon_locked");
        }


        /// <summary>
        /// Shows the screen and picks the starting selection.
        /// </summary>
        public override void Show()
        {
            base.Show();

            // when showing the screen, pick the last non-locked stage as the starting selection
            if (this.IsStageLocked(stageEntries.Length - 1))
            {
                // Scans down from the second-to-last stage and stops at the first unlocked one;
                // with stages 0 to 4 unlocked the selection becomes 4. If every stage is locked,
                // nothing is assigned and the previous selection stays, which is 0 on the first
                // show.
                for (int i = stageEntries.Length - 2; i >= 0; --i)
                {
                    if (this.IsStageLocked(i) == false)
                    {
                        this.currentSelection = i;
                        break;
                    }
                }
            }
            else
            {
                // When the last stage is unlocked, the selection starts at the first stage rather
                // than the last.
                this.currentSelection = 0;
            }
        }

        #endregion

        #region Update
        
        /// <summary>
        /// Updates the game.
        /// </summary>
        /// <param name="gameTime">The current game time.</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Reapplied on every update after the base update, so the empty bar look holds for as
            // long as this screen updates.
            this.ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
        }

        #endregion

        #region Draw
        
        /// <summary>
        /// Renders the select stage screen.
        /// </summary>
        /// <param name="gameTime">The current game time.</param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            RelativeSpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // The float cast keeps this from being integer division, which would give 0 for every
            // alpha below 255; an alpha of 255 gives full white and 51 gives about 0.2 opacity.
            Color spriteColor = Color.White * ((float)TransitionAlpha / 255);

            // stage background
            spriteBatch.Draw(stagesBackgroundTexture, SelectStageScreen.StageBackgroundPosition, spriteColor);

            // stage icons
            for (int i = 0; i < this.stageEntries.Length; ++i)
            {
                // Lock state chooses between the shared locked textures and the per-stage ones,
                // and the selection then picks the highlighted variant, so a selected locked stage
                // still shows as selected.
                if (this.IsStageLocked(i))
                {
                    if (i == this.currentSelection)
                    {
                        spriteBatch.Draw(selectedLockedStageTexture, this.stageEntries[i].Position + AnchorPoint, spriteColor);
                    }
                    else
                    {
                        spriteBatch.Draw(lockedStageTexture, this.stageEntries[i].Position + AnchorPoint, spriteColor);
                    }
                }
                else
                {
                    if (i == this.currentSelection)
                    {
                        spriteBatch.Draw(selectedStageIconTextures[i], this.stageEntries[i].Position + AnchorPoint, spriteColor);
                    }
                    else
                    {
                        spriteBatch.Draw(stageIconTextures[i], this.stageEntries[i].Position + AnchorPoint, spriteColor);
                    }
                }
            }

            // end
            spriteBatch.End();
        }

        #endregion

        #region HandleInput

        /// <summary>
        /// Handles user input.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex activePlayerIndex;
            // Selecting a locked stage does nothing, not even a sound, so such a stage can be
            // highlighted but never started.
            if (input.IsMenuSelect(ControllingPlayer, out activePlayerIndex) && this.IsStageLocked(this.currentSelection) == false)
            {
                Sound.Play(SoundEntry.MenuSelect);
                // The selection index goes straight through as the stage, so stages count from 0
                // here, as they do in IsStageLocked.
                ScreenManager.GamePlayScreen.NewGame(GameMode.Campaign, this.currentSelection);
                ScreenManager.AddScreen(ScreenManager.GamePlayScreen, activePlayerIndex);
                ExitScreen();
            }

            // Otherwise check if navigating back.
            if (input.IsMenuCancel(ControllingPlayer, out activePlayerIndex))
            {
                Sound.Play(SoundEntry.MenuBack);
                ScreenManager.AddScreen(ScreenManager.MainMenuScreen, default(PlayerIndex?));
                ExitScreen();
            }

            // Each direction is a separate check, so several can act in one call. The sound plays
            // before the -1 test, so it also plays when an entry has no neighbour that way.
            if (input.IsMenuLeft(ControllingPlayer))
            {
                Sound.Play(SoundEntry.MenuNavigation);
                if (this.stageEntries[this.currentSelection].LeftNavigation != -1)
                {
                    this.currentSelection = this.stageEntries[this.currentSelection].LeftNavigation;
                }
            }

            if (input.IsMenuRight(ControllingPlayer))
            {
                Sound.Play(SoundEntry.MenuNavigation);
                if (this.stageEntries[this.currentSelection].RightNavigation != -1)
                {
                    this.currentSelection = this.stageEntries[this.currentSelection].RightNavigation;
                }
            }

            if (input.IsMenuUp(ControllingPlayer))
            {
                Sound.Play(SoundEntry.MenuNavigation);
                if (this.stageEntries[this.currentSelection].UpNavigation != -1)
                {
                    this.currentSelection = this.stageEntries[this.currentSelection].UpNavigation;
                }
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                Sound.Play(SoundEntry.MenuNavigation);
                if (this.stageEntries[this.currentSelection].DownNavigation != -1)
                {
                    this.currentSelection = this.stageEntries[this.currentSelection].DownNavigation;
                }
            }
        }

        #endregion

        private bool IsStageLocked(int stage)
        {
            // Inverts the campaign progress query, using the same 0-based index as stageEntries.
            return (CampaignProgressManager.Progress.IsStageUnlocked(stage) == false);
        }
	}

    /// <summary>
    /// One grid cell: its offset from AnchorPoint, plus the stageEntries index to move to in each
    /// direction, where -1 leaves the selection unchanged.
    /// </summary>
    public class SelectStageScreenEntry
    {
        public Vector2 Position;

        public int LeftNavigation;
        public int RightNavigation;
        public int UpNavigation;
        public int DownNavigation;

        public SelectStageScreenEntry(Vector2 position, int leftNavigation, int rightNavigation, int upNavigation, int downNavigation)
        {
            this.Position = position;
            this.LeftNavigation = leftNavigation;
            this.RightNavigation = rightNavigation;
            this.UpNavigation = upNavigation;
            this.DownNavigation = downNavigation;
        }
    }
}
