using System;
using Microsoft.Xna.Framework.Storage;
using Selnozo.Source.Model.HighScores;
using Selnozo.Source.Model.Engine;

namespace Selnozo.Source.Utils
{
    /// <summary>
    /// A static class that is responsible for saving and loading games data (high scores, game settings, campaign progress and awards).
    /// </summary>
    public static class PersistentGameData
    {
        #region Private Members

        /// <summary>
        /// Declared but not used by the shown methods.
        /// </summary>
        private const string saveLock = "";

        #endregion

        #region Public Methods

        /// <summary>
        /// Load game data from storage.
        /// </summary>
        public static void LoadData()
        {
            // Opening the container is asynchronous. Loading happens in the callback on
            // completion, so the data is not ready when this method returns.
            PersistentGameData.OpenStorageContainer(SelnozoGame.StorageManager.Device,
                                                    "Murphid Saved Data",
                                                    PersistentGameData.OnStorageContainerOpenForLoading);
        }


        /// <summary>
        /// Save game data to storage.
        /// </summary>
        public static void SaveData()
        {
            PersistentGameData.OpenStorageContainer(SelnozoGame.StorageManager.Device,
                                                    "Murphid Saved Data",
                                                    PersistentGameData.OnStorageContainerOpenForSaving);
        }
 
        #endregion

        #region Private Methods

        /// <summary>
        /// Open storage container.
        /// </summary>
        /// <param name="callback">The async callback to invoke.</param>
        private static void OpenStorageContainer(StorageDevice storageDevice, string containerName, AsyncCallback callback)
        {
            try
            {
                // Without a connected device, load and save quietly do nothing.
                if (storageDevice == null || storageDevice.IsConnected == false)
                {
                    return;
                }

                // The device is passed as the async state so the callback can call
                // EndOpenContainer on the same device.
                storageDevice.BeginOpenContainer(containerName,
                                                 callback,
                                                 storageDevice);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Load game data (settings, high scores, game progress, awards) from storage.
        /// </summary>
        /// <param name="ar">The IAsyncResult interface.</param>
        private static void OnStorageContainerOpenForLoading(IAsyncResult ar)
        {
            try
            {
                if (ar == null)
                {
                    return;
                }

                StorageDevice storageDevice = (StorageDevice)ar.AsyncState;
                StorageContainer storageContainer = storageDevice.EndOpenContainer(ar);

                // load game settings
                try
                {
                    GameSettingsManager.LoadGameSettings(storageContainer);
                }
                catch (Exception) { }

                // load high score data
                try
                {
                    HighScoreManager.LoadHighScores(storageContainer);
                }
                catch (Exception) { }

                // load campaign game progress
                try
                {
                    CampaignProgressManager.LoadProgress(storageContainer);
                }
                catch (Exception) { }

                // load award data
                try
                {
                    Program.Game.ScreenManager.Awards.LoadAwardProgress(storageContainer);
                }
                catch (Exception) { }

                // Disposing closes the container, so the next save can open it again.
                storageContainer.Dispose();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Save game data (high scores, game progress) to storage.
        /// </summary>
        /// <param name="ar">The IAsyncResult interface.</param>
        private static void OnStorageContainerOpenForSaving(IAsyncResult ar)
        {
            try
            {
                if (ar == null)
                {
                    return;
                }

                StorageDevice storageDevice = (StorageDevice)ar.AsyncState;
                StorageContainer storageContainer = storageDevice.EndOpenContainer(ar);

                // save high score data
                try
                {
                    HighScoreManager.SaveHighScores(storageContainer);
                }
                catch (Exception) { }

                // save campaign game progress
                try
                {
                    CampaignProgressManager.SaveProgress(storageContainer);
                }
                catch (Exception) { }

                // save award data
                try
                {
                    Program.Game.ScreenManager.Awards.SaveAwardProgress(storageContainer);
                }
                catch (Exception) { }

                // save settings - should be last
                try
                {
                    GameSettingsManager.SaveGameSettings(storageContainer);
                }
                catch (Exception) { }

                // Disposing commits the files and closes the container for the next open.
                storageContainer.Dispose();
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
