namespace Selnozo.Source.Utils
{
    /// <summary>
    /// Class stores game settings. Must be instantiated by GameSettingsManager.
    /// </summary>
    public class GameSettings
    {
        /// <summary>
        /// Volumes range from 0 to 1; the sound options screen clamps every change to that range.
        /// </summary>
        public float SoundVolume;
        public float MusicVolume;
        public bool VibrateController; // controller rumbling

        // Constructor that initializes the game with standard settings
        public GameSettings()
        {
            // Defaults are half volume for both, with rumble turned on.
            SoundVolume = 0.5f;
            MusicVolume = 0.5f;
            VibrateController = true;
        }
    }
}
