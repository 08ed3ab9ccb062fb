namespace Selnozo
{
    /// <summary>
    /// Gamepad buttons
    /// </summary>
    public enum GamePadKey
    {
        /// <summary>
        /// The Start button
        /// </summary>
        Start,

        /// <summary>
        /// The Back button
        /// </summary>
        Back,

        /// <summary>
        /// The A button
        /// </summary>
        A,

        /// <summary>
        /// The B button
        /// </summary>
        B,

        /// <summary>
        /// The X button
        /// </summary>
        X,

        /// <summary>
        /// The Y button
        /// </summary>
        Y,

        /// <summary>
        /// The dpad Up button
        /// </summary>
        Up,

        /// <summary>
        /// The dpad Down button
        /// </summary>
        Down,

        /// <summary>
        /// The dpad Left button
        /// </summary>
        Left,

        /// <summary>
        /// The dpad Right button
        /// </summary>
        Right,
    }
}
