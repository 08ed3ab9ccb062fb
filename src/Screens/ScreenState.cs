namespace Selnozo.Source.Screens
{
    /// <summary>
    /// Possible screen states
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// Screen is transitioning on when pushed in screens stack
        /// </summary>
        TransitionOn,
        /// <summary>
        /// Screen is activated on the top of the screens stack
        /// </summary>
        Active,
        /// <summary>
        /// Screen is transitioning off before been popped from the screens stack
        /// </summary>
        TransitionOff,
        /// <summary>
        /// Screen is hidden
        /// </summary>
        Hidden
    }
}
