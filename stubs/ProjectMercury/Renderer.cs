// Stand-in for the ProjectMercury particle library's Renderer base class (not served by any
// registry): the members this game's RelativeSpriteBatchRenderer overrides and sets.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Emitters;

namespace ProjectMercury.Renderers
{
    /// <summary>
    /// Draws the particles of an emitter.
    /// </summary>
    public abstract class Renderer
    {
        public IGraphicsDeviceService GraphicsDeviceService { get; set; }

        public abstract void LoadContent(ContentManager content);

        public abstract void RenderEmitter(Emitter emitter);

        public abstract void RenderEmitter(Emitter emitter, ref Matrix transform);
    }
}
