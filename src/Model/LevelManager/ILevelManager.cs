/*
 * Contract for level logic: reset to an optional stage; generate board, falling and powerup
 * marbles; and report fill parameters, shift speed and link percent, with Update taking the game
 * time.
 */
using Selnozo.Source.Model.Engine;
using Microsoft.Xna.Framework;

namespace Selnozo.Source.Model.LevelManager
{
    public interface ILevelManager
    {
        void Reset(int? stage);
        BoardFillParameters GetBoardFillParameters();
        Marble GenerateBoardMarble();
        void GenerateFallingMarble(int boardFillPercent,
            out Marble marble1, out Marble marble2);
        Marble GeneratePowerup(int combo, int numberOfBlockersOnGameBoard);
        bool CanAwardPowerup(int combo);
        float GetBoardShiftSpeed(int fillPercent, int brokenMarbles);
        int GetLinkPercent();
        void Update(GameTime gameTime);
    }
}
