using Selnozo.Source.Model.Engine;

namespace Selnozo.Source.Model.LevelManager
{
    #region Shared parameters
    /// <summary>
    /// How many rows of the board are filled when a game or level starts.
    /// </summary>
    public class BoardFillParameters
    {
        public int MinRowsToFill;
        public int MaxRowsToFill;
    }

    /// <summary>
    /// One weighted entry of a power-up table.
    /// </summary>
    public class PowerupProbability
    {
        public int Probability;
        public MarbleType Powerup;
    }

    /// <summary>
    /// The power-ups that a combo of exactly MinimumCombo can award, with their weights.
    /// </summary>
    public class PowerupAwardParameters
    {
        public int MinimumCombo;
        public PowerupProbability[] ProbabilityParameters;
    }
    #endregion

    #region Mode parameters
    /// <summary>
    /// The rules that every mode reads: how the board is filled, which marbles fall and which
    /// power-ups combos award.
    /// </summary>
    public class GamePlayData
    {
        public BoardFillParameters BoardFillParameters;
        public int BlockerPercent;
        public MarbleColor[] AllowedColors;
        public int BoardFillPercentForSameColorFallingMarble;
        public int SameColorFallingMarbleProbability;
        public PowerupAwardParameters[] PowerupParameters;
        public int LinkPercent;
    }

    /// <summary>
    /// The rules of an Arcade game.
    /// </summary>
    public class ArcadeGamePlayData : GamePlayData
    {
        public int DropsUntilNextRow;
        public int MarblesToCompactForReducingDanger;
        public int MarblesToRemoveForNextMultiplier;
        public int AdditionalRowsBoardFillPercent;
    }

    /// <summary>
    /// The rules of a Survival (strategy) game.
    /// </summary>
    public class StrategyGamePlayData : GamePlayData
    {
        public int MarblesToRemoveForNextMultiplier;
        public int FastBoardSpeedFactor;
        public int MediumBoardSpeedFactor;
        public int SlowBoardSpeedFactor;
        public float FastBoardShiftSpeed;
        public float MediumBoardShiftSpeed;
        public float SlowBoardShiftSpeed;
        public float MaxFastBoardShiftSpeed;
        public float MaxMediumBoardShiftSpeed;
        public float MaxSlowBoardShiftSpeed;
    }

    /// <summary>
    /// The rules of one campaign level.
    /// </summary>
    public class CampaignLevelParameters : GamePlayData
    {
        public bool PowerupsAllowed;
        public float FastBoardShiftSpeed;
        public float MediumBoardShiftSpeed;
        public float SlowBoardShiftSpeed;
        public int LivesOnLevel;
        public int MarblesToFinish;
        public int LevelScoreMultiplier;
    }

    /// <summary>
    /// One campaign stage: its levels in order.
    /// </summary>
    public class CampaignStageParameters
    {
        public CampaignLevelParameters[] LevelParameters;
    }
    #endregion

    /// <summary>
    /// All tuning data of the game, loaded from GameData/gameplay_data.
    /// </summary>
    public class GamePlayParameters
    {
        public ArcadeGamePlayData ArcadeGamePlayData;
        public StrategyGamePlayData StrategyGamePlayData;
        public CampaignStageParameters[] CampaignGamePlayData;
    }
}
