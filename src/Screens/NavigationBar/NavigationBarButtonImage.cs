namespace Selnozo.Source.Screens.NavigationBar
{
    /// <summary>
    /// Available navigation bar button images
    /// </summary>
    public enum NavigationBarButtonImage
    {
        /// <summary>
        /// Image A
        /// </summary>
        ImageA,
        /// <summary>
        /// Image B
        /// </summary>
        ImageB,
        /// <summary>
        /// Image X
        /// </summary>
        ImageX,
        /// <summary>
        /// Image Y
        /// </summary>
        ImageY,
        /// <summary>
        /// Max usable image
        /// </summary>
        MaxImage
    }
}
