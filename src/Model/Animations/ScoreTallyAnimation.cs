using Microsoft.Xna.Framework;

namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// Represents a score tally animation
    /// </summary>
    public class ScoreTallyAnimation
    {
        #region Constants

        /// <summary>
        /// Score tally time
        /// </summary>
        private const double ScoreTallyTime = 600.0;
        /// <summary>
        /// The shown value is refreshed at most once every 20 ms, so the count moves in steps
        /// instead of on every frame.
        /// </summary>
        private const double ScoreStepTime = 20.0;

        #endregion

        #region Data members

        /// <summary>
        /// Indicates whether the score tally animation is already started
        /// </summary>
        private bool isStarted;
        /// <summary>
        /// Elapsed time since starting the animation
        /// </summary>
        private double elapsedTime;
        /// <summary>
        /// Elapsed time since the last step of the animation
        /// </summary>
        private double elapsedStepTime;
        /// <summary>
        /// Initial value
        /// </summary>
        private int startPosition;
        /// <summary>
        /// Current value
        /// </summary>
        private int currentPosition;
        /// <summary>
        /// Animation delta
        /// </summary>
        private int delta;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the current position
        /// </summary>
        public int CurrentPosition { get { return currentPosition; } }
        /// <summary>
        /// Gets whether the animation is started
        /// </summary>
        public bool Started { get { return isStarted; } }

        #endregion

        #region Construction / Destruction

        /// <summary>
        /// Initializes a new instance of the ScoreTallyAnimation class
        /// </summary>
        public ScoreTallyAnimation()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Start the animation
        /// </summary>
        /// <param name="start">The starting position</param>
        /// <param name="startDelta">Total difference value</param>
        public void Start(int start, int startDelta)
        {
            // Calling Start again while running restarts from the new value and drops all progress
            // so far.
            startPosition = start;
            delta = startDelta;
            currentPosition = startPosition;
            elapsedTime = 0.0;
            elapsedStepTime = 0.0;
            isStarted = true;
        }

        /// <summary>
        /// Update the animation
        /// </summary>
        /// <param name="gameTime">The current game time</param>
        public void Update(GameTime gameTime)
        {
            if (isStarted)
            {
                elapsedTime += gameTime.ElapsedGameTime.TotalMilliseconds;
                elapsedStepTime += gameTime.ElapsedGameTime.TotalMilliseconds;
                if (elapsedStepTime >= ScoreStepTime)
                {                    
                    // The value is linear in time, for example start 100, delta 300, 300 ms
                    // elapsed gives 100 + 300*300/600 = 250. A negative delta counts down.
                    currentPosition = startPosition + 
                        (int)(delta * elapsedTime / ScoreTallyTime);
                    elapsedStepTime = 0.0;
                }
                // The last refresh happens at a 20 ms step boundary and is not clamped, so the
                // final value can land slightly below or above start + delta.
                if (elapsedTime >= ScoreTallyTime)
                {
                    isStarted = false;
                }
            }
        }

        #endregion
    }
}
