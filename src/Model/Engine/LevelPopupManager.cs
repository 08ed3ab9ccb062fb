/*
 * Holds a fixed table of popup messages keyed by stage and level, each tied to a texture path.
 * LoadContent loads every message in the table, and FindLevelMessage looks one up by its stage and
 * level numbers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selnozo;

namespace Selnozo.Source.Model.Engine
{
    /// <summary>
    /// Static class for level popup messages managment
    /// </summary>
    public static class LevelPopupManager
    {
        /// <summary>
        /// Only seven pairs have popups: stage 0 with levels 0 to 5, and stage 1 with level 0.
        /// </summary>
        static private LevelPopupMessage[] messages = new LevelPopupMessage[]
        {
            new LevelPopupMessage(0, 0, @"Textures/Screens/LevelPopups/level_popup_0_0"),
            new LevelPopupMessage(0, 1, @"Textures/Screens/LevelPopups/level_popup_0_1"),
            new LevelPopupMessage(0, 2, @"Textures/Screens/LevelPopups/level_popup_0_2"),
            new LevelPopupMessage(0, 3, @"Textures/Screens/LevelPopups/level_popup_0_3"),
            new LevelPopupMessage(0, 4, @"Textures/Screens/LevelPopups/level_popup_0_4"),
            new LevelPopupMessage(0, 5, @"Textures/Screens/LevelPopups/level_popup_0_5"),
            new LevelPopupMessage(1, 0, @"Textures/Screens/LevelPopups/level_popup_1_0")
        };

        /// <summary>
        /// Load content
        /// </summary>
        static public void LoadContent()
        {
            foreach (LevelPopupMessage message in messages)
                message.LoadContent();
        }

        /// <summary>
        /// Finds the level message for given stage and level numbers
        /// </summary>
        /// <param name="stage">Stage number</param>
        /// <param name="level">Level number</param>
        static public LevelPopupMessage FindLevelMessage(int stage, int level)
        {
            // A linear scan returns the first match, so if a stage and level pair were listed
            // twice, the earlier entry would win.
            foreach (LevelPopupMessage message in messages)
                if (message.Stage == stage && message.Level == level)
                    return message;

            // Any stage and level pair not in the table returns null, so callers must handle the
            // case of no popup.
            return null;
        }
    }
}
