#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Selnozo.Source.View;
#endregion

namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// Cheer message animation model
    /// </summary>
    public class CheerMessageAnimation : BoardAnimation
    {
        #region Fields
        #region Constants
        /// <summary>
        /// Animation time.
        /// </summary>
        private const float AnimationTime = 1900.0f;
        /// <summary>
        /// Inflation time.
        /// </summary>
        private const float InflationTime = 10.0f;
        /// <summary>
        /// Time of start of decrease phase.
        /// </summary>
        private const float DecreaseStartTime = 1900.0f;
        /// <summary>
        /// Minimum scaling.
        /// </summary>
        private const float MinScaling = 0.0f;
        /// <summary>
        /// Maximum scaling.
        /// </summary>
        private const float MaxScaling = 1.0f;
        /// <summary>
        /// Alpha inflation time.
        /// </summary>
        private const float AlphaInflationTime = 60.0f;
        /// <summary>
        /// Time of start of decrease for alpha.
        /// </summary>
        private const float AlphaDecreaseStartTime = 400.0f;
        /// <summary>
        /// Initial font style stepping.
        /// </summary>
        private const float InitialFontStepping = 1.0f;
        /// <summary>
        /// Final font style stepping.
        /// </summary>
        private const float FinalFontStepping = 8.0f;
        /// <summary>
        /// Initial velocity.
        /// </summary>
        private readonly Vector2 InitialVelocity = new Vector2(-0.005f, -0.0033f);
        /// <summary>
        /// Acceleration.
        /// </summary>
        private readonly Vector2 Acceleration = new Vector2(0.0f, -0.000073f);
        #endregion
        #region Messages
        /// <summary>
        /// Message string.
        /// </summary>
        private string text = String.Empty;
        #endregion
        #region Positions and velocities
        /// <summary>
        /// Position.
        /// </summary>
        private Vector2 position = Vector2.Zero;
        /// <summary>
        /// Velocity.
        /// </summary>
        private Vector2 velocity = Vector2.Zero;
        /// <summary>
        /// Acceleration.
        /// </summary>
        private Vector2 acceleration = Vector2.Zero;
        #endregion
        #region Visuals
        /// <summary>
        /// Color.
        /// </summary>
        private Color color = Color.Yellow;
        /// <summary>
        /// Border color.
        /// </summary>
        private Color borderColor = Color.Brown;
        /// <summary>
        /// Current scaling.
        /// </summary>
        private float scale;
        /// <summary>
        /// Current alpha.
        /// </summary>
        private float alpha;
        /// <summary>
        /// Current font style stepping.
        /// </summary>
        private float fontStepping = InitialFontStepping;
        /// <summary>
        /// Change horizontal speed at each new message.
        /// </summary>
        private static bool changeHorizontalSpeed;
        #endregion
        #region Properties
        #region Messages
        /// <summary>
        /// Message position.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }
        /// <summary>
        /// Message string.
        /// </summary>
        public string Text
        {
            get { return text; }
        }
        #endregion
        #region Visuals
        /// <summary>
        /// Color.
        /// </summary>
        public Color Color
        {
            get { return color; }
        }
        /// <summary>
        /// Color of the border.
        /// </summary>
        public Color BorderColor
        {
            get { return borderColor; }
        }
        /// <summary>
        /// Current scaling.
        /// </summary>
        public float Scale
        {
            get { return scale; }
        }
        /// <summary>
        /// Current alpha.
        /// </summary>
        public byte Alpha
        {
            get { return (byte)(255 * this.alpha); }
        }
        /// <summary>
        /// Current font style stepping.
        /// </summary>
        public float FontStepping
        {
            get { return fontStepping; }
        }
        #endregion
        #endregion
        #endregion
        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="startingPosition">Starting position.</param>
        /// <param name="animationColor">Animation color.</param>
        public CheerMessageAnimation(string message, Vector2 startingPosition, Color animationColor)
        {
            // The starting position is relative to the board and is moved into screen space here.
            position = startingPosition + GamePlayRenderer.BoardAnchor;
            color = animationColor;
            borderColor = Color.White;
            text = message;
            velocity = InitialVelocity;
            acceleration = Acceleration;
            // Alternate messages drift in opposite horizontal directions; the static flag flips on
            // every construction, so it is shared by all messages.
            if (CheerMessageAnimation.changeHorizontalSpeed)
            {
                velocity.X = -velocity.X;
                acceleration.X = -acceleration.X;
            }
            CheerMessageAnimation.changeHorizontalSpeed = !CheerMessageAnimation.changeHorizontalSpeed;
        }
        #endregion
        #region Updates
        /// <summary>
        /// Starts the animation.
        /// </summary>
        public override void Start(GameTime gameTime)
        {
            base.Start(gameTime);
            // Scale and alpha start at zero so the message is invisible until the first Update.
            scale = 0.0f;
            alpha = 0;
        }

        /// <summary>
        /// Updates the animation.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Updates of position
            float elapsedTimeInMilliseconds = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // Velocity is updated before position, a semi-implicit Euler step in pixels per
            // millisecond.
            velocity.X += acceleration.X * elapsedTimeInMilliseconds;
            velocity.Y += acceleration.Y * elapsedTimeInMilliseconds;
            position.X += velocity.X * elapsedTimeInMilliseconds;
            position.Y += velocity.Y * elapsedTimeInMilliseconds;
            // Updates of scaling
            float elapsedTime = (float)(gameTime.TotalGameTime.TotalMilliseconds - startTime);
            // Scale grows from 0 to 1.0 in the first 10 ms and holds at 1.0 for the middle phase.
            // DecreaseStartTime equals AnimationTime, so the shrink branch only runs on the final
            // frame, where the division by zero yields NaN.
            if (elapsedTime <= CheerMessageAnimation.InflationTime)
            {
                scale = MathHelper.SmoothStep(CheerMessageAnimation.MinScaling, CheerMessageAnimation.MaxScaling,
                    elapsedTime / CheerMessageAnimation.InflationTime);
            }
            else if (elapsedTime >= CheerMessageAnimation.DecreaseStartTime)
            {
                scale = MathHelper.SmoothStep(CheerMessageAnimation.MaxScaling, CheerMessageAnimation.MinScaling,
                    (elapsedTime - CheerMessageAnimation.DecreaseStartTime) / (CheerMessageAnimation.AnimationTime - CheerMessageAnimation.DecreaseStartTime));
            }
            else
            {
                scale = 1.0f;
            }
            // Updates of alpha
            if (elapsedTime <= CheerMessageAnimation.AlphaInflationTime)
            {
                // Alpha fades in over 60 ms, holds at 1 until 400 ms, then falls linearly to 0 at
                // 1900 ms; at 1150 ms it is 0.5.
                this.alpha = MathHelper.SmoothStep(0.0f, 1.0f,
                    elapsedTime / CheerMessageAnimation.AlphaInflationTime);
            }
            else if (elapsedTime >= CheerMessageAnimation.AlphaDecreaseStartTime)
            {
                this.alpha = MathHelper.Lerp(1.0f, 0.0f,
                    (elapsedTime - CheerMessageAnimation.AlphaDecreaseStartTime) / (CheerMessageAnimation.AnimationTime - CheerMessageAnimation.AlphaDecreaseStartTime));
            }
            else
            {
                this.alpha = 1.0f;
            }
            // Update of font stepping
            this.fontStepping = MathHelper.SmoothStep(
                CheerMessageAnimation.InitialFontStepping, CheerMessageAnimation.FinalFontStepping,
                elapsedTime / CheerMessageAnimation.AnimationTime);

            // Stops once the full 1900 ms have passed since Start.
            if (gameTime.TotalGameTime.TotalMilliseconds - startTime >= CheerMessageAnimation.AnimationTime)
                Stop(gameTime);
        }
        #endregion
    }
}
