namespace Selnozo.Source.Model.Engine
{
    /// <summary>
    /// Represents the type of the game
    /// </summary>
    public enum GameMode
    {
        /// <summary>
        /// Campaign level-based game mode
        /// </summary>
        Campaign = 0,
        /// <summary>
        /// Arcade timed game mode
        /// </summary>
        Arcade = 1,
        /// <summary>
        /// Strategy mode
        /// </summary>
        Strategy = 2,
        /// <summary>
        /// Head to head mode
        /// </summary>
        HeadToHead = 3 
    }
}
