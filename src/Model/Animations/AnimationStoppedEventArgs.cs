using System;
using Microsoft.Xna.Framework;

namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// Carries the game time at which an animation stopped, for handlers of the stop event.
    /// </summary>
    public class AnimationStoppedEventArgs : EventArgs
    {

        /// <summary>
        /// The game time at which the animation stopped.
        /// </summary>
        public GameTime StopTime;

        /// <summary>
        /// Creates a new AnimationStoppedEventArguments instance.
        /// </summary>
        /// <param name="gameTime">Valid game time.</param>
        public AnimationStoppedEventArgs(GameTime gameTime)
        {
            this.StopTime = gameTime;
        }

    }
}
