/*
 * Base class for animations tied to the game board. Start sets the started flag and records the
 * start time as total game milliseconds. Subclasses compare the current time with that start time
 * in their Update overrides and call Stop when they are done. Stop clears the flag and raises
 * Stopped, passing the game time at which the animation stopped.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// Basic animation that has any relation to a game board.
    /// </summary>
    public class BoardAnimation
    {
        /// <summary>
        /// The getter returns this same list object, so callers that add to LightSources change the
        /// light sources of this animation.
        /// </summary>
        protected List<BoardLightSource> lightSources = new List<BoardLightSource>();
        protected bool isStarted = false;
        /// <summary>
        /// Total game milliseconds at the last Start; subclasses subtract it from the current total
        /// time to get the elapsed time.
        /// </summary>
        protected double startTime = 0;

        public bool Started { get { return isStarted; } }

        public List<BoardLightSource> LightSources { get { return lightSources; } }

        public virtual void Start(GameTime gameTime)
        {
            isStarted = true;
            startTime = gameTime.TotalGameTime.TotalMilliseconds;
        }

        public virtual void Stop(GameTime gameTime)
        {
            isStarted = false;
            // The flag is cleared before the event is raised, so handlers already see Started as
            // false.
            RaiseStoppedEvent(new AnimationStoppedEventArgs(gameTime));
        }

        /// <summary>
        /// Current animation can be stopped or continued. Use isStarted flag.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        { 
        }

        protected virtual void RaiseStoppedEvent(AnimationStoppedEventArgs e)
        {
            // Copying to a local makes the null check and the call use the same delegate, even if
            // a handler unsubscribes in between.
            EventHandler<AnimationStoppedEventArgs> temp = Stopped;

            if (temp != null)
                temp(this, e);
        }

        public event EventHandler<AnimationStoppedEventArgs> Stopped;
    }
}
