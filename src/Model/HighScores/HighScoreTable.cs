using System.Linq;


namespace Selnozo.Source.Model.HighScores
{      
    /// <summary>
    /// Represent logic and high score table data. Score table
    /// can be merged with a single high score results. 
    /// If score qualifies, table entry data will be shifted
    /// and replaced with new values
    /// </summary>
    public class HighScoreTable
    {
        /// <summary>
        /// Max. high score table entries allowed
        /// </summary>        
        public const int MaxTableEntries = 10;

        /// <summary>
        /// Static dummy arrays
        /// </summary>
        public static readonly string[] DummyPlayerNames = new string[]                            
        {                                                                                                           
            "Homer S.", "Hero Nakamora", "Ron Draper", "Jack Sheppard", "XBot", "Admiral William Adamo", "James T. Keerk", "Lexter Morgan", "Det. Mic Vackey", "Lincoln Berrows"          
        };

        /// <summary>
        /// Each dummy score array must hold at least MaxTableEntries values, sorted in descending
        /// order. AddScore and IsScoreQualifies assume the table is sorted highest first.
        /// </summary>
        public static readonly int[] DummyPlayerCampaignScores = new int[]                            
        {                                                                                                                        
            30360970, 27911040, 24460720, 21803190, 16799070, 11183460, 10014370, 6869110, 3798480, 2612770     
        };

        public static readonly int[] DummyPlayerArcadeScores = new int[]                            
        {                                                                                                                        
            1027550, 822490, 571380, 393120, 303670, 244020, 167970, 100170, 68610, 37940        
        };

        public static readonly int[] DummyPlayerStrategyScores = new int[]                            
        {                                                                                                                        
            1471290, 922920, 783480, 553710, 379940, 255070, 179470, 120050, 96330, 77880        
        };
        
        /// <summary>
        /// Table entries
        /// </summary>
        private HighScoreTableEntry[] tableEntries;

        /// <summary>
        /// Table ID
        /// </summary>
        private HighScoreTableID tableID;

        /// <summary>
        /// Accessor of table ID
        /// </summary>
        public HighScoreTableID TableID
        {
            get { return tableID; }
            set { tableID = value; }
        }

        /// <summary>
        /// Table entries accessor
        /// </summary>
        public HighScoreTableEntry[] TableEntries
        {
            get { return tableEntries; }
            set { tableEntries = value; }
        }
        
        /// <summary>
        /// Construction of a campaign table
        /// </summary>
        public HighScoreTable()
        {
            tableID = HighScoreTableID.CampaignTableID;
            CreateEntries();
        }

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="id">Table ID</param>
        public HighScoreTable(HighScoreTableID id)
        {
            this.tableID = id;
            CreateEntries();
        }

        /// <summary>
        /// Checks if score qualifies...
        /// </summary>
        /// <param name="score">Score value</param>
        /// <param name="isDummy">If score is from dummy player</param>
        /// <returns>True if score qualifies for table</returns>
        public bool IsScoreQualifies(int score, bool isDummy)
        {
            // Entries are assumed to be sorted in descending order. The first entry the score
            // beats decides qualification, and a score equal to every entry only qualifies if it
            // displaces a dummy.
            for (int i = 0; i < tableEntries.Length; ++i)            
            {                
                //Regular score qualification
                if (score > tableEntries[i].Score)                
                    return true;

                //Priotiy score qualification - real scores have priority over
                //dummy scores, so if player's score equals any of the dummy player's scores
                //player's score still qualifies...                
                if (score == tableEntries[i].Score && !isDummy && tableEntries[i].IsDummy)                
                    return true;                
            }
            
            return false;
        }

        /// <summary>
        /// Adds new score to the table
        /// </summary>
        /// <param name="playerName">Player name</param>
        /// <param name="score">Score value</param>
        /// <param name="isDummy">If score is from dummy player</param>
        /// <returns>True if score is in the table</returns>
        public bool AddScore(string playerName, int score, bool isDummy)
        {
            if (!IsScoreQualifies(score, isDummy))
                return false;            

            int qualifyingScoreIndex = -1;
            for (int i = 0; i < tableEntries.Length; ++i)
            {
                // If the same player and score are already listed, this returns true and adds no
                // duplicate. This is what keeps Merge from doubling entries that both tables
                // share.
                if (score == tableEntries[i].Score && playerName == tableEntries[i].PlayerName)
                    return true;

                if (score > tableEntries[i].Score)
                {
                    qualifyingScoreIndex = i;
                    break;
                }

                //Priority score qualification - real scores have priority over
                //dummy scores, so if player's score equals any of the dummy player's scores
                //player's score still qualifies...                
                if (score == tableEntries[i].Score && !isDummy && tableEntries[i].IsDummy)
                {
                    qualifyingScoreIndex = i;
                    break;                    
                }
            }

            if (qualifyingScoreIndex == -1)
                return false;
            
            // Entries from the insert position onward shift down one place, and the last entry
            // drops off the table. Inserting at index 0 moves entries 0–8 to 1–9.
            for (int i = tableEntries.Length - 2; i >= qualifyingScoreIndex; --i)
                tableEntries[i + 1] = tableEntries[i];
            
            tableEntries[qualifyingScoreIndex] = new HighScoreTableEntry(playerName, score, isDummy);
            
            return true;
        }

        /// <summary>
        /// Merge with highscore data - used when updating score table
        /// with all different scores/tables
        /// </summary>
        /// <param name="mergeTable">Score table to merge with</param>
        public void Merge(HighScoreTable mergeTable)
        {
            // Both tables are assumed to hold exactly MaxTableEntries entries. Entries that don't
            // qualify or are already present are ignored by AddScore.
            for (int i = 0; i < MaxTableEntries; ++i)
            {
                AddScore(mergeTable.TableEntries[i].PlayerName, mergeTable.TableEntries[i].Score, mergeTable.TableEntries[i].IsDummy);
            }
        }
        
        /// <summary>
        /// Constructs initial table data entries containing 
        /// dummy players
        /// </summary>
        private void CreateEntries()
        {
            tableEntries = new HighScoreTableEntry[MaxTableEntries];

            for (int i = 0; i < tableEntries.Length; ++i)
            {
                string pname = DummyPlayerNames[i];
                int score = 0;
                // Table IDs without their own dummy scores fall back to the campaign scores, so
                // every table always starts full and sorted.
                switch (TableID)
                {
                    case HighScoreTableID.ArcadeTableID:
                        score = DummyPlayerArcadeScores[i];
                        break;
                    case HighScoreTableID.CampaignTableID:
                        score = DummyPlayerCampaignScores[i];   
                        break;
                    case HighScoreTableID.StrategyTableID:
                        score = DummyPlayerStrategyScores[i];    
                        break;
                    default:
                        score = DummyPlayerCampaignScores[i];  
                        break;
                }

                tableEntries[i] = 
                    new HighScoreTableEntry(pname,
                                            score, true);                                    
            }
        }    

    }
}
