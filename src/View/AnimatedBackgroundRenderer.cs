/*
 * Draws a layered parallax background of spinning items cut from one strip texture of square
 * frames. Initialize stores the parameters and finds the tallest item Height. Update moves a focus
 * point around a circle, spins each item and sizes the frame from the texture height. Draw then
 * paints layers 0 up to that height, scaling, tinting and shifting items by their distance from
 * the focus. Draw reads the origin and frame size that Update sets, so Update has to run at least
 * once before the first Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Selnozo.Source.View
{
    public class AnimatedBackgroundRenderer
    {
        /// <summary>
        /// The point the parallax offsets are measured from; Update moves it around FocusCenter.
        /// </summary>
        private Vector2 focusPosition = Vector2.Zero;
        private AnimatedBackgroundParameters parameters;
        /// <summary>
        /// Milliseconds summed since Initialize, so FocusSpeed acts as radians per millisecond.
        /// </summary>
        private double elapsedTime;

        /// <summary>
        /// The top layer is the tallest item's Height, so an item with Height h appears on layers
        /// 0..h.
        /// </summary>
        private int maxItemHeight;

        private Vector2 offset = Vector2.Zero;
        private Vector2 origin = Vector2.Zero;
        private float scale;

        private Vector2 drawPosition = Vector2.Zero;
        private Rectangle sourceRect = new Rectangle();
        private Color drawColor = Color.White;
        private byte fade;
        private float normalizedLayer;

        /// <summary>
        /// Clips drawing to the ScissorRectangle that Draw sets from the batch's view rectangle.
        /// </summary>
        private RasterizerState ScissorTestRasterizerState;

        public AnimatedBackgroundRenderer()
        {
            ScissorTestRasterizerState = new RasterizerState { ScissorTestEnable = true };
        }

        public void Initialize(AnimatedBackgroundParameters renderingParameters)
        {
            parameters = renderingParameters;
            elapsedTime = 0;
            // Reset here so a second Initialize with shorter items does not keep the old top
            // layer.
            maxItemHeight = 0;

            // With null Items, maxItemHeight stays 0 and both Update and Draw return at once.
            if (parameters.Items != null)
            {
                foreach (var item in parameters.Items)
                {
                    if (item.Height > maxItemHeight)
                        maxItemHeight = item.Height;
                }
            }
        }

        public void Update(GameTime gameTime)
        {
            if (parameters.Items == null)
                return;

            elapsedTime += gameTime.ElapsedGameTime.TotalMilliseconds;

            // Sine on X and cosine on Y trace a circle; at elapsed time 0 the focus sits at
            // FocusRaduis below or above the center on Y and at the center on X.
            focusPosition.X = (float)(parameters.FocusCenter.X + (parameters.FocusRaduis * Math.Sin(elapsedTime * parameters.FocusSpeed)));
            focusPosition.Y = (float)(parameters.FocusCenter.Y + (parameters.FocusRaduis * Math.Cos(elapsedTime * parameters.FocusSpeed)));

            foreach (var item in parameters.Items)
            {
                // Scaled by frame milliseconds, so RotationSpeed is radians per millisecond.
                item.Rotation += item.RotationSpeed * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            }

            // Frames are squares whose side is the texture height, and the origin is the frame's
            // center.
            origin.X = parameters.ItemsTexture.Height / 2f;
            origin.Y = parameters.ItemsTexture.Height / 2f;

            sourceRect.Y = 0;
            sourceRect.Width = parameters.ItemsTexture.Height;
            sourceRect.Height = parameters.ItemsTexture.Height;
        }

        public void Draw(RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            if (parameters.Items == null)
                return;

            spriteBatch.GraphicsDevice.ScissorRectangle = spriteBatch.ViewRect;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, ScissorTestRasterizerState);

            // Layers are drawn from 0 up to maxItemHeight, so higher layers paint over lower ones.
            // With maxItemHeight 4, layer 2 gives normalizedLayer 0.5 and layer 4 gives 1.
            for (var i = 0; i <= maxItemHeight; ++i)
            {
                // Math.Max stops a division by zero when every item has Height 0; then only layer
                // 0 is drawn, with normalizedLayer 0.
                normalizedLayer = (float)i / (float)Math.Max(maxItemHeight, 1);
                scale = MathHelper.Lerp(parameters.MinimumItemsScale, parameters.MaximumItemsScale, normalizedLayer);

                // A grey tint from the layer: MinTint 0.5 and MaxTint 1 at normalizedLayer 0.5
                // give 0.75, so 191.
                fade = (byte)(255 * MathHelper.Lerp(parameters.MinTint, parameters.MaxTint, normalizedLayer));
                drawColor.R = fade;
                drawColor.G = fade;
                drawColor.B = fade;
                drawColor.A = transitionAlpha;

                foreach (var item in parameters.Items)
                {
                    if (item.Height < i)
                        continue;

                    // Layer 0 gets no shift. An item 100 pixels right of the focus with
                    // ParallaxFactor 0.2 moves 20 pixels on the top layer.
                    offset = (item.Position - focusPosition) * MathHelper.Lerp(0, parameters.ParallaxFactor, normalizedLayer);

                    sourceRect.X = item.TextureIndex * parameters.ItemsTexture.Height;

                    // Adding origin keeps the frame's top-left at Position when the offset is
                    // zero, since the sprite pivots on its center.
                    drawPosition.X = item.Position.X + offset.X + origin.X;
                    drawPosition.Y = item.Position.Y + offset.Y + origin.Y;

                    // The twist adds up to pi times TwistFactor of rotation on the top layer, so
                    // stacked copies fan out.
                    spriteBatch.Draw(parameters.ItemsTexture, drawPosition, scale, drawColor,
                        item.Rotation + normalizedLayer * MathHelper.Pi * item.TwistFactor, origin, sourceRect);
                }
            }

            spriteBatch.End();
        }
    }
}
