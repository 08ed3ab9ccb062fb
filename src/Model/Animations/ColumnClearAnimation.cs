using System.Linq;
using Microsoft.Xna.Framework;
using Selnozo.Source.Model.Engine;

namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// Wraps an animation which clears a board column removing all the marbles in it
    /// </summary>
    public class ColumnClearAnimation
    {
        #region Constants

        /// <summary>
        /// Bounds for the random starting speed, in pixels per millisecond.
        /// </summary>
        private const float MinSpeed = 0.08f;
        private const float MaxSpeed = 0.01f;
        /// <summary>
        /// Added to the speed for every elapsed millisecond, so the drop accelerates. At a 16.7 ms
        /// frame the speed grows by about 0.013 each frame.
        /// </summary>
        private const float Acceleration = 0.0008f;

        #endregion


        #region Members

        // Logical game board used when clearing the specified marbles in it from their column 
        LogicalGameBoard gameBoard;

        // Snapshot of the next row as returned by NextRow() in the LogicalGameBoard class,
        // which is currently in the queue.
        Marble[] nextRow;  

        // Column index which is currently being cleared
        int column;        

        // Current summary offset in pixels which was applied to the column being cleared.
        // Used to determine when to end the column animation
        float currentOffset;    

        // Summary offset in pixels which would be applied at the end of the cleaning of the column
        float endOffset;

        /// <summary>
        /// Current fall speed in pixels per millisecond; it grows in Update and is reset by Start.
        /// </summary>
        float speed;

        #endregion


        #region Contructors

        /// <summary>
        /// The board and the next row are held by reference, so marbles moved here move on the
        /// shared objects.
        /// </summary>
        public ColumnClearAnimation(LogicalGameBoard board, Marble[] nextRow)
        {
            gameBoard = board;
            this.nextRow = nextRow;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Start a new animation which clears the specific column
        /// </summary>
        /// <param name="column">Column index which will be cleared</param>
        public void Start(int column)
        {
            // Store the column index to be cleared
            this.column = column;

            // Set random speed
            speed = SelnozoGame.RandomBetween(MinSpeed, MaxSpeed);

            // Determine the end offset by counting the empty entries starting the search
            // from row index 0 until the first not null entry.
            // If the column is empty (gap = 16) the end offset is 40
            int gap = 0;
            // Assumes 16 rows per column; row 0 is searched first for the topmost marble.
            for (int i = 0; i < 16; i++)
            {
                if (gameBoard[column, i] != null)
                {
                    break;
                }
                gap++;
            }

            // Each row is 40 pixels, plus one more row so the lowest marble and the next-row
            // marble leave the view. With gap 10: (6 + 1) * 40 = 280. An empty column (gap 16)
            // still needs 40, which keeps a short delay.
            endOffset = ((16 - gap) + 1) * 40;
            
            // The column needs no offset
            currentOffset = 0;
        }


        /// <summary>
        /// Updates the current column clear animation. Applies a vertical offset to the column being cleared.
        /// The offset is gradually increased using the elapased game time.
        /// </summary>
        /// <param name="gameTime">Game time</param>
        public void Update(GameTime gameTime)
        {
            // Once finished, positions are left where they are and the speed stops growing.
            if (IsFinished())
            {
                return;
            }

            // The speed is increased before it is used, so even the first frame moves a little
            // faster than the starting speed.
            speed += Acceleration * (float) gameTime.ElapsedGameTime.TotalMilliseconds;

            // Apply the gradual vertical offset in every update
            currentOffset += speed * (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Apply the vertical offset to the column being cleared
            Marble marble;
            Vector2 boardToView;

            // Each position is rebuilt from the marble's logical cell plus the total offset, so
            // frame errors do not add up.
            for (int i = 0; i < 16; i++)
            {
                marble = gameBoard[column, i];

                // We have to checking for null since we are changing marble position only in
                // positions taken by marbles (and marbles only)
                if (marble != null)
                {
                    // Logical cell to board pixels; the offset is added only on Y, so the column
                    // moves straight down.
                    boardToView = GamePlayLogic.LogicalToBoard(
                        marble.BoardPosition.X, marble.BoardPosition.Y);

                    // Add to the marble's position calculated by the current offset
                    boardToView.Y += currentOffset;

                    // Change the current marble position to the new one
                    marble.Position = boardToView;
                }
            }


            // Change the position of the marble from the previews row
            marble = nextRow[column];
            // The next row may have no marble in this column.
            if (marble != null)
            {
                boardToView = GamePlayLogic.LogicalToBoard(
                        marble.BoardPosition.X, marble.BoardPosition.Y);

                // Add to the marble's position calculated by the current offset
                boardToView.Y += currentOffset;

                // Change the current marble position to the new one
                marble.Position = boardToView;
            }
        }


        /// <summary>
        /// Returns true if the column clear animation is finished. The animation is finished
        /// when the column has been removed from the sub-board view (moved all the way downwards 
        /// and outside the visible board, exactly as many sub-board cells it's longest marble spans)
        /// </summary>
        /// <returns>True if the clear animation finished and false otherwise</returns>
        public bool IsFinished()
        {
            // The offset can pass endOffset by up to one frame's movement; finishing is judged by
            // >=, not equality.
            return (currentOffset >= endOffset);
        }

        #endregion
    }
}
