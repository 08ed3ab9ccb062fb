using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Selnozo.Source.View
{
    /// <summary>
    /// Plain data for one board decoration. Position and texture name are set at construction;
    /// DecorationTexture stays null until assigned elsewhere.
    /// </summary>
    public class BoardDecoration
    {
        public Vector2 Position;
        public string TextureName;
        public Texture2D DecorationTexture;

        public BoardDecoration(Vector2 position, string textureName) {
            Position = position;
            TextureName = textureName;
        }
    }
}
