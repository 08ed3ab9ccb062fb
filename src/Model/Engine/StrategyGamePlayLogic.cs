/*
 * Drives strategy-mode play on a board with columns 0 to 11 and rows below 16. The player steers,
 * swaps and drops a group of falling marbles, and a new row is added only after the board has
 * shifted a full 40-unit cell. The score multiplier grows with the count of broken marbles. After
 * the board fills, the code waits for the fill animation, shows the start message for three
 * seconds, then hands back to the base game flow. Several overrides update the shared falling and
 * next-marble arrays before calling the base method, and RowsSurvived counts rows added since
 * NewGame.
 */
using System;

using Microsoft.Xna.Framework;

using Selnozo.Source.Model.Animations;
using Selnozo.Source.Model.LevelManager;
using Selnozo.Source.Screens;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Model.Engine
{
    public class StrategyGamePlayLogic : GamePlayLogic
    {
        public int RowsSurvived
        {
            get;
            private set;
        }

        #region @Structors

        public StrategyGamePlayLogic()
        {
            // The strategy level manager set here is cast back in OnMarbleRemoved to read the
            // multiplier step.
            levelManager = new StrategyLevelManager();
            marbleFallSpeed = 1.0f;
            marbleFallAcceleration = 0.0005f;
            marbleCompactSpeed = 0.8f;
            marbleCompactAcceleration = 0.0007f;
        }

        #endregion

        #region @Methods

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // 1000 * 60 * 60 is 3,600,000 ms, one hour of elapsed game time. From then on, the
            // award unlock is requested on every update.
            if (elapsedGameTime >= 1000 * 60 * 60)
            {
                Program.Game.ScreenManager.UnlockAward("Captain Darwin");
            }
        }

        public override void NewGame(GameMode mode, int? stage)
        {
            base.NewGame(mode, stage);

            RowsSurvived = 0;
        }

        protected override void OnBoardFillStateUpdate(GameTime gameTime)
        {
            base.OnBoardFillStateUpdate(gameTime);

            // While the fill animation is still active the state stays unchanged; only after it
            // finishes does the start message begin.
            if (boardAnimations.IsTypeActive(typeof(BoardFillAnimation)))
            {
                return;
            }

            AnimationState = Animation.StartGameMessage;
        }

        protected override void OnStartGameMessageStateUpdate(GameTime gameTime)
        {
            // The base handler is not called, so this override alone times the message. Resetting
            // the counter lets a later message start again from zero.
            elapsedPopupTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            if (elapsedPopupTime >= 3000.0)
            {
                elapsedPopupTime = 0;

                ContinueGameFlow(gameTime);
            }
        }

        protected override bool CanMoveLeft()
        {
            if (AnimationState != Animation.None)
            {
                return false;
            }
            // Column 0 is the left edge, so any falling marble already there blocks the whole
            // group.
            foreach (Marble marble in fallingMarbles)
            {
                if (marble != null && marble.BoardPosition.X == 0)
                {
                    return false;
                }
            }

            return true;
        }

        protected override bool CanMoveRight()
        {
            if (AnimationState != Animation.None)
            {
                return false;
            }
            foreach (Marble marble in fallingMarbles)
            {
                // Column 11 is the right edge, the last of 12 columns.
                if (marble != null && marble.BoardPosition.X == 11)
                {
                    return false;
                }
            }

            return true;
        }

        protected override bool CanSwapNext()
        {
            if (AnimationState != Animation.None)
            {
                return false;
            }
            if (nextFallingMarbles[0] == null)
            {
                return false;
            }
            if (fallingMarbles[0] == null)
            {
                return false;
            }

            return true;
        }

        protected override bool CanDrop()
        {
            return (AnimationState == Animation.None);
        }

        protected override bool CanAddNextRow(GameTime gameTime)
        {
            // A row is added once the board has shifted by a full 40 units in either direction,
            // and AddNextRow then resets the shift to zero.
            if (Math.Abs(boardShift) >= 40f)
            {
                return true;
            }

            return false;
        }

        protected override void MoveFallingMarblesLeft()
        {
            foreach (Marble marble in fallingMarbles)
            {
                if (marble != null)
                {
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
                    marble.BoardPosition.X++;
                    marble.Position = LogicalToBoard(marble.BoardPosition.X, marble.BoardPosition.Y);
                }
            }

            base.MoveFallingMarblesRight();
        }

        protected override void SwapNextMarble()
        {
            Marble tempMarble;
            // Both start at 12, one past the last column, so the loops below find the leftmost
            // column of each group.
            int xPos1 = 12, xPos2 = 12;

            for (int i = 0; i < fallingMarbles.Length; ++i)
            {
                if (fallingMarbles[i] != null && fallingMarbles[i].BoardPosition.X < xPos1)
                {
                    xPos1 = fallingMarbles[i].BoardPosition.X;
                }
            }
            // Capped at 10 so a two-column group still fits. Falling marbles only at column 11
            // give 10, so next marbles at columns 5 and 6 are shifted by +5 to 10 and 11. With no
            // falling marbles, 12 is also capped to 10.
            if (xPos1 > 10)
            {
                xPos1 = 10;
            }

            for (int i = 0; i < nextFallingMarbles.Length; ++i)
            {
                if (nextFallingMarbles[i] != null && nextFallingMarbles[i].BoardPosition.X < xPos2)
                {
                    xPos2 = nextFallingMarbles[i].BoardPosition.X;
                }
            }

            // Slots trade places. Only the incoming marbles are repositioned, keeping their shape
            // while their leftmost column moves to xPos1; the outgoing ones keep their board
            // positions.
            for (int i = 0; i < nextFallingMarbles.Length; ++i)
            {
                tempMarble = fallingMarbles[i];
                fallingMarbles[i] = nextFallingMarbles[i];
                if (fallingMarbles[i] != null)
                {
                    fallingMarbles[i].BoardPosition.X += (xPos1 - xPos2);
                    fallingMarbles[i].Position = LogicalToBoard(fallingMarbles[i].BoardPosition.X, fallingMarbles[i].BoardPosition.Y);
                }
                nextFallingMarbles[i] = tempMarble;
            }
        }

        protected override void DropFallingMarbles(GameTime gameTime)
        {
            int result;
            int min = int.MaxValue;
            int row;

            foreach (Marble marble in fallingMarbles)
            {
                if (marble != null)
                {
                    row = marble.BoardPosition.Y;
                    // Scans down the marble's column to the first occupied cell or the bottom. A
                    // marble at row 2 whose first filled cell is row 9 gets 9 - 2 - 1 = 6 free
                    // rows.
                    while (row < 16 && Board[marble.BoardPosition.X, row] == null)
                    {
                        row++;
                    }
                    result = (row - marble.BoardPosition.Y - 1);

                    if (result < min)
                    {
                        min = result;
                    }
                }
            }

            // The whole group falls by the smallest free distance so it lands together, at 40
            // units per row plus the current board shift.
            foreach (Marble marble in fallingMarbles)
            {
                if (marble != null)
                {
                    marble.Fall(min * 40 + boardShift, marbleFallSpeed, marbleFallAcceleration);
                }
            }
            AnimationState = Animation.Falling;
            Sound.Play(SoundEntry.DropMarbles);

            base.DropFallingMarbles(gameTime);
        }

        public override void OnMarbleRemoved()
        {
            base.OnMarbleRemoved();

            StrategyLevelManager strategyLevelManager = levelManager as StrategyLevelManager;
            // Integer division floors the multiplier, and it is raised to at least 1. With a step
            // of 50, 120 broken marbles give 2, and 30 give 0, which is raised to 1.
            int multiplier = brokenMarbles / strategyLevelManager.GetMarblesForNextMultiplier();
            if (multiplier < 1)
            {
                multiplier = 1;
            }
            scoreManager.SetLevelMultiplier(multiplier);
        }

        protected override void AddNextRow(GameTime gameTime)
        {
            // Reset before the base adds the row, so the shift checked by CanAddNextRow starts
            // again from zero.
            boardShift = 0;

            ++RowsSurvived;

            base.AddNextRow(gameTime);
        }

        protected override bool IsFallFinished()
        {
            // Null slots are skipped, so an empty group counts as finished.
            foreach (Marble marble in fallingMarbles)
            {
                if (marble != null && marble.Animation == Animation.Falling)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
