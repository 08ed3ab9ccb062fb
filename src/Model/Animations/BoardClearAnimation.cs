using System.Linq;
using Selnozo.Source.Model.Engine;
using Microsoft.Xna.Framework;

namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// Wraps an animation which clears the board removing all the marbles in it
    /// </summary>
    public class BoardClearAnimation : BoardAnimation
    {
        #region Members

        /// <summary>
        /// Shared by every column animation.
        /// </summary>
        LogicalGameBoard gameBoard;

        // Entry for every column in the view, each entry handles the animation of clearing
        // its column from marbles
        ColumnClearAnimation[] columnAnimations = new ColumnClearAnimation[12];

        #endregion


        #region Constructors

        /// <summary>
        /// All column animations share the same board and next-row array; each one touches only its
        /// own column index.
        /// </summary>
        public BoardClearAnimation(LogicalGameBoard board, Marble[] nextRow)
        {
            gameBoard = board;

            // Fill the animation entries
            for (int i = 0; i < columnAnimations.Length; i++)
            {
                // Assumes the board has 12 columns, one animation per index 0 to 11.
                columnAnimations[i] = new ColumnClearAnimation(gameBoard, nextRow);
            }
        }


        #endregion


        #region Methods

        /// <summary>
        /// Override method to Start the board animation
        /// </summary>
        public override void Start(GameTime gameTime)
        {
            // Base start runs first so the animation's timing is in place before the columns
            // begin.
            base.Start(gameTime);

            // Start all the board's colum animations simulatneously
            for (int i = 0; i < columnAnimations.Length; i++)
            {
                // The column index equals the array index.
                columnAnimations[i].Start(i);
            }
        }


        /// <summary>
        /// Override method to Update the board animation
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Base update runs before the columns so base state is current when Stop may be called
            // below.
            base.Update(gameTime);

            // Update every animation entry 
            bool finished = true;
            // Every column is updated on every frame, even after the first unfinished one is
            // found, so all of them keep moving.
            for (int i = 0; i < columnAnimations.Length; i++)
            {
                columnAnimations[i].Update(gameTime);
                
                // Check if one of the animations haven't finished yet - then the board's clear animation can't end.
                // This is done to make sure for eveyy game configuration
                // we'll always animate the clearing of every column 
                // (even an empty column so there will always be a short delay)
                if (!columnAnimations[i].IsFinished())
                {
                    // One unfinished column is enough to keep the whole board animation running.
                    finished = false;
                }
            }
            
            // If all the board's columns finished their clear animation and
            // and update any marble position (from the next row also),
            // we can stop the board's clear animation

            if (finished)
            {
                // Called on the first frame in which every column reports finished.
                Stop(gameTime);  
            }
        }

        #endregion
    }
}
