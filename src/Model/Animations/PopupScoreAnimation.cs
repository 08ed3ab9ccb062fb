/*
 * Animates a score number that pops out from a point: the text drifts along a curved path under
 * constant acceleration while its scale and opacity follow separate timed envelopes. The
 * constructor sets the start state, and Start resets scale and alpha to zero. Update then advances
 * motion and envelopes each frame from the base class's start time, and stops the animation after
 * 900 ms. The getters expose the current values to whatever draws the popup.
 */
using System;

using Microsoft.Xna.Framework;

namespace Selnozo.Source.Model.Animations
{
    public class PopupScoreAnimation : BoardAnimation
    {
        #region Constants

        /// <summary>
        /// Timeline in milliseconds from Start: scale grows over 0–100 and shrinks from 636 to 900,
        /// while alpha grows over 0–260 and fades from 500 to 900.
        /// </summary>
        private const double AnimationTime = 900.0;
        private const double InflationTime = 100.0;
        private const double DecreaseStartTime = 636.0;
        private const double AlphaInflationTime = 260.0;
        private const double AlphaDecreaseStartTime = 500.0;

        /// <summary>
        /// Units are per millisecond. X slows by 0.000111 each ms, so it would reach zero only
        /// after about 1396 ms, beyond the 900 ms life, and the text keeps drifting the same way
        /// while Y keeps decreasing.
        /// </summary>
        private readonly Vector2 InitialVelocity = new Vector2(0.155f, -0.001f);
        private readonly Vector2 Acceleration = new Vector2(-0.000111f, -0.000420f);

        #endregion

        #region Fields

        private string text = String.Empty;
        private Vector2 position = Vector2.Zero;
        private Vector2 velocity = Vector2.Zero;
        private Vector2 acceleration = Vector2.Zero;
        private Color color = Color.Yellow;
        private Color borderColor = Color.Brown;
        private float scale;
        private float alpha;

        /// <summary>
        /// Shared by all instances and flipped in each constructor, so successive popups alternate:
        /// the first keeps the rightward X, the next mirrors it, and so on.
        /// </summary>
        private static bool changeHorizontalSpeed;

        #endregion

        #region Properties
        /// <summary>
        /// Gets the position.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        public string Text
        {
            get { return text; }
        }

        /// <summary>
        /// Gets the color.
        /// </summary>
        public Color Color
        {
            get { return color; }
        }

        /// <summary>
        /// Gets the border color.
        /// </summary>
        public Color BorderColor
        {
            get { return borderColor; }
        }

        public float Scale
        {
            get { return scale; }
        }

        /// <summary>
        /// Maps the 0–1 opacity to a byte by truncation, so alpha 0.5 gives 127.
        /// </summary>
        public byte Alpha
        {
            get { return (byte)(255.0f * alpha); }
        }

        #endregion

        #region @Structors

        /// <summary>
        /// Initializes a new instance of the <see cref="PopupScoreAnimation"/> class.
        /// </summary>
        /// <param name="score">The score to show.</param>
        /// <param name="startingPosition">The starting position of the text.</param>
        /// <param name="animationColor">The text color.</param>
        public PopupScoreAnimation(int score, Vector2 startingPosition, Color animationColor)
        {
            position = startingPosition;
            color = animationColor;
            borderColor = Color.White;

            // Groups thousands with the culture's separator and always shows at least one digit:
            // 1234567 becomes 1,234,567 under comma grouping, and 0 stays 0.
            text = String.Format("{0:###,##0}", score);

            velocity = InitialVelocity;
            acceleration = Acceleration;
            if (changeHorizontalSpeed)
            {
                velocity.X = -velocity.X;
                acceleration.X = -acceleration.X;
            }
            changeHorizontalSpeed = !changeHorizontalSpeed;
        }

        #endregion

        #region @Methods

        public override void Start(GameTime gameTime)
        {
            base.Start(gameTime);

            scale = 0.0f;
            alpha = 0.0f;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // Velocity is updated before position, so each frame moves with the
            // already-accelerated speed, scaled by that frame's elapsed milliseconds.
            velocity.X += acceleration.X * elapsedTime;
            velocity.Y += acceleration.Y * elapsedTime;
            position.X += velocity.X * elapsedTime;
            position.Y += velocity.Y * elapsedTime;

            float sinceStartTime = (float)(gameTime.TotalGameTime.TotalMilliseconds - startTime);
            if (sinceStartTime <= InflationTime)
            {
                scale = MathHelper.SmoothStep(0.0f, 1.0f, (float)(sinceStartTime / (InflationTime)));
            }
            else if (sinceStartTime >= DecreaseStartTime)
            {
                // At 768 ms the fraction is (768 - 636) / 264 = 0.5, and SmoothStep's midpoint
                // gives a scale of about 0.905.
                scale = MathHelper.SmoothStep(1.0f, 0.809f, (float)((sinceStartTime - DecreaseStartTime) / (AnimationTime - DecreaseStartTime)));
            }
            else
            {
                scale = 1.0f;
            }

            if (sinceStartTime <= AlphaInflationTime)
            {
                alpha = MathHelper.SmoothStep(0.0f, 1.0f, (float)(sinceStartTime / (AlphaInflationTime)));
            }
            else if (sinceStartTime >= AlphaDecreaseStartTime)
            {
                // At 700 ms the fraction is (700 - 500) / 400 = 0.5, giving alpha 0.5; it reaches
                // 0 at 900 ms.
                alpha = MathHelper.SmoothStep(1.0f, 0.0f, (float)((sinceStartTime - AlphaDecreaseStartTime) / (AnimationTime - AlphaDecreaseStartTime)));
            }
            else
            {
                alpha = 1.0f;
            }

            // This frame's envelope values are already set before Stop runs.
            if ((gameTime.TotalGameTime.TotalMilliseconds - startTime) >= AnimationTime)
            {
                Stop(gameTime);
            }
        }

        #endregion      
    }
}
