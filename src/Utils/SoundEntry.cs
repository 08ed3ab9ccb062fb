namespace Selnozo.Source.Utils
{
    /// <summary>
    /// Available sound ids
    /// </summary>
    public enum SoundEntry
    {
        /// <summary>
        /// Breaking marbles
        /// </summary>
        BreakMarbles,
        /// <summary>
        /// Droping marbles
        /// </summary>
        DropMarbles,
        /// <summary>
        /// Clear bonus award
        /// </summary>
        ClearBonus,
        /// <summary>
        /// Landing marbles
        /// </summary>
        LandMarbles,
        /// <summary>
        /// Bomb explosion
        /// </summary>
        BombExplosion,
        /// <summary>
        /// Lightning strike
        /// </summary>
        LightningBolt,
        /// <summary>
        /// Blocker breaker awarded
        /// </summary>
        BlockerBreaker,
        /// <summary>
        /// Joker awarded
        /// </summary>
        Joker,
        /// <summary>
        /// Color bomb awarded
        /// </summary>
        ColorBomb,
        /// <summary>
        /// Drill awarded
        /// </summary>
        Drill,
        /// <summary>
        /// Colorizer burl
        /// </summary>
        Colorizer,
        /// <summary>
        /// Tectonic charge awarder
        /// </summary>
        TectonicCharge,
        /// <summary>
        /// Powerup awarded
        /// </summary>
        PowerupAwarded,
        /// <summary>
        /// Next row added
        /// </summary>
        NextRowAdded,
        /// <summary>
        /// Level complete sound
        /// </summary>
        LevelComplete,
        /// <summary>
        /// Flying life sound
        /// </summary>
        FlyingLife,
        /// <summary>
        /// Life earned sound
        /// </summary>
        LifeEarned,
        /// <summary>
        /// Life used sound
        /// </summary>
        LifeUsed,
        /// <summary>
        /// Award unlocked sound
        /// </summary>
        AwardUnlocked,
        /// <summary>
        /// Game over loose sound
        /// </summary>    
        GameOverLoose,
        /// <summary>
        /// Menu navigation
        /// </summary>
        MenuNavigation,
        /// <summary>
        /// Menu select
        /// </summary>
        MenuSelect,
        /// <summary>
        /// Menu back
        /// </summary>
        MenuBack,
        /// <summary>
        /// Sound entries added without documentation; keep new values at the end, since the order
        /// fixes each entry's number.
        /// </summary>
        SwapMarbles,
        Stopper,
        GameOverWin,
        BoardFill
    }
}
