/*
 * Campaign rules built on GamePlayLogic. A CampaignLevelManager tracks stage and level, a
 * ProgressBar shows broken marbles against the level target, and a LifeBar holds lives.
 * AnimationState drives the level flow: a complete level goes BoardClear, then
 * LevelCompleteMessage, then either StageCompleteMessage or straight to the next level. The next
 * level then runs BoardFill, StartLevelMessage and back to None. Falling marbles move whole
 * columns at a time and drop straight to their landing row. A game-over condition with a life left
 * starts a UsingLife animation instead of ending the game, and breaking a LifeRestore marble sends
 * a flying life to the life bar.
 */
using System;
using System.Collections.Generic;
using Selnozo.Source.Utils;
using Selnozo.Source.Model;
using Selnozo.Source.Model.Animations;
using Selnozo.Source.Model.LevelManager;
using Selnozo.Source.View;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Selnozo.Source.Model.Engine
{
    /// <summary>
    /// Game Logic implementation of the campaign mode gameplay.
    /// </summary>
    public class CampaignGamePlayLogic : GamePlayLogic
    {
        private const int LifeUseHeight = 8;
        private const double LevelStartPopupTimeout = 1500;
        private const double LevelCompletePopupTimeout = 1500;

        private LifeBar lifeBar;
        private ProgressBar progressBar;
        /// <summary>
        /// Life bar slot reserved for the most recent flying life; it is the target position of
        /// that life's animation.
        /// </summary>
        private int lastAddedLifeIndex;

        /// <summary>
        /// ProgressBar object, providing information about progress bar state.
        /// Property is Read Only.
        /// </summary>
        public ProgressBar ProgressBar { get { return progressBar; } }
        /// <summary>
        /// LifeBar object, providing information about lifebar state.
        /// Property is Read Only.
        /// </summary>
        public LifeBar  LifeBar { get { return lifeBar; } }

        /// <summary>
        /// Creates and initializes the gameplay logic. Three things must be done now - assign appropriate level manager to the levelManager field,
        /// create progressBar and lifeBar objects and setup marble falling speed and acceleration.
        /// </summary>
        public CampaignGamePlayLogic() : base()
        {
            // Every cast to CampaignLevelManager in this class depends on this assignment, because
            // levelManager is declared in the base class.
            levelManager = new CampaignLevelManager();
            progressBar = new ProgressBar();
            lifeBar = new LifeBar();
            marbleFallSpeed = 1f;
            marbleFallAcceleration = 0.0005f;
            marbleCompactSpeed = 0.8f;
            marbleCompactAcceleration = 0.0007f;
        }

        /// <summary>
        /// Starts new game from the specified stage.
        /// </summary>
        public override void NewGame(GameMode mode, int? stage)
        {
            base.NewGame(mode, stage);
            lifeBar.Reset();
            // The progress bar is reset to the level's marble target after base.NewGame, so it
            // reflects the level the base has just set up.
            progressBar.Reset(((CampaignLevelManager)levelManager).GetMarblesToFinish());
            // The broken count starts at zero so that IsLevelComplete and the progress bar both
            // begin from an empty level.
            brokenMarbles = 0;
        }

        public override void ContinueGameFlow(GameTime gameTime)
        {
            base.ContinueGameFlow(gameTime);
            // Only the three message states are handled here; every other state is left as the
            // base set it.
            switch (AnimationState)
            {
                case Animation.StartLevelMessage:
                    AnimationState = Animation.None;
                    break;
                case Animation.LevelCompleteMessage:
                    CampaignLevelManager levMan = (levelManager as CampaignLevelManager);
                    // On the last level of a stage, the stage message is shown and the next stage
                    // is unlocked; otherwise the next level is loaded and its fill starts at once.
                    if (levMan.IsLastLevelInThisStage())
                    {
                        AnimationState = Animation.StageCompleteMessage;

                        int stage = ((CampaignLevelManager)levelManager).Stage;
                        CampaignProgressManager.Progress.UnlockStage(stage + 1);
                        // Finishing stage 0 also unlocks an award.
                        if (stage == 0)
                        {
                            Program.Game.ScreenManager.UnlockAward("Take the red pill");
                        }
                    }
                    else
                    {
                        ((CampaignLevelManager)levelManager).NextLevel();
                        // StartNextLevel runs before the fill animation so that the fill animates
                        // the newly built board.
                        StartNextLevel();
                        boardAnimations.StartBoardFillAnimation(gameTime, Board);
                        AnimationState = Animation.BoardFill;
                    }
                    break;
                case Animation.StageCompleteMessage:
                    ((CampaignLevelManager)levelManager).NextLevel();
                    StartNextLevel();
                    // After the stage message, progress is saved and the saving screen is pushed
                    // with no following screen; the gameplay screen is set as its background.
                    PersistentGameData.SaveData();
                    Program.Game.ScreenManager.SavingScreen.NextScreen = null;
                    Program.Game.ScreenManager.AddScreen(Program.Game.ScreenManager.SavingScreen, null);
                    Program.Game.ScreenManager.SetBackgroundAnimation(Program.Game.ScreenManager.GamePlayScreen);
                    boardAnimations.StartBoardFillAnimation(gameTime, Board);
                    AnimationState = Animation.BoardFill;
                    break;
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            lifeBar.Update(gameTime);
            progressBar.Update(gameTime);
        }

        protected override void OnIdleStateUpdate(GameTime gameTime)
        {
            base.OnIdleStateUpdate(gameTime);
            CampaignLevelManager levMan = (CampaignLevelManager)levelManager;
            // The level is complete once the manager accepts brokenMarbles; the last level of the
            // last stage wins the game, and any other level plays the clear animation.
            if (levMan.IsLevelComplete(brokenMarbles))
            {
                progressBar.SetValue(0);
                if (levMan.IsLastStage() && levMan.IsLastLevelInThisStage())
                    SetGameWin(gameTime);
                else
                {
                    Sound.Play(SoundEntry.LevelComplete);
                    boardAnimations.StartBoardClearAnimation(gameTime, Board, NextRow);
                    AnimationState = Animation.BoardClear;
                }
            }
        }

        protected override void OnBoardFillStateUpdate(GameTime gameTime)
        {
            base.OnBoardFillStateUpdate(gameTime);
            // BoardFill ends only when no BoardFillAnimation is still active.
            if (boardAnimations.IsTypeActive(typeof(BoardFillAnimation)))
                return;
            AnimationState = Animation.StartLevelMessage;
        }

        protected override void OnBoardClearStateUpdate(GameTime gameTime)
        {
            base.OnBoardClearStateUpdate(gameTime);
            // BoardClear ends only when no BoardClearAnimation is still active; the level-complete
            // message then takes over.
            if (boardAnimations.IsTypeActive(typeof(BoardClearAnimation)))
                return;
            AnimationState = Animation.LevelCompleteMessage;
        }

        protected override void OnUsingLifeUpdate(GameTime gameTime)
        {
            // Play resumes once the life animation, which also empties the columns it crosses, has
            // finished.
            if (boardAnimations.IsTypeActive(typeof(UsingLifeAnimation)))
                return;
            AnimationState = Animation.None;
        }

        protected override bool CanMoveLeft()
        {
            // No sideways move is allowed during any animation; columns run from 0 on the left to
            // 11 on the right, so a marble in column 0 blocks a move left.
            if (AnimationState != Animation.None)
                return false;

            foreach (Marble marble in fallingMarbles)
                if (marble != null && marble.BoardPosition.X == 0)
                    return false;

            return true;
        }

        protected override bool CanMoveRight()
        {
            if (AnimationState != Animation.None)
                return false;

            // A marble in column 11 blocks a move right, the mirror of the column 0 check in
            // CanMoveLeft.
            foreach (Marble marble in fallingMarbles)
                if (marble != null && marble.BoardPosition.X == 11)
                    return false;

            return true;
        }

        protected override bool CanSwapNext()
        {
            if (AnimationState != Animation.None)
                return false;

            // A swap needs the first slot of both the current and the next group to be filled.
            if (nextFallingMarbles[0] == null || fallingMarbles[0] == null)
                return false;
            
            return true;
        }

        protected override bool CanDrop()
        {
            // A drop is allowed only while no animation is running.
            if (AnimationState == Animation.None)
                return true;
            else
                return false;
        }

        protected override bool CanAddNextRow(GameTime gameTime)
        {
            // A new row is added after the board has shifted a full 40 px cell in either
            // direction; AddNextRow then resets the shift to 0.
            if (Math.Abs(boardShift) >= 40)
                return true;
            else
                return false;
        }

        protected override void FillBoard()
        {
            base.FillBoard();

            CampaignLevelManager levMan = levelManager as CampaignLevelManager;
            int livesOnLevel = levMan.GetLivesOnLevel();

            // The counter grows only on a hit, so random cells are drawn until livesOnLevel
            // regular marbles have become LifeRestore; a converted cell is no longer Regular and
            // is not picked again.
            for (int life = 0; life < livesOnLevel; )
            {
                int x = SelnozoGame.Rand.Next(Board.Width);
                int y = SelnozoGame.Rand.Next(Board.Height);
                if (Board[x, y] != null && Board[x, y].Type == MarbleType.Regular)
                {
                    Board[x, y].Type = MarbleType.LifeRestore;
                    life++;
                }
            }
        }

        protected override void MoveFallingMarblesLeft() 
        {
            foreach (Marble marble in fallingMarbles) 
            {
                if (marble != null) 
                {
                    // The column changes first and the screen position is then recomputed from the
                    // new logical cell, before the base handling runs.
                    marble.BoardPosition.X--;
                    marble.Position = LogicalToBoard(marble.BoardPosition.X, marble.BoardPosition.Y);
                }
            }
            base.MoveFallingMarblesLeft();
        }

        protected override void MoveFallingMarblesRight() 
        {
            foreach (Marble marble in fallingMarbles) 
            {
                if (marble != null) 
                {
                    // Mirror of MoveFallingMarblesLeft: each marble shifts one column right and
                    // its screen position is recomputed.
                    marble.BoardPosition.X++;
                    marble.Position = LogicalToBoard(marble.BoardPosition.X, marble.BoardPosition.Y);
                }
            }
            base.MoveFallingMarblesRight();
        }

        protected override void SwapNextMarble()
        {
            // Finds the leftmost column of the current group, capped at 10 so a two-column group
            // still fits in columns 10 and 11.
            int currentWidth = 12;
            for (int i = 0; i < fallingMarbles.Length; i++)
                if (fallingMarbles[i] != null && fallingMarbles[i].BoardPosition.X < currentWidth)
                    currentWidth = fallingMarbles[i].BoardPosition.X;
            if (currentWidth > 10)
                currentWidth = 10;
            int nextWidth = 12;
            for (int i = 0; i < nextFallingMarbles.Length; i++)
                if (nextFallingMarbles[i] != null && nextFallingMarbles[i].BoardPosition.X < nextWidth)
                    nextWidth = nextFallingMarbles[i].BoardPosition.X;

            // The next group is shifted so its leftmost marble lands on that column; with the
            // current group at 11 (capped to 10) and the next group's leftmost at 5, every next
            // marble moves 5 right.
            for (int i = 0; i < nextFallingMarbles.Length; i++)
            {
                Marble marbleSwapTemp = fallingMarbles[i];
                fallingMarbles[i] = nextFallingMarbles[i];
                if (fallingMarbles[i] != null)
                {
                    fallingMarbles[i].BoardPosition.X += 
                        currentWidth - nextWidth;
                    fallingMarbles[i].Position = LogicalToBoard(fallingMarbles[i].BoardPosition.X, fallingMarbles[i].BoardPosition.Y);
                }
                // The old current group becomes the next group and keeps its own positions.
                nextFallingMarbles[i] = marbleSwapTemp;
            }
        }

        protected override void DropFallingMarbles(GameTime gameTime) 
        {
            // minimum holds the smallest drop, in rows, across the group, so all marbles fall the
            // same distance and stay together.
            int minimum = Int32.MaxValue;
            int minimumY;
            int y;
            float boardY;
            foreach (Marble marble in fallingMarbles) 
            {
                if (marble != null) 
                {
                    // If any board marble in the column lies vertically within 40 px below a
                    // falling marble's top, the game-over condition is set and no drop happens.
                    for (y = 0; y < 16; y++)
                    {
                        if (Board[marble.BoardPosition.X, y] != null)
                        {
                            boardY = Board[marble.BoardPosition.X, y].Position.Y;
                            if (boardY >= marble.Position.Y && boardY <= marble.Position.Y + 40) 
                            {
                                SetGameOverCondition(gameTime);
                                return;
                            }
                        }
                    }
                    
                    // Scans down from the marble's row to the first occupied row, or 16; a marble
                    // at row 2 with row 9 occupied gives minimumY 9 and stepDelta 6.
                    for (minimumY = marble.BoardPosition.Y; minimumY < 16 && Board[marble.BoardPosition.X, minimumY] == null; minimumY++) ;
                    int stepDelta = minimumY - marble.BoardPosition.Y - 1;
                    if (stepDelta < minimum) minimum = stepDelta;
                }
            }
            foreach (Marble marble in fallingMarbles) 
            {
                if (marble != null) 
                {
                    // The fall distance in pixels is the row count times 40 plus the current
                    // boardShift.
                    marble.Fall(minimum * 40 + boardShift, marbleFallSpeed, marbleFallAcceleration);
                }
            }
            // The Falling state is set before the base call, and IsFallFinished later watches the
            // marbles' own Falling state.
            AnimationState = Animation.Falling;
            if (fallingMarbles[0] != null)
                Sound.Play(SoundEntry.DropMarbles, PositionalSounds.MarblePositionToSoundPanPosition(fallingMarbles[0]));
            base.DropFallingMarbles(gameTime);
            return;
        }

        protected override void BreakMarbles(GameTime gameTime) 
        {
            foreach (List<Marble> match in matchedMarbles) 
            {
                foreach (Marble node in match)
                {
                    if (node != null && node.Type == MarbleType.LifeRestore)
                    {
                        // The life bar slot is reserved first, so the flying life heads to its
                        // final position; it starts at the marble's screen position moved 20 px up
                        // and left.
                        lastAddedLifeIndex = lifeBar.GetIndexForFlyingLife();
                        boardAnimations.StartFlyingLifeAnimation(gameTime, node.Position + new Vector2(GamePlayRenderer.LeftEdge, GamePlayRenderer.TopEdge) - new Vector2(20, 20), 
                                                                 LifeBar.LivesPositions[lastAddedLifeIndex],
                                                                 OnFlyingLifeAnimationStopped);
                        // Award progress grows by one for each LifeRestore marble broken.
                        Program.Game.ScreenManager.AddAwardProgress("Friends call me Puffy", 1);
                    }
                }
            }
            base.BreakMarbles(gameTime);
        }

        /// <summary>
        /// Generates next row of marbles, and places it to the bottom of the board.
        /// </summary>
        /// <param name="gameTime">Current in-game time</param>
        protected override void AddNextRow(GameTime gameTime)
        {
            // The shift is cleared before the base adds the row, matching the 40 px threshold in
            // CanAddNextRow.
            boardShift = 0;
            base.AddNextRow(gameTime);
        }

        /// <summary>
        /// Checks if all falling marbles are idle (not falling or compacting or doing any other animation)
        /// </summary>
        protected override bool IsFallFinished()
        {
            foreach (Marble marble in fallingMarbles) 
            {
                // Only the Falling state counts as still moving; a falling marble in any other
                // state counts as finished.
                if (marble != null && marble.Animation == Animation.Falling) 
                {
                    return false;
                }
            }
            return true;
        }

        public override void OnMarbleRemoved()
        {
            base.OnMarbleRemoved();
            // After the base handling, the progress bar shows the current brokenMarbles.
            progressBar.SetValue(brokenMarbles);
        }

        protected override void OnGameOverCondition(GameTime gameTime)
        {
            // With a life left, the game-over flag is cleared and the used life flies from its
            // life bar slot to the fixed point (1100, 432); with no lives, the base ends the game.
            if (lifeBar.LifeCount > 0)
            {
                gameOverCondition = false;
                int lifeToRemove = lifeBar.UseLife();
                boardAnimations.StartUsingLifeAnimation(gameTime, this, LifeBar.LivesPositions[lifeToRemove], UsingLifeEndPosition);
                Sound.Play(SoundEntry.LifeUsed);
                AnimationState = Animation.UsingLife;
            }
            else
                base.OnGameOverCondition(gameTime);
        }

        private void StartNextLevel()
        {
            ResetData();
            brokenMarbles = 0;
            remainingStopTime = 0;
            CampaignLevelManager levMan = (CampaignLevelManager)levelManager;
            // The first level skips the rebuild. Any other level gets a cleared board, a fresh
            // fill with lives, a new next row, both falling groups, a new progress target and the
            // level's score multiplier.
            if (!levMan.IsFirstLevel())
            {
                Board.Clear();
                FillBoard();
                GenerateNextRow();
                PrepareNextFallingMarble();
                PrepareFallingMarble();
                ProgressBar.Reset(levMan.GetMarblesToFinish());
                scoreManager.SetLevelMultiplier(levMan.GetLevelScoreMultiplier());
            }
        }

        private static readonly Vector2 UsingLifeEndPosition = new Vector2(1100, 432);
        private void OnFlyingLifeAnimationStopped(object sender, AnimationStoppedEventArgs e)
        {
            // The life is added only when a FlyingLifeAnimation arrives; the earned-life effect
            // and its sound play 20 px right and down of the end position, at the stop time.
            if (sender is FlyingLifeAnimation)
            {
                this.lifeBar.AddLife();
                FlyingLifeAnimation anim = sender as FlyingLifeAnimation;
                Vector2 pos = anim.EndPosition;
                pos.X += 20; pos.Y += 20;
                boardAnimations.StartLifeEarnedAnimation(e.StopTime, pos);
                Sound.Play(SoundEntry.LifeEarned, PositionalSounds.ScreenPositionToSoundPanPosition(pos));
            }
        }
    }
}
