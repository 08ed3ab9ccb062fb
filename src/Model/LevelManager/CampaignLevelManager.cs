/*
 * Tracks the player's place in the campaign as a stage index and a level index, and answers
 * questions about the current level by looking up the entry at those two indices in the table that
 * GamePlayParametersManager loads. NextLevel and Reset move the indices, and the lookups and the
 * random marble and powerup generators depend on them pointing at an existing stage and level. The
 * constructor only sets fields, but any lookup needs GamePlayParametersManager.LoadContent to have
 * run first. The last awarded powerup is kept between GeneratePowerup calls so a repeat can be
 * rerolled, and Reset clears it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Selnozo.Source.Model.Engine;

namespace Selnozo.Source.Model.LevelManager
{
    public class CampaignLevelManager : ILevelManager
    {
        #region Variables
        /// <summary>
        /// Zero-based index into CampaignGamePlayData; NextLevel stops advancing it at the last
        /// stage, but Reset accepts any value without a range check.
        /// </summary>
        int currentCampaignStage;
        /// <summary>
        /// Zero-based index into the current stage's LevelParameters, set back to 0 whenever the
        /// stage changes.
        /// </summary>
        int currentCampaignLevel;

        /// <summary>
        /// Type returned by the previous GeneratePowerup call, compared against the next roll; set
        /// to Regular by Reset.
        /// </summary>
        MarbleType lastAwardedPowerup;
        #endregion

        #region Getters
        public int Stage
        {
            get
            {
                return this.currentCampaignStage;
            }
        }

        public int Level
        {
            get
            {
                return this.currentCampaignLevel;
            }
        }
        #endregion

        #region Constructors
        public CampaignLevelManager()
        {
            // Starts at the first level of the first stage; Reset reads nothing from the parameter
            // table, so construction works before it is loaded.
            Reset(0);
        }
        #endregion

        #region Methods
        
        public void Update(GameTime gameTime)
        {

        }

        public void Reset(int? stage)
        {
            // A null stage means the first stage; the level always restarts at 0.
            this.currentCampaignStage = stage.HasValue ? stage.Value : 0;
            this.currentCampaignLevel = 0;
            
            this.lastAwardedPowerup = MarbleType.Regular;
        }
        
        public BoardFillParameters GetBoardFillParameters()
        {
            return GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].BoardFillParameters;
        }

        /// <summary>
        /// Moves to the next level, or to level 0 of the next stage after a stage's last level; on
        /// the last level of the last stage the indices stay unchanged.
        /// </summary>
        public void NextLevel()
        {
            if (IsLastLevelInThisStage())
            {
                if (!IsLastStage())
                {
                    this.currentCampaignStage++;
                    this.currentCampaignLevel = 0;
                }
            }
            else
            {
                this.currentCampaignLevel++;
            }
        }

        public Marble GenerateBoardMarble()
        {
            Marble marble = new Marble();

            // Percent chance, out of 100, that a generated board marble is a blocker.
            int blockerPercent = GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].BlockerPercent;

            // Next(100) gives 0 to 99, so with BlockerPercent 20 the rolls 0 to 19, 20 of 100,
            // make a blocker.
            int blocker = SelnozoGame.Rand.Next(100);

            if (blockerPercent > 0 && blocker < blockerPercent)
            {
                // Blockers get no colour here.
                marble.Type = MarbleType.Blocker;
            }
            else
            {
                marble.Type = MarbleType.Regular;
                // Picks uniformly among the level's allowed colours, since Next(length) yields an
                // index from 0 to length - 1.
                marble.Color = GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].AllowedColors[SelnozoGame.Rand.Next(GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].AllowedColors.Length)];
            }

            return marble;
        }

        /// <summary>
        /// Produces the pair of falling marbles, both regular; boardFillPercent decides whether the
        /// second may be made to match the first.
        /// </summary>
        public void GenerateFallingMarble(int boardFillPercent, out Marble marble1, out Marble marble2)
        {
            marble1 = new Marble();
            
            marble1.Type = MarbleType.Regular;
            marble1.Color = GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].AllowedColors[SelnozoGame.Rand.Next(GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].AllowedColors.Length)];

            marble2 = new Marble();

            marble2.Type = MarbleType.Regular;
            // The second marble copies the first one's colour only once the board is at least as
            // full as the configured threshold. The roll is compared with >, so a probability of
            // 0 never matches.
            if (GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].BoardFillPercentForSameColorFallingMarble <= boardFillPercent && GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].SameColorFallingMarbleProbability > SelnozoGame.Rand.Next(100))
            {
                marble2.Color = marble1.Color;
            }
            else
            {
                marble2.Color = GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].AllowedColors[SelnozoGame.Rand.Next(GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].AllowedColors.Length)];
            }
        }

        /// <summary>
        /// Chooses a powerup by a weighted random roll over the entry whose MinimumCombo equals
        /// combo; CanAwardPowerup matches entries by the same rule, so a caller can check it first.
        /// </summary>
        public Marble GeneratePowerup(int combo, int numberOfBlockersOnGameBoard)
        {
            PowerupAwardParameters pp = null;
            foreach (PowerupAwardParameters p in GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].PowerupParameters)
            {
                
                    // Equality, not a minimum: the first entry whose MinimumCombo equals combo is
                    // used and later duplicates are ignored.
                    if (p.MinimumCombo == combo)
                    {
                        pp = p;
                        break;
                    }
                    
            }

            Marble awardedMarble = new Marble();
            // Sum of all weights, the exclusive upper bound of the roll below.
            int totalProb = 0;
            foreach (PowerupProbability pr in pp.ProbabilityParameters)
            {
                totalProb += pr.Probability;
            }

            
            int tries = 0;
            int rand, rollDown;
            // Rerolls only when there is more than one option: a repeat of the last type always
            // rerolls, and BlockerBreaker with fewer than 3 blockers on the board rerolls while
            // fewer than 10 tries are used, after which it is accepted.
            do
            {
                rand = SelnozoGame.Rand.Next(totalProb);
                rollDown = 0;

                foreach (PowerupProbability pr in pp.ProbabilityParameters)
                {
                    // Worked: weights 50, 30 and 20 give totalProb 100; a roll of 65 fails 50 >
                    // 65, raises rollDown to 50, then passes 30 + 50 > 65 and awards the second
                    // powerup.
                    if (pr.Probability + rollDown > rand)
                    {
                        awardedMarble.Type = pr.Powerup;
                        break;
                    }

                    rollDown += pr.Probability;
                }

                //destroy blockers powerup should be rerolled if there are to few blockers on board
                //only one powerup for each combo cannot be awareded twice in a row
                tries++;
            } while ((pp.ProbabilityParameters.Length > 1) && (awardedMarble.Type == this.lastAwardedPowerup || (numberOfBlockersOnGameBoard < 3 && awardedMarble.Type == MarbleType.BlockerBreaker && tries < 10)));

            // Only colour bomb and colorizer powerups carry a colour, drawn from the level's
            // allowed colours.
            if (awardedMarble.Type == MarbleType.ColorBomb || awardedMarble.Type == MarbleType.Colorizer)
                awardedMarble.Color = GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].AllowedColors[SelnozoGame.Rand.Next(GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].AllowedColors.Length)];

            // Remembered so the next call rerolls this type.
            this.lastAwardedPowerup = awardedMarble.Type;

            return awardedMarble;
        }

        /// <summary>
        /// Three bands of board fill: below 25 percent gives the fast speed, 25 to 64 the medium
        /// speed, 65 and above the slow speed; for example 40 returns the medium speed.
        /// </summary>
        public float GetBoardShiftSpeed(int fillPercent, int brokenMarbles)
        {
            if (fillPercent < 25)
                return GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].FastBoardShiftSpeed;

            if (fillPercent < 65)
                return GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].MediumBoardShiftSpeed;

            return GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].SlowBoardShiftSpeed;
        }

        public int GetLivesOnLevel()
        {
            return GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].LivesOnLevel;
        }

        public int GetLinkPercent()
        {
            return GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].LinkPercent;
        }

        /// <summary>
        /// False whenever the level disallows powerups; otherwise true only if some
        /// PowerupParameters entry has MinimumCombo equal to combo, matching the lookup in
        /// GeneratePowerup.
        /// </summary>
        public bool CanAwardPowerup(int combo)
        {
            if (!GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].PowerupsAllowed)
                return false;

            foreach (PowerupAwardParameters pp in GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].PowerupParameters)
            {
                if (pp.MinimumCombo == combo)
                {
                    return true;
                }
            }

            return false;
        }

        public int GetMarblesToFinish()
        {
            return GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].MarblesToFinish;
        }

        public int GetLevelScoreMultiplier()
        {
            return GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].LevelScoreMultiplier;
        }

        public bool IsLevelComplete(int brokenMarbles)
        {
          // Complete once the broken-marble count reaches or passes MarblesToFinish.
          if(GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters[this.currentCampaignLevel].MarblesToFinish <= brokenMarbles)
          {
              return true;
          }

          return false;  
        }

        public bool IsFirstLevel()
        {
            return ((this.currentCampaignStage == 0) && (this.currentCampaignLevel == 0));
        }

        public  bool IsLastStage()
        {
            // Compares with the index of the last stage in the table.
            if (this.currentCampaignStage == GamePlayParametersManager.Parameters.CampaignGamePlayData.Length - 1)
                return true;
            else
                return false;
        }

        public bool IsLastLevelInThisStage()
        {
            // Compares with the index of the last level in the current stage.
            if (this.currentCampaignLevel == GamePlayParametersManager.Parameters.CampaignGamePlayData[this.currentCampaignStage].LevelParameters.Length - 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Converts the stage and level indices into a one-based running level number across the
        /// campaign by adding the level counts of all earlier stages.
        /// </summary>
        public int GetLevelNumber()
        {
            int result = 0;

            for (int i = 0; i < currentCampaignStage; i++)
                result += GamePlayParametersManager.Parameters.CampaignGamePlayData[i].LevelParameters.Length;

            result += currentCampaignLevel;
            
            // Worked: with stage sizes 5 and 4, stage 1 level 2 gives 5 + 2 + 1 = 8.
            return result + 1;
        }
        #endregion


    }
}
