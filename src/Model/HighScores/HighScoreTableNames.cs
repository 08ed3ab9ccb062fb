using System;

namespace Selnozo.Source.Model.HighScores
{
    /// <summary>
    /// A static containing the names of all the high-score tables.
    /// </summary>
    public static class HighScoreTableNames
    {
        #region High-Score Table Names

        public static string[] TableNames = new[]{ 
            "Campaign High Scores",
            "Arcade High Scores",
            "Strategy High Scores",
            String.Empty};

        #endregion
    }
}
