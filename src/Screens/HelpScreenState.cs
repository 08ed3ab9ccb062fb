namespace Selnozo.Source.Screens
{
    /// <summary>
    /// Help screen state
    /// </summary>
    public enum HelpScreenState
    {
        /// <summary>
        /// Text scroll is stopped
        /// </summary>
        Idle,
        /// <summary>
        /// Text is scrolling up
        /// </summary>
        ScrollingUp,
        /// <summary>
        /// Text is scrolling down
        /// </summary>
        ScrollingDown
    }
}
