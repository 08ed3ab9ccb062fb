using System;
using Microsoft.Xna.Framework;
using Selnozo.Source.Model.Engine;

namespace Selnozo.Source.Model.LevelManager
{
	/// <summary>
	/// Arcade mode level manager.
	/// </summary>
	public class ArcadeLevelManager : ILevelManager
	{
        #region Private Members

        /// <summary>
        /// Remembers the last power-up handed out, so GeneratePowerup can avoid giving the same
        /// type twice in a row.
        /// </summary>
        private MarbleType lastAwardedPowerup;

        #endregion

        #region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public ArcadeLevelManager()
		{			
            // Passes null because arcade mode has no stage numbers; Reset ignores the argument.
            this.Reset(null);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Update the level manager.
        /// </summary>
        public void Update(GameTime gameTime)
        {
        }


        /// <summary>
        /// Resets the level manager parameters.
        /// </summary>
        public void Reset(int? stage)
        {
            this.lastAwardedPowerup = MarbleType.Regular;
        }

        /// <summary>
        /// Retrieve the BoardFillParameters for the loaded mode.
        /// </summary>
        /// <returns>The BoardFillParameters object of the loaded mode.</returns>
        public BoardFillParameters GetBoardFillParameters()
        {
            return GamePlayParametersManager.Parameters.ArcadeGamePlayData.BoardFillParameters;
        }


        /// <summary>
        /// Generate a new regular marble for the beginning of the game.
        /// </summary>
        /// <returns>A regular marble.</returns>
        public Marble GenerateBoardMarble()
        {
            Marble marble = new Marble();

            // Percentage from 0 to 100. Next(100) returns 0-99, so a value of 15 makes a marble a
            // blocker about 15% of the time. A value of 0 or less never makes blockers. Blockers
            // get no color.
            int blockerPrecent = GamePlayParametersManager.Parameters.ArcadeGamePlayData.BlockerPercent;
            int randomNumber = SelnozoGame.Rand.Next(100);
            if (blockerPrecent > 0 && randomNumber < blockerPrecent)
            {
                marble.Type = MarbleType.Blocker;
            }
            else
            {
                marble.Type = MarbleType.Regular;
                marble.Color = GamePlayParametersManager.Parameters.ArcadeGamePlayData.AllowedColors[SelnozoGame.Rand.Next(GamePlayParametersManager.Parameters.ArcadeGamePlayData.AllowedColors.Length)];
            }

            return marble;
        }


        /// <summary>
        /// Generates an in-game falling marble.
        /// </summary>
        /// <param name="boardFillPercent">The current board fill percent.</param>
        public void GenerateFallingMarble(int boardFillPercent, out Marble marble1, out Marble marble2)
        {
            marble1 = new Marble();

            // decide it is going to be a regular marble.
            marble1.Type = MarbleType.Regular;
            marble1.Color = GamePlayParametersManager.Parameters.ArcadeGamePlayData.AllowedColors[SelnozoGame.Rand.Next(GamePlayParametersManager.Parameters.ArcadeGamePlayData.AllowedColors.Length)];

            marble2 = new Marble();
            marble2.Type = MarbleType.Regular;
            // Marble 2 copies marble 1's color only once the board is at least this full. The >
            // check against Next(100) means a probability of p gives p chances in 100, and 0
            // never matches.
            if (GamePlayParametersManager.Parameters.ArcadeGamePlayData.BoardFillPercentForSameColorFallingMarble <= boardFillPercent &&
                GamePlayParametersManager.Parameters.ArcadeGamePlayData.SameColorFallingMarbleProbability > SelnozoGame.Rand.Next(100))
            {
                marble2.Color = marble1.Color;
            }
            else
            {
                marble2.Color = GamePlayParametersManager.Parameters.ArcadeGamePlayData.AllowedColors[SelnozoGame.Rand.Next(GamePlayParametersManager.Parameters.ArcadeGamePlayData.AllowedColors.Length)];
            }
        }


        /// <summary>
        /// Generates a powerup.
        /// </summary>
        /// <returns>The powerup type.</returns>
        public Marble GeneratePowerup(int combo, int numberOfBlockersOnGameBoard)
        {
            // retrieve the parameters for this combo length
            PowerupAwardParameters powerupParameter = null;
            Marble powerupMarble = new Marble();
            // Only an exact match with MinimumCombo counts, despite the name. A combo above every
            // listed value gets no power-up.
            foreach (PowerupAwardParameters parameters in GamePlayParametersManager.Parameters.ArcadeGamePlayData.PowerupParameters)
            {
                if (parameters.MinimumCombo == combo)
                {
                    powerupParameter = parameters;
                    break;
                }
            }

            // if no powerup was found - return a regular marble
            if (powerupParameter == null)
            {
                // A new Marble with nothing set, returned when the combo has no power-up entry;
                // this path does not touch lastAwardedPowerup.
                return powerupMarble;
            }

            // summup to get the randomization limit
            int methodTotalProbability = 0;
            // The weights are relative. For example, weights of 2, 3 and 5 sum to 10, and a roll
            // of 4 picks the second entry, because 2 <= 4 < 5.
            foreach (PowerupProbability probability in powerupParameter.ProbabilityParameters)
            {
                methodTotalProbability += probability.Probability;
            }

            // roll the dice for a powerup
            int generationProtection = 0;   // prevents an infinite loop
            do
            {
                int randomNumber = SelnozoGame.Rand.Next(methodTotalProbability);
                int cumulativeProbability = 0;
                foreach (PowerupProbability probability in powerupParameter.ProbabilityParameters)
                {
                    if (probability.Probability + cumulativeProbability > randomNumber)
                    {
                        powerupMarble.Type = probability.Powerup;
                        break;
                    }

                    cumulativeProbability += probability.Probability;
                }
                ++generationProtection;
            }
            // The roll repeats while the result equals the last award, and this check has no cap.
            // The repeat to avoid BlockerBreaker when fewer than 3 blockers are on the board is
            // limited to 10 rolls. A single-entry table is never rolled again.
            while ((powerupParameter.ProbabilityParameters.Length > 1) &&
                  ((powerupMarble.Type == this.lastAwardedPowerup) ||
                    ((numberOfBlockersOnGameBoard < 3) && (powerupMarble.Type == MarbleType.BlockerBreaker) && (generationProtection < 10))));


            // add color if it's a color replacement marble
            if (powerupMarble.Type == MarbleType.Colorizer || powerupMarble.Type == MarbleType.ColorBomb)
            {
                // Only ColorSweep and ColorBomb carry a color; other power-ups leave Color at its
                // default.
                powerupMarble.Color = GamePlayParametersManager.Parameters.ArcadeGamePlayData.AllowedColors[SelnozoGame.Rand.Next(GamePlayParametersManager.Parameters.ArcadeGamePlayData.AllowedColors.Length)];
            }

            this.lastAwardedPowerup = powerupMarble.Type;
            return powerupMarble;
        }

        /// <summary>
        /// Return the current board shift speed based on the given parameters.
        /// </summary>
        /// <param name="fillPercent">The current fill percent.</param>
        /// <param name="brokenMarbles">Number of marbles removed in the current game.</param>
        /// <returns>Board shift speed.</returns>
        public float GetBoardShiftSpeed(int fillPercent, int brokenMarbles)
        {
            // Arcade mode never shifts the board by speed; new rows come from the danger bar
            // instead.
            return 0;
        }


        /// <summary>
        /// Return the current percentage chance for a formation of same-colored marbles.
        /// </summary>
        /// <returns>Percentage chance for a formation of same-colored marbles.</returns>
        public int GetLinkPercent()
        {
            return GamePlayParametersManager.Parameters.ArcadeGamePlayData.LinkPercent;
        }


        /// <summary>
        /// Determines whether a certain combo can bring a powerup.
        /// </summary>
        public bool CanAwardPowerup(int combo)
        {
            foreach (PowerupAwardParameters parameter in GamePlayParametersManager.Parameters.ArcadeGamePlayData.PowerupParameters)
            {
                if (parameter.MinimumCombo == combo)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Retrieves the number of drop-actions until the next row is added.
        /// </summary>
        /// <returns>Number of drop-actions until the next row is added.</returns>
        public int GetDropCountForNextRow()
        {
            return GamePlayParametersManager.Parameters.ArcadeGamePlayData.DropsUntilNextRow;
        }


        /// <summary>
        /// Retrieves the number of marbles to compact for reducing the danger level.
        /// </summary>
        /// <returns>Number of marbles to compact for reducing the danger level.</returns>
        public int GetMarblesToCompactForReducingDanger()
        {
            return GamePlayParametersManager.Parameters.ArcadeGamePlayData.MarblesToCompactForReducingDanger;
        }

        /// <summary>
        /// Retrieves the number of marbles to remove until the next multiplier level is reached.
        /// </summary>
        /// <returns>Number of marbles to remove until the next multiplier level is reached.</returns>
        public int GetMarblesForNextMultiplier()
        {
            return GamePlayParametersManager.Parameters.ArcadeGamePlayData.MarblesToRemoveForNextMultiplier;
        }


        /// <summary>
        /// Retrieves the board fill percent at which no more rows are added to the board.
        /// When this percent is reached the player gets score for each row added.
        /// </summary>
        /// <returns>Board fill percent for adding more rows to the board.</returns>
        public int GetBoardFillPercentForAddingMoreRows()
        {
            return GamePlayParametersManager.Parameters.ArcadeGamePlayData.AdditionalRowsBoardFillPercent;
        }

        #endregion
    }
}
