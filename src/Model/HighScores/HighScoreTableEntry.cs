using System;
using System.Xml.Serialization;


namespace Selnozo.Source.Model.HighScores
{
    /// <summary>
    /// Represents an entry of high score to be handles by a high score table
    /// </summary>
    public class HighScoreTableEntry
    {
        /// <summary>
        /// Default player name for locked profiles
        /// </summary>
        public const String DefaultPlayerName = "Guest";

        /// <summary>
        /// Stays empty for entries made with the parameterless constructor.
        /// </summary>
        private String playerName;
        private int score;

        // Used to mark an high score entry as dummy (so it won't be saved)
        private bool isDummy;


        /// <summary>
        /// Name of player (including his gamer tag and surname)
        /// </summary>
        public String PlayerName
        {
            // Has a public setter so XmlSerializer can fill it on load.
            get
            {
                return playerName;
            }
            set
            {
                playerName = value;
            }
        }


        /// <summary>
        /// Player's score
        /// </summary>
        public int Score
        {
            get
            {
                return score;
            }
            set
            {
                score = value;
            }
        }


        /// <summary>
        /// Marks that this entry in the high score table acts as a dummy 
        /// (shouldn't be saved)
        /// </summary>
        public bool IsDummy
        {
            // Read-only with no setter, so XmlSerializer skips it. A reloaded entry always gets
            // false from the default constructor.
            get 
            {
                return isDummy;
            }
        }


        /// <summary>
        /// Default high score entry constructor
        /// </summary>
        public HighScoreTableEntry()
        {
            // Empty name, zero score and not a dummy are the values a deserialized entry starts
            // from before its fields are set.
            playerName = string.Empty;
            score = 0;
            isDummy = false;
        }


        /// <summary>
        /// Constructs a new high score entry
        /// </summary>
        /// <param name="playerName">Name of player</param>
        /// <param name="score">Player's score</param>
        /// <param name="dummy">Whether the entry is a dummy (won't be saved)</param>
        public HighScoreTableEntry(string playerName, int score, bool dummy)
        {
            // No checks are made: a null name or a negative score is stored as given.
            this.playerName = playerName;
            this.score = score;
            this.isDummy = dummy;
        }
    }
}
