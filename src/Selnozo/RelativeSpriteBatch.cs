using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Selnozo
{
    /// <summary>
    /// A SpriteBatch that lets callers draw in a fixed 1280×720 layout. It fits that layout
    /// uniformly into the current viewport and centres it, leaving bars on the spare sides. Resize
    /// computes the scale and offset and rebuilds two render targets the size of the back buffer;
    /// it must be called again after the viewport changes. Scale and offset are static, so every
    /// instance uses the values from the latest Resize. Each Draw overload maps a position as
    /// position × scale + offset and multiplies the sprite scale by the global scale. Origin and
    /// source rectangle stay in texture pixels.
    /// </summary>
    public class RelativeSpriteBatch : SpriteBatch
    {
        public const int FullWidth = 1280;
        public const int FullHeight = 720;
        private static float scale;

        public float Scale { get { return scale; } }
        private static Vector2 offset;

        Rectangle viewRect = new Rectangle();

        public Rectangle ViewRect { get { return viewRect; } }

        private RenderTarget2D fullScreenRenderTarget;
        public RenderTarget2D FullScreenRenderTarget { get { return fullScreenRenderTarget; } }

        private RenderTarget2D fullScreenRenderTarget2;
        public RenderTarget2D FullScreenRenderTarget2 { get { return fullScreenRenderTarget2; } }

        public RelativeSpriteBatch(GraphicsDevice graphicsDevice) : base(graphicsDevice)
        {
            Resize();
        }

        public void Resize()
        {
            int viewportWidth = GraphicsDevice.Viewport.Width;
            int viewportHeight = GraphicsDevice.Viewport.Height;

            // The smaller ratio wins so that the whole layout fits. A 1920×1080 viewport gives
            // min(1.5, 1.5) = 1.5, and 1024×768 gives min(0.8, 1.0667) = 0.8.
            scale = Math.Min(
                viewportHeight / (float)FullHeight,
                viewportWidth / (float)FullWidth
                );

            // Centres the scaled layout. At 1024×768 with scale 0.8 the layout is 1024×576, so the
            // offset is (0, 96): bars top and bottom.
            offset = new Vector2(
                (viewportWidth - FullWidth * scale) / 2,
                (viewportHeight - FullHeight * scale) / 2
                );

            // For the 1024×768 case this is (0, 96, 1024, 576), with each value truncated to an
            // int.
            viewRect = new Rectangle((int)offset.X, (int)offset.Y, (int)(scale * FullWidth), (int)(scale * FullHeight));

            // Disposing the old targets before replacing them releases their GPU memory on every
            // Resize.
            if (fullScreenRenderTarget != null)
                fullScreenRenderTarget.Dispose();

            // Sized to the whole back buffer, not to viewRect, so the bars are included.
            fullScreenRenderTarget = new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight);

            if (fullScreenRenderTarget2 != null)
                fullScreenRenderTarget2.Dispose();

            fullScreenRenderTarget2 = new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight);
        }

        public Vector2 ResizeVector(Vector2 vector)
        {
            // Example at scale 0.8 and offset (0, 96): the layout centre (640, 360) maps to (512,
            // 384).
            return new Vector2((vector.X * scale) + offset.X, (vector.Y * scale) + offset.Y);
        }

        public Rectangle ResizeRect(Rectangle rect)
        {
            int left = (int)(rect.Left * scale + offset.X);
            int right = (int)(rect.Right * scale + offset.X);
            int top = (int)(rect.Top * scale + offset.Y);
            int bottom = (int)(rect.Bottom * scale + offset.Y);
            // Each edge is mapped and truncated separately, and width and height are taken from
            // the edge differences, so adjacent rectangles stay edge to edge after scaling.
            return new Rectangle(left, top, right - left, bottom - top);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            base.Draw(texture, position * scale + offset, null, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color, float rotation)
        {
            base.Draw(texture, position * scale + offset, source, color, rotation, Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color, float rotation, Vector2 origin, float customScale, SpriteEffects spriteEffects, float layer)
        {
            // customScale is relative to the layout, so the global scale is multiplied in rather
            // than replacing it.
            base.Draw(texture, position * scale + offset, source, color, rotation, origin, scale * customScale, spriteEffects, layer);
        }

        public void Draw(Texture2D texture, Vector2 position, float customScale, Color color)
        {
            base.Draw(texture, position * scale + offset, null, color, 0, Vector2.Zero, customScale * scale, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Vector2 position, float customScale, Color color, float rotation)
        {
            base.Draw(texture, position * scale + offset, null, color, rotation, Vector2.Zero, customScale * scale, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Vector2 position, float customScale, Color color, float rotation, Vector2 origin)
        {
            base.Draw(texture, position * scale + offset, null, color, rotation, origin, customScale * scale, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Vector2 position, float customScale, Color color, float rotation, Vector2 origin, Rectangle? sourceRectangle)
        {
            base.Draw(texture, position * scale + offset, sourceRectangle, color, rotation, origin, customScale * scale, SpriteEffects.None, 0);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float textScale, SpriteEffects effects, float layerDepth)
        {
            // Text size scales like sprites: textScale 1 at scale 0.8 renders glyphs at 80%.
            base.DrawString(spriteFont, text, position * scale + offset, color, rotation, origin, textScale * scale, effects, layerDepth);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            base.Draw(texture, position * scale + offset, sourceRectangle, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }
    }
}
