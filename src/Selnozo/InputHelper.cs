namespace Selnozo;

using Microsoft.Xna.Framework;

/// <summary>
/// Refreshes the shared static gamepad snapshot once per game update, so all readers see the same
/// state for that frame.
/// </summary>
public class InputHelper : GameComponent
{

    /// <summary>
    /// Static Gamepad snapshot of the current state of the gamepads
    /// </summary>
    public static GamePads GamePads = new GamePads();

    public InputHelper(Microsoft.Xna.Framework.Game game)
        : base(game)
    { }

    public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
    {
        base.Update(gameTime);

        GamePads.Update(this.Game);
    }
}
