/*
 * Draws a loading frame straight to the graphics device: a background plus a logo that pulses in
 * scale and spins with rising speed, presented immediately. The constructor loads both textures,
 * and Start resets the clock and renders through the frame routine. Stop waits for a running frame
 * loop to end only when threadRunning is set.
 */
using System;
using System.Linq;
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Selnozo.Source.Utils;

namespace Selnozo
{
    /// <summary>
    /// Draws the loading screen on the game's thread when content starts loading.
    /// </summary>
    class ApplicationLoadingAnimation
    {
        #region Constants

        private const int FrameDelay = 30;
        /// <summary>
        /// Rotation speeds are in radians per millisecond; the speed starts at 0.0061 and is capped
        /// at 0.0062.
        /// </summary>
        private const float AnimationRotationSpeed = 0.0061f;
        private const float MaxAnimationRotationSpeed = 0.0062f;
        private const float AnimationRotationAcceleration = 2.142e-06f;

        #endregion

        #region Fields

        Texture2D loadingBackgroundTexture;
        Texture2D animatedTexture;
        Vector2 drawPosition = new Vector2(630, 360);
        Vector2 animationPosition = new Vector2(600, 380);
        float animationRotation;
        float animationRotationSpeed = AnimationRotationSpeed;
        float animationScale = 1.0f;

        bool threadRunning;
        Thread animationThread;
        double totalTime;

        #endregion

        #region @Structors

        public ApplicationLoadingAnimation()
        {
            loadingBackgroundTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Backgrounds/loading_screen_bg");
            animatedTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Backgrounds/animated_logo");
        }

        #endregion

        #region @Methods

        public void Start()
        {
            totalTime = 0.0f;

            // MonoGame's OpenGL device draws only on the game's own thread, so one frame is drawn
            // here, before the content loads; threadRunning stays false and Stop does nothing.
            AnimationThread();
        }

        public void Stop()
        {
            if (!threadRunning)
            {
                return;
            }

            threadRunning = false;
            animationThread.Join();
        }

        private void AnimationThread()
        {
            do
            {
                // Scale swings between 1.0 and 1.2 with a period of about 785 ms (2π / 8 seconds).
                // At totalTime 0 the sine is 0, giving a scale of 1.1.
                double angle = totalTime / 1000.0;
                float rate = (float)Math.Sin(angle * 8) + 1.0f;
                animationScale = 1.0f + rate * 0.1f;

                // Each frame adds 2.142e-06 × 30 ≈ 0.000064. The first frame reaches about
                // 0.006164, and the second would pass 0.0062 and is clamped.
                animationRotationSpeed += AnimationRotationAcceleration * FrameDelay;
                if (animationRotationSpeed > MaxAnimationRotationSpeed)
                {
                    animationRotationSpeed = MaxAnimationRotationSpeed;
                }

                // Rotation advances by 30 ms worth of speed, about 0.185 radians on the first
                // frame.
                animationRotation += (float)(FrameDelay * animationRotationSpeed);

                // Clear and Present are called directly, so the frame reaches the screen without
                // waiting for a regular draw.
                SelnozoGame.SpriteBatch.GraphicsDevice.Clear(Color.Black);
                SelnozoGame.SpriteBatch.Begin();
                SelnozoGame.SpriteBatch.Draw(loadingBackgroundTexture, drawPosition, 1.0f, Color.White, 0.0f, Vector2.Zero);
                Vector2 origin = new Vector2(animatedTexture.Width / 2, animatedTexture.Height / 2);
                SelnozoGame.SpriteBatch.Draw(animatedTexture, animationPosition, animationScale, Color.White, animationRotation, origin);
                SelnozoGame.SpriteBatch.End();
                SelnozoGame.SpriteBatch.GraphicsDevice.Present();

                // totalTime advances by the fixed 30 ms delay rather than by measured time, so the
                // animation's pace follows the frame count.
                Thread.Sleep(FrameDelay);

                totalTime += FrameDelay;
            } while (threadRunning);
        }

        #endregion
    }
}
