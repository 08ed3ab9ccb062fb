/*
 * Holds the stage and level a popup message belongs to along with a texture asset name, and loads
 * that texture through the shared content manager only when LoadContent is called.
 */
#region using statements

using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Selnozo.Source.Model.Animations;
using Selnozo.Source.Model.LevelManager;
using Selnozo.Source.Utils;
using Selnozo.Source.Controller;

#endregion

namespace Selnozo.Source.Model.Engine
{
    /// <summary>
    /// Stores a LevelPopupMessage - used to show information on each level in the game
    /// </summary>
    public class LevelPopupMessage
    {
        // entry fields
        public int Stage;
        public int Level;
        public string TextureName;
        public Texture2D Texture;

        public LevelPopupMessage(int stage, int level, string textureName)
        {
            Stage = stage;
            Level = level;
            TextureName = textureName;
        }

        public void LoadContent()
        {
            // A null or empty name skips loading and leaves Texture null, so callers must allow
            // for a message without an image.
            if (TextureName != null && TextureName != String.Empty)
            {
                Texture = SelnozoGame.Content.Load<Texture2D>(TextureName);
            }
        }
    }
}
