namespace Selnozo.Source.Model.Engine
{
    /// <summary>
    /// Animation state of the progress bar.
    /// </summary>
    public enum ProgressBarState
    {
        /// <summary>
        /// Progress bar is not animated.
        /// </summary>
        Idle,
        /// <summary>
        /// Progress bar is animated moving up.
        /// </summary>
        AnimatingUp,
        /// <summary>
        /// Progress bar is animated moving down.
        /// </summary>
        AnimatingDown,
    }
}
