/*
 * Keeps one sound effect per wave asset and plays them by SoundEntry value at the volume from the
 * game settings. Initialize must run before LoadContent, and LoadContent before any Play, because
 * both index into the soundEffects array.
 */
using Microsoft.Xna.Framework.Audio;

namespace Selnozo.Source.Utils {
    public static class Sound  {

        /// <summary>
        /// The position of each name is the SoundEntry value used to play it, so reordering this
        /// list changes which sound each entry plays.
        /// </summary>
        private static string[] wavNames = new string[] {
			"Audio/Wav/break_marbles",
            "Audio/Wav/drop_marbles",
			"Audio/Wav/break_many_marbles",
			"Audio/Wav/land_marbles",
			"Audio/Wav/bomb_explosion",

			"Audio/Wav/lightning_bolt",
			"Audio/Wav/block_breaker",
            "Audio/Wav/joker",
            "Audio/Wav/color_bomb",
			"Audio/Wav/drill",
			
			"Audio/Wav/colorizer",
            "Audio/Wav/tectonic_charge",
			"Audio/Wav/powerup_awarded",
            "Audio/Wav/next_row_added",
			"Audio/Wav/level_complete",
			
			"Audio/Wav/life_fly",
			"Audio/Wav/life_earned",
			"Audio/Wav/life_used",
			"Audio/Wav/award_unlocked",
			"Audio/Wav/game_over_loose",
			
			"Audio/Wav/menu_navigation",
			"Audio/Wav/menu_select",
			"Audio/Wav/menu_back",
			"Audio/Wav/swap_marbles",
			"Audio/Wav/stopper",
			"Audio/Wav/game_over_win",
			"Audio/Wav/board_fill",
        };

		private static SoundEffect[] soundEffects;


        #region Public methods

        public static void Initialize()
        {
            // Sizes the array to the name list so each SoundEntry index has a slot.
            soundEffects = new SoundEffect[wavNames.Length];
        }

        public static void LoadContent()
        {            
            for (int i = 0; i < soundEffects.Length; ++i)
            {
                soundEffects[i] = SelnozoGame.Content.Load<SoundEffect>(wavNames[i]);
            }
        }

		public static SoundEffectInstance Play(SoundEntry soundEntry) {
			// Fires the effect at the settings volume with no pitch shift and centred pan, and
			// returns null.
			soundEffects[(int)soundEntry].Play(GameSettingsManager.GameSettings.SoundVolume, 0.0f, 0.0f);
			return null;
		}

		public static SoundEffectInstance Play(SoundEntry soundEntry, float position) {
			// Position is passed as the pan, from -1 for full left to 1 for full right.
			soundEffects[(int)soundEntry].Play(GameSettingsManager.GameSettings.SoundVolume, 0.0f, position);
			return null;
		}

        #endregion
    }
}
