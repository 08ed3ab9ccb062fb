namespace Selnozo.Source.Model.Engine
{
    /// <summary>
    /// The kind of a marble: a plain coloured marble, a life marble, a power-up or a blocker.
    /// The renderer, Marble.Update and the landing logic of GamePlayLogic switch on it.
    /// </summary>
    public enum MarbleType
    {
        Regular,
        LifeRestore,
        Joker,
        Bomb,
        Stopper,
        ColorBomb,
        Colorizer,
        Lightning,
        TectonicCharge,
        Drill,
        BlockerBreaker,
        Blocker,
        /// <summary>
        /// A marble that keeps its type when the board is reset to regular marbles.
        /// </summary>
        Locked
    }
}
