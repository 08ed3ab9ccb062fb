/*
 * Keeps one shared decoration per game mode, arcade, strategy and campaign, each at position (72,
 * 378) with its own texture path. The decorations are created when the class initializes, but
 * their textures are set only when LoadContent loads each one from its stored TextureName.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Selnozo.Source.Utils;

namespace Selnozo.Source.View
{
    public static class BoardDecorationLooks
    {
        #region Fields

        static BoardDecoration arcadeDecoration = new BoardDecoration(new Vector2(72, 378), "Textures/Screens/BoardDecorations/board_decoration_arcade");
        static BoardDecoration strategyDecoration = new BoardDecoration(new Vector2(72, 378), "Textures/Screens/BoardDecorations/board_decoration_strategy");
        static BoardDecoration campaignDecoration = new BoardDecoration(new Vector2(72, 378), "Textures/Screens/BoardDecorations/board_decoration_campaign");
        
        #endregion

        #region Properties

        public static BoardDecoration ArcadeDecoration
        {
            get { return arcadeDecoration; }
        }

        public static BoardDecoration StrategyDecoration
        {
            get { return strategyDecoration; }
        }

        public static BoardDecoration CampaingDecoration
        {
            get { return campaignDecoration; }
        }

        #endregion

        #region @Methods

        /// <summary>
        /// Must run before any decoration is drawn. Each property returns the same shared object,
        /// so every caller sees the loaded texture.
        /// </summary>
        public static void LoadContent()
        {
            arcadeDecoration.DecorationTexture = SelnozoGame.Content.Load<Texture2D>(arcadeDecoration.TextureName);
            strategyDecoration.DecorationTexture = SelnozoGame.Content.Load<Texture2D>(strategyDecoration.TextureName);
            campaignDecoration.DecorationTexture = SelnozoGame.Content.Load<Texture2D>(campaignDecoration.TextureName);
        }

        #endregion
    }
}
