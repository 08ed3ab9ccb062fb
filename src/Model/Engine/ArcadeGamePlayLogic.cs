using System;
using Microsoft.Xna.Framework;
using Selnozo.Source.Model.LevelManager;
using Selnozo.Source.Utils;
using Selnozo.Source.Model.Animations;
using Selnozo.Source.Model.HighScores;

namespace Selnozo.Source.Model.Engine
{
    /// <summary>
    /// Arcade game-play logic.
    /// </summary>
    public class ArcadeGamePlayLogic : GamePlayLogic
    {
        #region Private Members

        private DangerBar dangerBar;
        private Animation lastAnimationState;
        private bool regularFallingMarble;
        /// <summary>
        /// Fall speed applied when the player drops while marbles are already falling. It replaces
        /// the normal marbleFallSpeed.
        /// </summary>
        private float fastFallSpeed = 1.2f;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the danger bar object.
        /// Read-only.
        /// </summary>
        public DangerBar DangerBar
        {
            get { return this.dangerBar; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public ArcadeGamePlayLogic()
        {
            this.levelManager = new ArcadeLevelManager();
            this.dangerBar = new DangerBar();
            // Arcade mode uses a constant fall speed, because the acceleration is set to 0.
            this.marbleFallSpeed = 0.035f;
            this.marbleFallAcceleration = 0;
            this.marbleCompactSpeed = 0.8f;
            this.marbleCompactAcceleration = 0.0007f;
        }


        /// <summary>
        /// Calls the parent handling and resets the danger bar.
        /// </summary>
        public override void NewGame(GameMode mode, int? stage)
        {
            base.NewGame(mode, stage);

            // The danger bar is sized from the drop count per row. It must be reset after
            // base.NewGame so it uses freshly reset level parameters.
            this.dangerBar.Reset(((ArcadeLevelManager)this.levelManager).GetDropCountForNextRow());
        }

        #endregion

        #region Update Handling

        /// <summary>
        /// Update the board.
        /// </summary>
        /// <param name="gameTime">Current game-time.</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // update danger bar
            dangerBar.Update(gameTime);

            // drop the next marble
            if (AnimationState == Animation.None && lastAnimationState == Animation.None && !this.gameOverCondition)
            {
                this.DropMarble(gameTime);
            }

            lastAnimationState = AnimationState;
        }


        /// <summary>
        /// Wrapping parent handler with a check for a regular falling marble.
        /// </summary>
        protected override void OnFallingStateUpdate(GameTime gameTime)
        {
            // The marble type must be captured before the base update, which can move
            // fallingMarbles onto the board and clear it. CompactMarbles also reads this flag
            // later.
            this.regularFallingMarble = false;
            if (this.fallingMarbles[0] != null && this.fallingMarbles[0].Type == MarbleType.Regular)
            {
                this.regularFallingMarble = true;
            }

            base.OnFallingStateUpdate(gameTime);

            // Danger is added only once, on the update where the fall ends and the state leaves
            // Falling.
            if (this.AnimationState == Animation.Falling)
            {
                return;
            }

            // raise danger level if the falling marble wasn't a power-up
            if (this.regularFallingMarble == true)
            {
                this.dangerBar.AddDanger();
            }
        }


        /// <summary>
        /// Wrapping parent handler with board fill end pop-up message.
        /// </summary>
        protected override void OnBoardFillStateUpdate(GameTime gameTime)
        {
            base.OnBoardFillStateUpdate(gameTime);

            // Waits until the fill animation finishes, then shows the start message.
            if (this.boardAnimations.IsTypeActive(typeof(BoardFillAnimation)) == true)
            {
                return;
            }

            this.AnimationState = Animation.StartGameMessage;
        }


        /// <summary>
        /// Handle start game message state.
        /// </summary>
        /// <param name="gameTime">Current game-time.</param>
        protected override void OnStartGameMessageStateUpdate(GameTime gameTime)
        {
            this.elapsedPopupTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            // The start message is held for 3000 ms of game time before play continues.
            if (this.elapsedPopupTime >= 3000)
            {
                this.elapsedPopupTime = 0;
                ContinueGameFlow(gameTime);
            }
        }


        /// <summary>
        /// Checks if the falling marbles can move to the left.
        /// </summary>
        /// <returns>Return true if the falling marbles can move to the left.</returns>
        protected override bool CanMoveLeft()
        {
            if (this.AnimationState != Animation.None && this.AnimationState != Animation.Falling)
            {
                return false;
            }

            foreach (Marble marble in this.fallingMarbles)
            {
                if (marble != null)
                {
                    // falling marble is at the left border
                    if (marble.BoardPosition.X == 0)
                    {
                        return false;
                    }

                    Point logicalPosition = BoardToLogical(marble.Position);
                    if (this.Board[logicalPosition.X - 1, logicalPosition.Y] != null)
                    {
                        return false;
                    }

                    // Cells are 40 pixels tall. A marble between rows also overlaps the row below,
                    // so that cell must be free as well. Row 15 is the bottom, so there is no row
                    // below it.
                    if ((int)marble.Position.Y % 40 != 0)
                    {
                        if (logicalPosition.Y < 15)
                        {
                            if (this.Board[logicalPosition.X - 1, logicalPosition.Y + 1] != null)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Checks if the falling marbles can move to the right.
        /// </summary>
        /// <returns>Return true if the falling marbles can move to the right.</returns>
        protected override bool CanMoveRight()
        {
            if (this.AnimationState != Animation.None && this.AnimationState != Animation.Falling)
            {
                return false;
            }

            foreach (Marble marble in this.fallingMarbles)
            {
                if (marble != null)
                {
                    // falling marble is at the right border
                    if (marble.BoardPosition.X == 11)
                    {
                        return false;
                    }

                    Point logicalPosition = BoardToLogical(marble.Position);
                    if (this.Board[logicalPosition.X + 1, logicalPosition.Y] != null)
                    {
                        return false;
                    }

                    if ((int)marble.Position.Y % 40 != 0)
                    {
                        if (logicalPosition.Y < 15)
                        {
                            if (this.Board[logicalPosition.X + 1, logicalPosition.Y + 1] != null)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Checks if the falling marble can swap with the marble in the next slot.
        /// </summary>
        /// 
        /// <returns>If swapping is possible: true. Otherwise: false.</returns>
        protected override bool CanSwapNext()
        {
            if (this.AnimationState != Animation.Falling)
            {
                return false;
            }

            if (this.nextFallingMarbles[0] == null)
            {
                return false;
            }

            if (this.fallingMarbles[0] == null)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Checks if the falling marble can drop.
        /// 
        /// </summary>
        /// <returns>True if the falling marble can drop, false otherwise.</returns>
        protected override bool CanDrop()
        {
            if (this.AnimationState == Animation.None || this.AnimationState == Animation.Falling)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Checks if a new row can be added to the board.
        /// </summary>
        /// <param name="gameTime">The current game time.</param>
        /// <returns>True if a new row can be added, false otherwise.</returns>
        override protected bool CanAddNextRow(GameTime gameTime)
        {
            if (this.gameOverCondition)
            {
                return false;
            }

            if (this.dangerBar.IsFull)
            {
                return true;
            }

            // add more rows under certain board-fill condition
            ArcadeLevelManager arcadeLevelManager = this.levelManager as ArcadeLevelManager;
            if (this.Board.GetFillPercent() <= arcadeLevelManager.GetBoardFillPercentForAddingMoreRows())
            {
                int addScore = this.scoreManager.AddForcedRowScore();
                this.boardAnimations.StartPopupScoreAnimation(gameTime,
                                                              LogicalToBoard(0, this.Board.Height - 1),
                                                              Color.White,
                                                              addScore);

                return true;
            }

            return false;
        }


        /// <summary>
        /// Moves the falling marbles to the left.
        /// </summary>
        override protected void MoveFallingMarblesLeft()
        {
            float fallSpeedY;
            foreach (Marble marble in this.fallingMarbles)
            {
                if (marble != null)
                {
                    fallSpeedY = marble.Position.Y;
                    marble.BoardPosition.X--;

                    marble.Position = LogicalToBoard(marble.BoardPosition.X, marble.BoardPosition.Y);
                    marble.Position = new Vector2(marble.Position.X, fallSpeedY);
                }
            }

            base.MoveFallingMarblesLeft();
        }

        
        /// <summary>
        /// Moves the falling marbles to the right.
        /// </summary>
        override protected void MoveFallingMarblesRight()
        {
            float fallSpeedY;
            foreach (Marble marble in this.fallingMarbles)
            {
                if (marble != null)
                {
                    fallSpeedY = marble.Position.Y;
                    marble.BoardPosition.X++;

                    marble.Position = LogicalToBoard(marble.BoardPosition.X, marble.BoardPosition.Y);
                    marble.Position = new Vector2(marble.Position.X, fallSpeedY);
                }
            }

            base.MoveFallingMarblesRight();
        }


        /// <summary>
        /// Swaps the falling marble with the next falling marble in line.
        /// </summary>
        override protected void SwapNextMarble()
        {
            Marble tempMarble;
            // Starting values for a minimum search over falling positions. They must be at least
            // as large as any real position.
            Vector2 newFallingMarbleAnchor = new Vector2(480, 640);
            Point fallingMarbleAnchor;
            // A start X of 12 is one past the last column, so any real column replaces it.
            Point nextMarblePosition = new Point(12, 0);
            int nextMarbleMaxX = 0;

            for (int i = 0; i < this.nextFallingMarbles.Length; ++i)
            {
                if (this.nextFallingMarbles[i] != null)
                {
                    if (this.nextFallingMarbles[i].BoardPosition.X < nextMarblePosition.X)
                    {
                        nextMarblePosition.X = this.nextFallingMarbles[i].BoardPosition.X;
                    }

                    if (this.nextFallingMarbles[i].BoardPosition.X > nextMarbleMaxX)
                    {
                        nextMarbleMaxX = this.nextFallingMarbles[i].BoardPosition.X;
                    }
                }
            }

            for (int i = 0; i < this.fallingMarbles.Length; ++i)
            {
                if (this.fallingMarbles[i] != null)
                {
                    if (this.fallingMarbles[i].Position.X < newFallingMarbleAnchor.X)
                    {
                        newFallingMarbleAnchor.X = this.fallingMarbles[i].Position.X;
                    }

                    if (this.fallingMarbles[i].Position.Y < newFallingMarbleAnchor.Y)
                    {
                        newFallingMarbleAnchor.Y = this.fallingMarbles[i].Position.Y;
                    }
                }
            }

            fallingMarbleAnchor = BoardToLogical(newFallingMarbleAnchor);

            // A next group wider than one column cannot be anchored at column 11, or it would run
            // past the right edge. It is shifted to column 10, which is 400 pixels.
            if (fallingMarbleAnchor.X == 11 && nextMarbleMaxX - nextMarblePosition.X != 0)
            {
                fallingMarbleAnchor.X = 10;
                newFallingMarbleAnchor.X = fallingMarbleAnchor.X * 40;
            }

            for (int i = 0; i < this.nextFallingMarbles.Length; ++i)
            {
                tempMarble = this.fallingMarbles[i];
                this.fallingMarbles[i] = this.nextFallingMarbles[i];

                if (this.fallingMarbles[i] != null)
                {
                    // Keeps the next group's shape and moves it so its leftmost marble lands on
                    // the falling anchor. The Y offset is measured in 40-pixel rows from the
                    // top-left of the current falling marbles. The swap runs over
                    // nextFallingMarbles.Length, so both arrays must be the same length.
                    this.fallingMarbles[i].BoardPosition.X = fallingMarbleAnchor.X + (this.fallingMarbles[i].BoardPosition.X - nextMarblePosition.X);

                    this.fallingMarbles[i].Position = new Vector2(40 * this.fallingMarbles[i].BoardPosition.X,
                                                                  newFallingMarbleAnchor.Y + (40 * (this.fallingMarbles[i].BoardPosition.Y - nextMarblePosition.Y)));

                    this.fallingMarbles[i].Fall(600, this.marbleFallSpeed, this.marbleFallAcceleration);
                }

                this.nextFallingMarbles[i] = tempMarble;
            }
        }


        /// <summary>
        /// Moves the falling marbles down and changes their state to falling.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        override protected void DropFallingMarbles(GameTime gameTime)
        {
            if (this.AnimationState == Animation.None)
            {
                // check game-over conditions
                foreach (Marble marble in this.fallingMarbles)
                {
                    if (marble != null)
                    {
                        // A spawn cell that is already occupied ends the game before any marble
                        // starts falling.
                        if (this.Board[marble.BoardPosition.X, marble.BoardPosition.Y] != null)
                        {
                            this.SetGameOverCondition(gameTime);
                        }
                    }
                }

                if (this.gameOverCondition == false)
                {
                    foreach (Marble marble in this.fallingMarbles)
                    {
                        if (marble != null)
                        {
                            marble.Fall(600, this.marbleFallSpeed, this.marbleFallAcceleration);
                        }
                    }

                    AnimationState = Animation.Falling;
                }
            }
            else if (AnimationState == Animation.Falling)
            {
                foreach (Marble marble in this.fallingMarbles)
                {
                    if (marble != null)
                    {
                        marble.fallSpeed = this.fastFallSpeed;
                    }
                }
            }

            base.DropFallingMarbles(gameTime);

            // Awards
            if (gameOverCondition == true)
            {
                return;
            }

            // thirty minutes of play
            if(elapsedGameTime >=  1800000)
            {
                Program.Game.ScreenManager.UnlockAward("Serious Pam");
            }
        }


        /// <summary>
        /// Adds a new row to the board.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        override protected void AddNextRow(GameTime gameTime)
        {
            // A new row empties the danger bar and clears any partial board shift before the base
            // class inserts the row.
            this.dangerBar.Clear();
            this.boardShift = 0;
            base.AddNextRow(gameTime);
        }


        /// <summary>
        /// Checks whether the falling marbles are reached their falling limit and reset arrived
        /// their resting place.
        /// </summary>
        /// <returns>True if they reached their resting place, or false otherwise.</returns>
        override protected bool IsFallFinished()
        {
            foreach (Marble marble in this.fallingMarbles)
            {
                if (marble != null)
                {
                    Point logicalPosition = BoardToLogical(marble.Position);
                    // Row 15 is the bottom row. Landing is checked one cell below the marble's
                    // logical position.
                    if (logicalPosition.Y >= 15)
                    {
                        return true;
                    }

                    if (this.Board[logicalPosition.X, logicalPosition.Y + 1] != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        protected override void CompactMarbles()
        {
            base.CompactMarbles();

            // lower danger only if regular marble arrived
            if (this.regularFallingMarble == false)
            {
                return;
            }

            // lower danger if we removed the required amount of marbles to lower danger
            if (this.compactedMarblesCount >= ((ArcadeLevelManager)this.levelManager).GetMarblesToCompactForReducingDanger())
            {
                this.dangerBar.ReduceDanger();
            }
        }

        public override void OnMarbleRemoved()
        {
            base.OnMarbleRemoved();

            ArcadeLevelManager arcadeLevelManager = this.levelManager as ArcadeLevelManager;

            // check level multiplier
            int newLevelMultiplier = this.brokenMarbles / arcadeLevelManager.GetMarblesForNextMultiplier();
            if (newLevelMultiplier < 1)
            {
                newLevelMultiplier = 1;
            }
            this.scoreManager.SetLevelMultiplier(newLevelMultiplier);
        }
    }
}
