/*
 * Keeps one GamePadHelper for each of the four player indices. Update passes the game to every
 * helper in array order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Selnozo
{
    public class GamePads
    {
        private GamePadHelper[] gamePads = { new GamePadHelper(PlayerIndex.One), 
                                             new GamePadHelper(PlayerIndex.Two),
                                             new GamePadHelper(PlayerIndex.Three), 
                                             new GamePadHelper(PlayerIndex.Four) };

        public GamePadHelper this[PlayerIndex player]
        {
            // PlayerIndex One to Four cast to 0 to 3, which matches the order the helpers are
            // created in.
            get { return gamePads[(int)player]; }
        }

        public void Update(Game game)
        {
            foreach (var gamePad in gamePads)
                gamePad.Update(game);
        }
    }
}
