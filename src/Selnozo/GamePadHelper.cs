namespace Selnozo;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// Keeps the snapshot of one player's gamepad, refreshed once per game update by GamePads.
/// </summary>
public class GamePadHelper
{
    private readonly PlayerIndex playerIndex;
    private GamePadState state;

    public GamePadHelper(PlayerIndex playerIndex)
    {
        this.playerIndex = playerIndex;
    }

    /// <summary>
    /// Reads the pad's current state; the game is passed so that every helper is refreshed in
    /// the same update.
    /// </summary>
    public void Update(Game game)
    {
        this.state = GamePad.GetState(this.playerIndex);
    }
}
