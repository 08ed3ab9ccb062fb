using Microsoft.Xna.Framework.Content;
using Selnozo;

namespace Selnozo.Source.View {
    /// <summary>
    /// Defines paramaters for all of the possible static backgroud types in the game,
    /// including paths to appropriate textures and color gradient transition speeds.
    /// </summary>
    public static class StaticBackgroundLooks {

        // default color gradient transition speeds
        const double DefaultHueChangeSpeed = 0.00011;
        /// <summary>
        /// These defaults are shared by every background below, so changing one alters the colour
        /// drift of the menu, arcade, strategy and all campaign screens at once.
        /// </summary>
        const double DefaultMaxHueChange = 0.3;
        /// <summary>
        /// Saturation moves about fifteen times faster than hue (0.0017 / 0.00011 ≈ 15.5) but
        /// within a far smaller limit (0.05 against 0.3).
        /// </summary>
        const double DefaultSaturationChangeSpeed = 0.0017;
        const double DefaultMaxSaturationChange = 0.05;

        // background paramaters for: general menu background
        static StaticBackgroundParameters menuBackgroundParameters = new StaticBackgroundParameters(
            "Textures/Screens/StaticBackgrounds/menu_screen_bg",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange);

        // background paramaters for: arcade mode background
        static StaticBackgroundParameters arcadeBackgroundParameters = new StaticBackgroundParameters(
            "Textures/Screens/StaticBackgrounds/gameplay_bg_arcade",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange);

        // background paramaters for: strategy mode background
        static StaticBackgroundParameters strategyBackgroundParameters = new StaticBackgroundParameters(
            "Textures/Screens/StaticBackgrounds/gameplay_bg_strategy",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange);

        // background paramaters for: campaign mode background (ordered by level)
        static StaticBackgroundParameters[] campaignBackgroundParameters = new StaticBackgroundParameters[] {
            new StaticBackgroundParameters(
            "Textures/Screens/StaticBackgrounds/gameplay_bg_stage_1",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange),

            new StaticBackgroundParameters(
            "Textures/Screens/StaticBackgrounds/gameplay_bg_stage_2",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange),

            new StaticBackgroundParameters(
             "Textures/Screens/StaticBackgrounds/gameplay_bg_stage_3",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange),

            new StaticBackgroundParameters(
             "Textures/Screens/StaticBackgrounds/gameplay_bg_stage_4",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange),

            new StaticBackgroundParameters(
             "Textures/Screens/StaticBackgrounds/gameplay_bg_stage_5",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange),

            new StaticBackgroundParameters(
             "Textures/Screens/StaticBackgrounds/gameplay_bg_stage_6",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange),

            new StaticBackgroundParameters(
             "Textures/Screens/StaticBackgrounds/gameplay_bg_stage_7",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange),

            new StaticBackgroundParameters(
             "Textures/Screens/StaticBackgrounds/gameplay_bg_stage_8",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange),

            new StaticBackgroundParameters(
             "Textures/Screens/StaticBackgrounds/gameplay_bg_stage_9",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange),

            new StaticBackgroundParameters(
             "Textures/Screens/StaticBackgrounds/gameplay_bg_stage_10",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange),

            new StaticBackgroundParameters(
             "Textures/Screens/StaticBackgrounds/gameplay_bg_stage_11",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange),

            new StaticBackgroundParameters(
             "Textures/Screens/StaticBackgrounds/gameplay_bg_stage_12",
            DefaultHueChangeSpeed, DefaultMaxHueChange,
            DefaultSaturationChangeSpeed, DefaultMaxSaturationChange),
            };


        /// <summary>
        /// Gets the background parameters used for the menu screen.
        /// </summary>
        public static StaticBackgroundParameters Menu {
            // Returns the static field itself. LoadContent below must have run before this
            // background is drawn.
            get { return menuBackgroundParameters; }
        }


        /// <summary>
        /// Gets the background parameters used for the arcade screen.
        /// </summary>
        public static StaticBackgroundParameters Arcade {
            get { return arcadeBackgroundParameters; }
        }


        /// <summary>
        /// Gets the background parameters used for the strategy screen.
        /// </summary>
        public static StaticBackgroundParameters Strategy {
            get { return strategyBackgroundParameters; }
        }


        /// <summary>
        /// Gets the background parameters used for the campaign screen, ordered by level.
        /// </summary>
        public static StaticBackgroundParameters[] Campaign {
            // Index 0 holds stage_1, so stage n sits at n - 1 and valid indexes are 0 to 11. The
            // array itself is handed out, not a copy, so writing an element changes what every
            // later caller gets.
            get { return campaignBackgroundParameters; }
        }


        /// <summary>
        /// Loads all the static background content (textures, sound, etc.)
        /// </summary>
        public static void LoadContent() {
            // All thirteen backgrounds are loaded together, not only the one the current screen
            // needs.
            menuBackgroundParameters.LoadContent();
            arcadeBackgroundParameters.LoadContent();
            strategyBackgroundParameters.LoadContent();

            // The loop follows the array length, so adding a stage needs only a new entry above.
            for (int i = 0; i < campaignBackgroundParameters.Length; i++) {
                campaignBackgroundParameters[i].LoadContent();
            }
        }
    }
}
