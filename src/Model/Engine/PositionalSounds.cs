using Microsoft.Xna.Framework;
using Selnozo.Source.Utils;

// This calculates positional sound data for SoundEffects.

namespace Selnozo.Source.Model.Engine
{
    /// <summary>
    /// Method convert position on a screen into a sound pan data needed to playback positional sounds. 
    /// </summary>
    public static class PositionalSounds
    {
        /// <summary>
        /// Marble pans span -0.4..+0.4, and screen pans span -0.8..+0.8.
        /// </summary>
        private const float MarbleSoundPanRange = 0.4f;
        private const float ScreenSpaceSoundPanRange = 0.8f;

        /// <summary>
        /// Converts game marble board element coordinates into sound pan
        /// </summary>
        public static float MarblePositionToSoundPanPosition(Marble marble)
        {
            // Board column divided by 12. Column 0 gives -0.4, column 6 gives 0, and column 12
            // gives +0.4.
            float xPercent = ((float)marble.BoardPosition.X) / 12f;
            return xPercent * ScreenSpaceSoundPanRange - MarbleSoundPanRange;
        }

        /// <summary>
        /// Converts screen coordinates into sound pan range
        /// </summary>
        public static float ScreenPositionToSoundPanPosition(Vector2 position)
        {
            // A 1280-wide screen. X=0 gives -0.8, X=640 gives 0, and X=1280 gives +0.8. Positions
            // off screen go past that range.
            float xPercent = (position.X) / 1280;
            return xPercent * ScreenSpaceSoundPanRange * 2 - ScreenSpaceSoundPanRange;
        }
    }
}
