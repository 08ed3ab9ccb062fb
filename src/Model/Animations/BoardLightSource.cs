using Microsoft.Xna.Framework;

namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// Defines the source of the light for the board.
    /// </summary>
    public class BoardLightSource
    {
        /// <summary>
        /// Current power of the light. The power is in the 0.0f - 1.0f range.
        /// </summary>
        public float LightSourcePower;
        /// <summary>
        /// Current position of the light. The position is in board space.
        /// </summary>
        public Vector2 LightSourcePosition;
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public BoardLightSource(float power, Vector2 position)
        {
            // Power is meant to stay within 0.0 to 1.0 and position is in board space; the
            // constructor does not clamp either.
            this.LightSourcePower = power;
            this.LightSourcePosition = position;
        }
    }
}
