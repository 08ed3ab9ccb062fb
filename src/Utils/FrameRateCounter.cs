/*
 * Measures the rate of drawn frames about once per second of game time and draws a line with the
 * current, lowest and highest rate in the top-left corner. Update adds up elapsed milliseconds
 * and, once past 1000, turns the frame count gathered in Draw into a rate, then resets both. While
 * the Guide is visible, neither time nor frames are counted, so the text keeps its last value.
 * Until the first second has passed, the text is empty.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

#endregion

namespace Selnozo.Source.Utils
{
    /// <summary>
    /// A simple FPS counter
    /// </summary>
    public class FrameRateCounter : DrawableGameComponent
    {
        #region Fields

        private static readonly Vector2 FPSDrawPos = new Vector2(3, 0);
        private static readonly Vector2 FPSDrawShadowPos = new Vector2(FPSDrawPos.X + 1,
                                                                       FPSDrawPos.Y + 1);
        float frameRate;
        /// <summary>
        /// Starting at Int32.MaxValue makes the first measured rate become the minimum.
        /// </summary>
        float minFrameRate = Int32.MaxValue;
        float maxFrameRate;
        int frameCounter;
        private double elapsedTime;

        private string fpsText = String.Empty;

        private SpriteFont font;

        public FrameRateCounter(Game game)
            : base(game)
        {
            // The largest draw order makes this component draw after the others, so the text lies
            // on top of them.
            this.DrawOrder = Int32.MaxValue;
        }
        #endregion

        #region Initialize and Draw
        protected override void LoadContent()
        {
            font = SelnozoGame.Content.Load<SpriteFont>("Textures/Fonts/FPSFont");
            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (Guide.IsVisible)
                return;

            elapsedTime += gameTime.ElapsedGameTime.TotalMilliseconds;

            // 1 second
            if (elapsedTime > 1000)
            {
                // Dividing by the real elapsed time rather than 1000 corrects for the interval
                // running past one second, e.g. 61 frames over 1016 ms give 1000 * 61 / 1016 ≈
                // 60.04, shown as 60.
                frameRate = (float)(1000) * (float)frameCounter / (float)elapsedTime;

                frameCounter = 0;
                elapsedTime = 0;

                if (frameRate > maxFrameRate)
                    maxFrameRate = frameRate;
                if (frameRate < minFrameRate)
                    minFrameRate = frameRate;

                fpsText = String.Format("fps: {0:N0}, min: {1:N0}, max: {2:N0}",
                                        frameRate, minFrameRate, maxFrameRate);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Frames are counted in Draw, so the rate is drawn frames, not updates. Like the time,
            // they are not counted while the Guide is open.
            if (!Guide.IsVisible)
                frameCounter++;

            RelativeSpriteBatch spriteBatch = SelnozoGame.SpriteBatch;
            spriteBatch.Begin();
            spriteBatch.DrawString(font, fpsText, FPSDrawPos, Color.White);
            spriteBatch.End();
        }
        #endregion
    }
}
