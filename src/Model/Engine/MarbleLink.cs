namespace Selnozo.Source.Model.Engine
{
    /// <summary>
    /// Defines a link
    /// </summary>
    public enum MarbleLink
    {
        /// <summary>
        /// Left link
        /// </summary>
        LeftLink = 0,
        /// <summary>
        /// Right link
        /// </summary>
        RightLink = 1,
        /// <summary>
        /// Top link
        /// </summary>
        TopLink = 2,
        /// <summary>
        /// Bottom link
        /// </summary>
        BottomLink = 3,
        /// <summary>
        /// No link
        /// </summary>
        NoLink = 4
    }
}
