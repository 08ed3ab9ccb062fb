/*
 * Builds a three-entry menu for sound volume, music volume and Back, and lets left and right
 * adjust the selected volume in the shared game settings. HandleInput handles those presses itself
 * and otherwise falls back to MenuScreen's navigation, while Update copies the settings into the
 * entries' meters every frame, so the settings object stays the single source of the shown values.
 * The order in which entries are added fixes their indices: 0 sound, 1 music, 2 Back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
    public class SoundOptionsScreen : MenuScreen
    {
        // volume step size
        const float VolumeStep = 0.1f;

        #region Fields

        /// <summary>
        /// Kept as fields so HandleInput can compare them by reference against the selected entry
        /// and Update can refresh their meters.
        /// </summary>
        SoundsMenuEntry soundVolumeMenuEntry;
        SoundsMenuEntry musicVolumeMenuEntry;
        MenuEntry backMenuEntry;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public SoundOptionsScreen()
        {
            screenTitleTextureName = "Textures/Screens/SoundsScreen/sounds_screen_title";

            soundVolumeMenuEntry = new SoundsMenuEntry(
                "Sound Volume",
                null,
                "Textures/Screens/SoundsScreen/sound_volume_menu_entry_regular",
                "Textures/Screens/SoundsScreen/sound_volume_menu_entry_selected");

            musicVolumeMenuEntry = new SoundsMenuEntry(
                "Music Volume",
                null,
                "Textures/Screens/SoundsScreen/music_volume_menu_entry_regular",
                "Textures/Screens/SoundsScreen/music_volume_menu_entry_selected");

            backMenuEntry = new MenuEntry(
                "Back",
                "",
                "Textures/Screens/SharedMenuEntries/back_menu_entry_regular",
                "Textures/Screens/SharedMenuEntries/back_menu_entry_selected");

            // Hook backMenuEntry's event 
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(soundVolumeMenuEntry);
            // Adding Back last puts it at the bottom, where MenuScreen.Draw gives the final entry
            // 8 pixels of extra spacing; its Selected event is hooked to the two-argument OnCancel
            // helper, which forwards to OnCancel and so plays the back sound and exits.
            MenuEntries.Add(musicVolumeMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }


        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!otherScreenHasFocus)
            {
                if ((ScreenState == ScreenState.Active) && !coveredByOtherScreen)
                {
                    ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.GenericBackScreenLook);
                }
                else
                {
                    // While transitioning or covered the bar is blanked; once hidden the screen
                    // leaves it alone.
                    if (ScreenState != ScreenState.Hidden)
                    {
                        ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
                    }

                }
            }

            // keep in sync with the actual game settings
            soundVolumeMenuEntry.MeterValue = GameSettingsManager.GameSettings.SoundVolume;
            // Copying every frame means a volume change made in HandleInput appears on the meters
            // at the next Update.
            musicVolumeMenuEntry.MeterValue = GameSettingsManager.GameSettings.MusicVolume;
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Overridden Input handler that triggers volume setting menu entry event handlers
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // Left and right act only when a volume entry is selected; on Back both presses fall
            // through to the base handler.
            if (input.IsMenuLeft(ControllingPlayer))
            {
                if (soundVolumeMenuEntry == MenuEntries[selectedEntry])
                {
                    // Each press moves the volume by VolumeStep (0.1) and clamps to 0..1, so 0.05
                    // minus 0.1 becomes 0 and 0.95 plus 0.1 becomes 1.
                    GameSettingsManager.GameSettings.SoundVolume = MathHelper.Clamp(GameSettingsManager.GameSettings.SoundVolume - VolumeStep,
                                                                                    0f, 1f);
                    Sound.Play(SoundEntry.MenuNavigation);
                    // Returning here skips base.HandleInput, so up, down, select and cancel
                    // pressed in the same frame are ignored.
                    return;
                }
                else if (musicVolumeMenuEntry == MenuEntries[selectedEntry])
                {

                    GameSettingsManager.GameSettings.MusicVolume = MathHelper.Clamp(GameSettingsManager.GameSettings.MusicVolume - VolumeStep,
                                                                                    0f, 1f);
                    Sound.Play(SoundEntry.MenuNavigation);
                    return;
                }
            }

            if (input.IsMenuRight(ControllingPlayer))
            {
                if (soundVolumeMenuEntry == MenuEntries[selectedEntry])
                {
                    GameSettingsManager.GameSettings.SoundVolume = MathHelper.Clamp(GameSettingsManager.GameSettings.SoundVolume + VolumeStep,
                                                                                    0f, 1f);
                    Sound.Play(SoundEntry.MenuNavigation);
                    return;
                }
                else if (musicVolumeMenuEntry == MenuEntries[selectedEntry])
                {

                    GameSettingsManager.GameSettings.MusicVolume = MathHelper.Clamp(GameSettingsManager.GameSettings.MusicVolume + VolumeStep,
                                                                                    0f, 1f);
                    Sound.Play(SoundEntry.MenuNavigation);
                    return;
                }
            }

            // delegate menu logic to base method
            base.HandleInput(input, gameTime);
        }

        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Adds nothing to MenuScreen's cancel: back sound, then ExitScreen.
            base.OnCancel(playerIndex);
        }


        #endregion

    }
}
