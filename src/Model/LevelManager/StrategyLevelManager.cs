/*
 * Generates the strategy mode's random marbles and supplies its speed and scoring values, reading
 * every tuning value from GamePlayParametersManager.Parameters.StrategyGamePlayData. Board and
 * falling marbles take colours from the allowed colour list, with blockers and same-colour pairs
 * controlled by percentages. Powerups come from a weighted roll over the entry whose MinimumCombo
 * equals the combo. The only state kept between calls is the last powerup awarded, which is used
 * to avoid handing out the same type twice in a row.
 */
#region Using Directives
using System;
using Microsoft.Xna.Framework;
using Selnozo.Source.Model.Engine;
#endregion
namespace Selnozo.Source.Model.LevelManager
{
    /// <summary>
    /// Manages the level generation for the strategy game.
    /// </summary>
    public class StrategyLevelManager : ILevelManager
    {

        #region Fields
        /// <summary>
        /// Last awared power up.
        /// </summary>
        private MarbleType lastAwardedPowerup;
        #endregion

        #region Initialization
        /// <summary>
        /// Constructor
        /// </summary>
        public StrategyLevelManager()
        {
            // Applies the same reset a new round gets, so the repeat check in GeneratePowerup
            // starts from Regular.
            Reset(null);
        }
        #endregion

        #region Updates
        /// <summary>
        /// Updates the level manager.
        /// </summary>
        public void Update(GameTime gameTime)
        {
        }
        #endregion

        #region ILevelManager Members
        /// <summary>
        /// Resets the level manager.
        /// </summary>
        public void Reset(int? stage)
        {
            // The stage argument is ignored and only the last awarded powerup is cleared. Because
            // the start value is Regular, the first GeneratePowerup call rerolls on the repeat
            // check only if Regular is itself one of the weighted choices.
            lastAwardedPowerup = MarbleType.Regular;
        }
        /// <summary>
        /// Gets the board fill parameters.
        /// </summary>
        /// <returns>The board fill parameters.</returns>
        public BoardFillParameters GetBoardFillParameters()
        {
            return GamePlayParametersManager.Parameters.StrategyGamePlayData.BoardFillParameters;
        }
        /// <summary>
        /// Generates a marble to fill a board spot.
        /// </summary>
        /// <returns>The marble to use.</returns>
        public Marble GenerateBoardMarble()
        {
            Marble marble = new Marble();
            int blockerPercent = GamePlayParametersManager.Parameters.StrategyGamePlayData.BlockerPercent;
            // The roll is 0 to 99 and must fall below the percent. A BlockerPercent of 15 gives a
            // blocker on 15 of the 100 values, and 100 or more always gives one.
            int r = SelnozoGame.Rand.Next(100);
            if (blockerPercent > 0 && r < blockerPercent)
            {
                marble.Type = MarbleType.Blocker;
            }
            else
            {
                // Blockers get no colour; regular marbles take a uniformly chosen entry of
                // AllowedColors.
                marble.Type = MarbleType.Regular;
                marble.Color = GamePlayParametersManager.Parameters.StrategyGamePlayData.AllowedColors
                    [SelnozoGame.Rand.Next(GamePlayParametersManager.Parameters.StrategyGamePlayData.AllowedColors.Length)];
            }
            return marble;
        }
        /// <summary>
        /// Generates the marbles for the falling block.
        /// </summary>
        /// <param name="boardFillPercent">Current board fill percent.</param>
        /// <param name="marble1">Generated marble #1.</param>
        /// <param name="marble2">Generated marble #2.</param>
        public void GenerateFallingMarble(int boardFillPercent, out Marble marble1, out Marble marble2)
        {
            // The first marble's colour is always uniform from AllowedColors; only the second can
            // be tied to it.
            marble1 = new Marble();
            marble1.Type = MarbleType.Regular;
            marble1.Color = GamePlayParametersManager.Parameters.StrategyGamePlayData.AllowedColors
                    [SelnozoGame.Rand.Next(GamePlayParametersManager.Parameters.StrategyGamePlayData.AllowedColors.Length)];
            marble2 = new Marble();
            marble2.Type = MarbleType.Regular;
            // Once the board is at least the configured fill percent, the second marble copies the
            // first's colour with the configured chance. Because the roll is 0..99 and compared
            // with >, a probability of 30 succeeds on 30 of 100 values, and 0 never succeeds.
            if (
                GamePlayParametersManager.Parameters.StrategyGamePlayData.BoardFillPercentForSameColorFallingMarble <= boardFillPercent &&
                GamePlayParametersManager.Parameters.StrategyGamePlayData.SameColorFallingMarbleProbability > SelnozoGame.Rand.Next(100)
                )
                marble2.Color = marble1.Color;
            else
                marble2.Color = GamePlayParametersManager.Parameters.StrategyGamePlayData.AllowedColors
                    [SelnozoGame.Rand.Next(GamePlayParametersManager.Parameters.StrategyGamePlayData.AllowedColors.Length)];
        }

        /// <summary>
        /// Picks a powerup type by weighted random choice from the entry whose MinimumCombo equals
        /// combo exactly, then records it as the last award. A matching entry must exist, and
        /// CanAwardPowerup checks this with the same exact test.
        /// </summary>
        public Marble GeneratePowerup(int combo, int numberOfBlockersOnGameBoard)
        {
            PowerupAwardParameters powerupAwardParameters = null;
            Marble marble = new Marble();
            foreach (PowerupAwardParameters p in GamePlayParametersManager.Parameters.StrategyGamePlayData.PowerupParameters)
                if (p.MinimumCombo == combo)
                {
                    powerupAwardParameters = p;
                    break;
                }
            int probabilitySum = 0;
            // The sum is the exclusive upper bound of the roll, so the weights need not add up to
            // 100.
            foreach (PowerupProbability p in powerupAwardParameters.ProbabilityParameters)
                probabilitySum += p.Probability;
            int counter = 0;
            do
            {
                int r = SelnozoGame.Rand.Next(probabilitySum);
                int s = 0;
                foreach (PowerupProbability p in powerupAwardParameters.ProbabilityParameters)
                {
                    // Cumulative walk: with weights 50, 30 and 20 the sum is 100. A roll of 65
                    // fails the first entry because 50 > 65 is false, which sets s to 50, and then
                    // matches the second because 80 > 65.
                    if (p.Probability + s > r)
                    {
                        marble.Type = p.Powerup;
                        break;
                    }
                    s += p.Probability;
                }
                // The roll repeats only when the entry lists more than one choice and the draw
                // either repeats the previous award, or is a BlockerBreaker while fewer than three
                // blockers are on the board. The blocker test stops applying after ten draws; the
                // repeat test has no such limit.
                counter++;
            } while (powerupAwardParameters.ProbabilityParameters.Length > 1 &&
                (
                    marble.Type == this.lastAwardedPowerup ||
                    (numberOfBlockersOnGameBoard < 3 && marble.Type == MarbleType.BlockerBreaker && counter < 10)
                ));
            // Only ColorBomb and Colorizer carry a colour, drawn uniformly from AllowedColors.
            if (marble.Type == MarbleType.ColorBomb || marble.Type == MarbleType.Colorizer)
                marble.Color = GamePlayParametersManager.Parameters.StrategyGamePlayData.AllowedColors
                    [SelnozoGame.Rand.Next(GamePlayParametersManager.Parameters.StrategyGamePlayData.AllowedColors.Length)];
            // Stored so that the next call rerolls away from this type.
            this.lastAwardedPowerup = marble.Type;
            return marble;
        }
        #endregion
        /// <summary>
        /// Gets the speed of the board shift.
        /// </summary>
        public float GetBoardShiftSpeed(int fillPercent, int brokenMarbles)
        {
            // Three bands by fill percent: below 25 uses the fast speeds, 25 to 64 the medium
            // ones, and 65 and above the slow ones. Within a band, brokenMarbles divided by the
            // band's factor and clamped to 0..1 moves the speed from its base toward its max. For
            // example, 5 broken with a factor of 20 gives 0.25, a quarter of the way.
            if (fillPercent < 25)
            {
                float factor = MathHelper.Clamp((float)brokenMarbles / (float)GamePlayParametersManager.Parameters.StrategyGamePlayData.FastBoardSpeedFactor, 0.0f, 1.0f);
                return MathHelper.Lerp(
                    GamePlayParametersManager.Parameters.StrategyGamePlayData.FastBoardShiftSpeed,
                    GamePlayParametersManager.Parameters.StrategyGamePlayData.MaxFastBoardShiftSpeed,
                    factor
                    );
            }
            else if (fillPercent < 65)
            {
                float factor = MathHelper.Clamp((float)brokenMarbles / (float)GamePlayParametersManager.Parameters.StrategyGamePlayData.MediumBoardSpeedFactor, 0.0f, 1.0f);
                return MathHelper.Lerp(
                    GamePlayParametersManager.Parameters.StrategyGamePlayData.MediumBoardShiftSpeed,
                    GamePlayParametersManager.Parameters.StrategyGamePlayData.MaxMediumBoardShiftSpeed,
                    factor
                    );
            }
            else
            {
                float factor = MathHelper.Clamp((float)brokenMarbles / (float)GamePlayParametersManager.Parameters.StrategyGamePlayData.SlowBoardSpeedFactor, 0.0f, 1.0f);
                return MathHelper.Lerp(
                    GamePlayParametersManager.Parameters.StrategyGamePlayData.SlowBoardShiftSpeed,
                    GamePlayParametersManager.Parameters.StrategyGamePlayData.MaxSlowBoardShiftSpeed,
                    factor
                    );
            }
        }

        /// <summary>
        /// Gets the number of marbles to clear to get to the next multiplier.
        /// </summary>
        /// <returns></returns>
        public int GetMarblesForNextMultiplier()
        {
            return GamePlayParametersManager.Parameters.StrategyGamePlayData.MarblesToRemoveForNextMultiplier;
        }

        public int GetLinkPercent()
        {
            return GamePlayParametersManager.Parameters.StrategyGamePlayData.LinkPercent;
        }

        /// <summary>
        /// True when some entry's MinimumCombo equals combo exactly, so a combo above every entry's
        /// value returns false.
        /// </summary>
        public bool CanAwardPowerup(int combo)
        {
            foreach (PowerupAwardParameters p in GamePlayParametersManager.Parameters.StrategyGamePlayData.PowerupParameters)
                if (p.MinimumCombo == combo)
                    return true;
            return false;
        }
    }
}
