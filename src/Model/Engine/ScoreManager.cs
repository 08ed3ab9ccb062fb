/*
 * Keeps the running score, a combo multiplier capped at 100 and a level multiplier. It raises
 * ScoreAdded after each addition, passing the score before it and the amount added. Points for
 * broken marbles depend on their types and on both multipliers, while the forced-row bonus is a
 * flat amount.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Model.Engine
{
    public class ScoreAddedEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// Score before the addition; the new total is PreviousScore + AddedScore.
        /// </summary>
        public int PreviousScore;
        public int AddedScore;

        #endregion

        #region Initialization

        public ScoreAddedEventArgs(int previousScore, int addedScore)
        {
            PreviousScore = previousScore;
            AddedScore = addedScore;
        }

        #endregion
    }

    public class ScoreManager
    {
        #region Fields

        private const int MaxMultiplier = 100;

        private const int regularMarbleScore = 50;
        private const int blockerMarbleScore = 100;
        private const int forcedRowBonusScore = 10000;

        private int currentScore = 0;
        private int currentMultiplier = 1;

        private int levelMultiplier = 1;

        public event EventHandler<ScoreAddedEventArgs> ScoreAdded;

        #endregion

        #region Properties

        public int Score
        {
            get { return currentScore; }
        }

        public int Multiplier
        {
            get { return currentMultiplier; }
        }

        public int LevelMultiplier 
        {
            get { return levelMultiplier; }
        }

        #endregion


        #region Initialization

        public ScoreManager()
        {
        }

        #endregion

        #region Reset

        public void Reset()
        {
            this.currentScore = 0;
            this.currentMultiplier = 1;
            this.levelMultiplier = 1;

            this.ResetMultiplier();
        }

        #endregion

        #region Update

        public void Update(GameTime gameTime)
        {
            
        }

        #endregion

        #region Score Managment

        /// <summary>
        /// Null entries earn no marble points but still add the flat 10, because that bonus uses
        /// Count. Example: three regular and one blocker with multiplier 2 and level multiplier 3
        /// give (150 + 100) × 6 = 1500, plus 4 × 10 = 1540.
        /// </summary>
        public int AddBreakingScore(List<Marble> brokenMarbles)
        {
            int addedScore = 0;

            foreach (Marble marble in brokenMarbles) 
            {
                if (marble != null) 
                {
                    if (marble.Type == MarbleType.Blocker)
                    {
                        addedScore += blockerMarbleScore;
                    } 
                    else 
                    {
                        addedScore += regularMarbleScore;
                    }
                }
            }

            // Both multipliers scale only the marble points; the per-entry bonus on the next line
            // is added unmultiplied.
            addedScore *= this.currentMultiplier * this.levelMultiplier;
            addedScore += brokenMarbles.Count * 10;

            currentScore += addedScore;

            if (ScoreAdded != null)
            {
                // The previous score is recovered by subtracting the addition from the
                // already-updated total.
                ScoreAdded(this, new ScoreAddedEventArgs(currentScore - addedScore, addedScore));
            }

            return addedScore;
        }

        /// <summary>
        /// Flat bonus, unaffected by either multiplier.
        /// </summary>
        public int AddForcedRowScore() 
        {
            int addedScore = forcedRowBonusScore;

            this.currentScore += addedScore;

            if (ScoreAdded != null)
            {
                ScoreAdded(this, new ScoreAddedEventArgs(currentScore - addedScore, addedScore));
            }

            return addedScore;
        }

        /// <summary>
        /// Adds one per call, stops at MaxMultiplier and returns the new value.
        /// </summary>
        public int IncreaseMultiplier()
        {
            this.currentMultiplier++;

            if (this.currentMultiplier > MaxMultiplier)
            {
               this.currentMultiplier = MaxMultiplier;
            }

            return this.currentMultiplier;
        }

        public void ResetMultiplier()
        {
            this.currentMultiplier = 1;
        }

        /// <summary>
        /// Stored as given with no range check; Reset puts it back to 1.
        /// </summary>
        public void SetLevelMultiplier(int multiplier)
        {
            this.levelMultiplier = multiplier;
        }

        #endregion
    }
}
