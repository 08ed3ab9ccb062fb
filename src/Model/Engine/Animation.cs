/*
 * Names the animations the engine tells apart: game start and level messages, board fill and
 * clear, falling and breaking, each powerup effect, life use, and an inactive game.
 */
namespace Selnozo.Source.Model.Engine
{
    public enum Animation
    {
        None,
        StartingGame,
        StartGameMessage,
        StartLevelMessage,
        LevelCompleteMessage,
        StageCompleteMessage,
        GameOverMessage,
        GameWinMessage,
        BoardFill,
        BoardClear,
        BoardDestroy,
        Falling,
        Breaking,
        Compacting,
        ExplodingBomb,
        Lightning,
        Tectonic,
        Colorizer,
        ColorBomb,
        Drill,
        BlockerBreaker,
        UsingLife,
        GameNotActive
    }
}
