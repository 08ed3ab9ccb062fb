namespace Selnozo.Source.Model.HighScores
{
    /// <summary>
    /// Identifies a high score table. MaxTableID equals the number of real tables (3), so it can
    /// serve as a count or loop bound rather than a table.
    /// </summary>
    public enum HighScoreTableID
    {
        /// <summary>
        /// Id for the Campain table
        /// </summary>
        CampaignTableID,
        /// <summary>
        /// Id for the Arcade table
        /// </summary>
        ArcadeTableID,
        /// <summary>
        /// Id for the Strategy table
        /// </summary>
        StrategyTableID,
        /// <summary>
        /// Max table id
        /// </summary>
        MaxTableID
    }
}
