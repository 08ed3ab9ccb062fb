using System;
using System.Linq;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using System.IO;

namespace Selnozo.Source.Utils
{
    /// <summary>
    /// Singelton Object manging the application settings: playing speed, animation speed and 
    /// awards & achievements progress. The settings are saved and loaded from an xml text file and 
    /// we use an access methods to save and load them.
    /// </summary>
    public static class GameSettingsManager
    {
        #region Members

        // This is the game settings
        private static GameSettings gameSettings;

        #endregion

        #region Properties

        /// <summary>
        /// Retrieve a well defined game settingsgame settings
        /// </summary>
        public static GameSettings GameSettings
        {
            get
            {
                return gameSettings;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Must run before GameSettings is read; until then the property returns null.
        /// </summary>
        public static void Initialize()
        {
            // Default game settings
            gameSettings = new GameSettings();
        }

        
        /// <summary>
        /// Load the application settings from an xml file stored in an storage container.
        /// NOTICE that the misusage of the container will have no noticed affect on the 
        /// applicatoin so we can rely on those settings.
        /// </summary>
        /// <param name="storageContainer">Storage container containig the settings file</param>
        /// <returns>Returns true if loading the settings is done successfuly and in the other case false</returns>
        public static bool LoadGameSettings(StorageContainer storageContainer)
        {
            // Any failure, including a missing file (FileMode.Open throws), returns false and
            // keeps the current settings.
            try
            {
                GameSettings resultSettings = null;
                // The file name must match the one used by SaveGameSettings.
                using (Stream stream = storageContainer.OpenFile("settings.dat", FileMode.Open))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(GameSettings));
                    resultSettings = (GameSettings)serializer.Deserialize(stream);

                    // A null result keeps the previous settings instead of replacing them with
                    // null.
                    if (resultSettings != null)
                    {
                        gameSettings = resultSettings;
                    }
                }
            }
            catch (Exception)
            {
                // The exception is swallowed; callers learn of failure only from the return value.
                return false;
            }

            return true;
        }


        /// <summary>
        /// Save the applicatoin settings to an xml file stored in an storage container.
        /// NOTICE that the misusage of the container will have no noticed affect on the 
        /// applicatoin so we can rely on those settings.
        /// </summary>
        /// <param name="storageContainer">Storage container containig the settings file</param>
        /// <returns>Returns true if saving the settings is done successfuly and in the other case false</returns>
        public static bool SaveGameSettings(StorageContainer storageContainer)
        {
            try
            {
                // CreateFile replaces any existing settings.dat, so a save always overwrites the
                // previous one.
                using (Stream stream = storageContainer.CreateFile("settings.dat"))
                {
                    // XmlSerializer writes only public read/write members of GameSettings;
                    // anything else is not saved.
                    XmlSerializer serializer = new XmlSerializer(typeof(GameSettings));
                    serializer.Serialize(stream, gameSettings);
                }
            }
            catch (Exception)
            {
                // A failed write may leave a partial file, and the next load would then fail and
                // keep the defaults.
                return false;
            }

            return true;
        }

        #endregion
    }
}
