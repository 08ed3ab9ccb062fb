namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// Destry animation item state
    /// </summary>
    public enum BoardDestroyAnimationItemState
    {
        /// <summary>
        /// The animation is not running
        /// </summary>
        Idle,
        /// <summary>
        /// The animation has been started
        /// </summary>
        Started,
        /// <summary>
        /// The animation has been finished
        /// </summary>
        Finished
    }
}
