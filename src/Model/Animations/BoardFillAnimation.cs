#region Using Statements
using Microsoft.Xna.Framework;
using Selnozo.Source.Utils;
using Selnozo.Source.Model.Engine;
#endregion

namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// Animation that scrolls the marbles of one column up into their board positions.
    /// </summary>
    internal class ColumnFillAnimation
    {
        #region Const
        /// <summary>
        /// Speeds are in pixels per millisecond; the negative acceleration keeps pulling the offset
        /// toward zero faster over time.
        /// </summary>
        private const float MinSpeed = 0.05f;
        private const float MaxSpeed = 0.1f;
        private const float Acceleration = -0.0002f;
        #endregion

        private LogicalGameBoard gameBoard;

        private int column;     // Current column

        private float currentOffset;// Current animation offset
        private float speed;        // Current scroll speed

        #region Initialization
        /// <summary>
        /// Creates an animation for the specified board.
        /// </summary>
        /// <param name="board">Board to animate.</param>
        public ColumnFillAnimation(LogicalGameBoard board)
        {
            gameBoard = board;
        }
        #endregion

        #region Updates
        /// <summary>
        /// Starts the animation for the given column.
        /// </summary>
        public void Start(int column)
        {
            this.column = column;
            // Each column gets its own random start speed so columns arrive at different moments;
            // the speed is negative because the offset shrinks toward zero.
            speed = -SelnozoGame.RandomBetween(MinSpeed, MaxSpeed);

            // Figure out where to start
            int length = 0;
            // Counts empty cells from row 0 until the first marble; a column with more empty rows
            // starts with a smaller offset.
            for (int i = 0; i < GamePlayLogic.Height; ++i)
            {
                if (gameBoard[column, i] != null)
                    break;
                ++length;
            }

            // Offset in pixels, 40 per row; with 10 rows and 3 empty ones the marbles start (10 -
            // 3 + 1) * 40 = 320 pixels below their place.
            currentOffset = (GamePlayLogic.Height - length + 1) * 40;
            this.UpdateAllMarbles();

            Sound.Play(SoundEntry.BoardFill);
        }
        /// <summary>
        /// Updates the animation.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Once finished, the column no longer moves its marbles.
            if (IsFinished()) return;

            // Update our speed
            speed += Acceleration * (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Update our offset
            currentOffset += speed * (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Update marbles
            this.UpdateAllMarbles();

            // Snap to final board location when finished
            if (this.IsFinished())
            {
                // The final step can overshoot past zero, so marbles are snapped to their exact
                // board positions.
                for (int x = 0; x < GamePlayLogic.Height; ++x)
                {
                    Marble marble = gameBoard[column, x];
                    if (marble != null)
                    {
                        marble.Position = GamePlayLogic.LogicalToBoard(marble.BoardPosition.X, marble.BoardPosition.Y);
                    }
                }
            }
        }
        /// <summary>
        /// Checks if the animation has finished
        /// </summary>
        /// <returns>Animation is finished or not.</returns>
        public bool IsFinished()
        {
            // Finished once the offset reaches or passes zero.
            return currentOffset <= 0;
        }
        #endregion
        #region Private
        /// <summary>
        /// Updated the positions of all marbles in the animation,
        /// based on our current offset.
        /// </summary>
        private void UpdateAllMarbles()
        {
            for (int i = 0; i < GamePlayLogic.Height; ++i)
            {
                Marble marble = gameBoard[column, i];
                if (marble != null)
                {
                    Vector2 pos = GamePlayLogic.LogicalToBoard(
                        marble.BoardPosition.X, marble.BoardPosition.Y);
                    pos.Y += currentOffset;
                    marble.Position = pos;
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Fills the board by running one column animation per board column and stops when every column
    /// has arrived.
    /// </summary>
    public class BoardFillAnimation : BoardAnimation
    {
        private LogicalGameBoard gameBoard;

        private ColumnFillAnimation[] columnAnimations = new ColumnFillAnimation[GamePlayLogic.Width];

        #region Initialization
        /// <summary>
        /// Creates an animation for the specified board.
        /// </summary>
        /// <param name="board">Board to animate.</param>
        public BoardFillAnimation(LogicalGameBoard board)
        {
            gameBoard = board;

            for (int i = 0; i < this.columnAnimations.Length; ++i)
            {
                this.columnAnimations[i] = new ColumnFillAnimation(gameBoard);
            }
        }
        #endregion

        #region Updates
        /// <summary>
        /// Starts the animation of every column.
        /// </summary>
        public override void Start(GameTime gameTime)
        {
            base.Start(gameTime);
            // Every column starts in the same frame, each with its own random speed.
            for (int i = 0; i < this.columnAnimations.Length; ++i)
            {
                this.columnAnimations[i].Start(i);
            }
        }
        /// <summary>
        /// Updates the animation.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            bool finished = true;
            for (int i = 0; i < this.columnAnimations.Length; ++i)
            {
                this.columnAnimations[i].Update(gameTime);
                // Updating continues for all columns even after some finish; finished ones return
                // immediately.
                if (!this.columnAnimations[i].IsFinished())
                    finished = false;
            }
            if (finished)
                Stop(gameTime);
        }
        #endregion
    }
}
