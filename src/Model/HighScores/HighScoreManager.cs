/*
 * Keeps one process-wide high score table and stores it as XML in a file inside a storage
 * container. Initialize must run first, because loading merges the stored table into the in-memory
 * one rather than replacing it. Both load and save catch every exception and report it only as
 * false.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;

namespace Selnozo.Source.Model.HighScores
{
    public static class HighScoreManager
    {
        private static HighScores highScores = null;
        public static HighScores HighScores {
            get { return highScores; }
        }

        public static void Initialize()
        {
            highScores = new HighScores();
            highScores.Initialize();
        }

        /// <summary>
        /// Without a prior Initialize, highScores is null and the Merge call throws, which is
        /// caught and returned as false.
        /// </summary>
        public static bool LoadHighScores(StorageContainer storageContainer)
        {
            try
            {
                // FileMode.Open throws when the file does not exist yet. A first run therefore
                // returns false, and the in-memory table is left untouched.
                using (Stream stream = storageContainer.OpenFile(@"highscores.dat", FileMode.Open))
                {
                    XmlSerializer readerHigh = new XmlSerializer(typeof(HighScores));
                    HighScores oldHighScore = (HighScores)readerHigh.Deserialize(stream);
                    highScores.Merge(oldHighScore);
                }
            }
            catch (Exception)
            {
                // Something went wrong.
                return false;
            }

            return true;
        }

        public static bool SaveHighScores(StorageContainer storageContainer)
        {
            try
            {
                using (Stream stream = storageContainer.CreateFile(@"highscores.dat"))
                {
                    // Use XNA storage system to serialize high score table into file.
                    XmlSerializer writer = new XmlSerializer(typeof(HighScores));
                    writer.Serialize(stream, highScores);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
