namespace Selnozo.Source.Utils
{
    /// <summary>
    /// Represents the thumbstick position.
    /// </summary>
    public enum ThumbstickSector
    {
        /// <summary>
        /// Right centered sector
        /// </summary>
        Right,
        /// <summary>
        /// Up-right sector
        /// </summary>
        UpRight,
        /// <summary>
        /// Up centered sector
        /// </summary>
        Up,
        /// <summary>
        /// Up-left sector
        /// </summary>
        UpLeft,
        /// <summary>
        /// Left centered sector
        /// </summary>
        Left,
        /// <summary>
        /// Down-left sector
        /// </summary>
        DownLeft,
        /// <summary>
        /// Down centered sector
        /// </summary>
        Down,
        /// <summary>
        /// Down-right sector
        /// </summary>
        DownRight
    }
}
