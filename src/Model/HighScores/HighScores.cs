/*
 * Keeps the high-score tables for the campaign, arcade and strategy modes and routes each lookup,
 * qualification check, insertion and merge to the table whose TableID matches the given id.
 * Initialize or the HighScoreTables setter must supply the list before any other method runs,
 * since every method loops over it.
 */
using System.Collections.Generic;

namespace Selnozo.Source.Model.HighScores
{
    public class HighScores
    {
        private List<HighScoreTable> highScoreTables;
        public List<HighScoreTable> HighScoreTables
        {
            get { return highScoreTables; }
            set { highScoreTables = value; }
        }

        /// <summary>
        /// Leaves the table list null; Initialize is what fills it.
        /// </summary>
        public HighScores()
        {

        }


        public void Initialize()
        {
            highScoreTables = new List<HighScoreTable>();
            highScoreTables.Add(new HighScoreTable(HighScoreTableID.CampaignTableID));
            highScoreTables.Add(new HighScoreTable(HighScoreTableID.ArcadeTableID));
            highScoreTables.Add(new HighScoreTable(HighScoreTableID.StrategyTableID));
        }

        /// <summary>
        /// Linear search that returns the first table with the id, or null when no table matches.
        /// </summary>
        public HighScoreTable GetTable(HighScoreTableID id)
        {
            foreach (HighScoreTable table in highScoreTables)
            {
                if (table.TableID == id) return table;
            }

            return null;
        }

        public bool IsScoreQualifies(HighScoreTableID id, int score, bool isDummy)
        {
            foreach (HighScoreTable table in highScoreTables)
            {
                if (table.TableID == id && table.IsScoreQualifies(score, isDummy)) return true;
            }

            return false;
        }

        /// <summary>
        /// Only the first matching table is asked; its result is returned as is, and false means
        /// either that table refused the score or no table has the id.
        /// </summary>
        public bool AddScore(HighScoreTableID id, string playerName, int score, bool isDummy)
        {
            foreach (HighScoreTable table in highScoreTables)
            {
                if (table.TableID == id)
                    return table.AddScore(playerName, score, isDummy);
            }

            return false;
        }

        /// <summary>
        /// Merges two sets of high scores.
        /// </summary>
        /// <param name="mergeHighScores">High scores that will be merged into current</param>
        public void Merge(HighScores mergeHighScores)
        {
            // Tables that exist only in mergeHighScores are ignored, and tables here with no
            // counterpart there stay unchanged.
            foreach (HighScoreTable thisTable in highScoreTables)
            {
                HighScoreTable mergeTable = mergeHighScores.GetTable(thisTable.TableID);

                if (mergeTable != null)
                {
                    thisTable.Merge(mergeTable);
                }
            }
        }

    }
}
