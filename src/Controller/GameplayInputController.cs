using Microsoft.Xna.Framework;
using Selnozo.Source.Utils;
using Selnozo.Source.Model.Engine;

namespace Selnozo.Source.Controller
{
    /// <summary>
    /// Class to stuff game logic into (HandleInput should go here).
    /// To be subclassed for several game modes like Casual, Arcade, Strategy etc.
    /// </summary>
    public class GameplayInputController
    {
        // Delay for starting key repetition
        const double InitialRepeatInterval = 310;
        /// <summary>
        /// Both intervals are in milliseconds. Unlike the menu, this timer adds up per-frame
        /// elapsed time instead of comparing absolute times.
        /// </summary>
        const double RepeatInterval = 90;

        protected GamePlayLogic gameplayLogic;

        // counters for key repetition
        double elapsedRepeatTime;
        double currentRepeatTime;

        public GameplayInputController(GamePlayLogic gameplay)
        {
            this.gameplayLogic = gameplay;
        }


        /// <summary>
        /// Main input handler that acts as a link between input data and game logic.
        /// </summary>
        public virtual void Update(InputState input, PlayerIndex? controllingPlayer, GameTime gameTime)
        {
            // By default every action is blocked; subclasses open them up through the Can* checks.
            bool pressDrop = input.IsFire(controllingPlayer);

            bool pressLeft = input.IsMoveMarbleLeft(controllingPlayer);
            bool pressLeftRepeatState = input.IsMoveMarbleLeftRepeat(controllingPlayer);
            bool pressRight = input.IsMoveMarbleRight(controllingPlayer);
            bool pressRightRepeat = input.IsMoveMarbleRightRepeat(controllingPlayer);

            bool pressSwap = input.IsSwap(controllingPlayer);
            bool pressPause = input.IsContinue(controllingPlayer);


            // Drop and swap are checked before movement, so both can happen in the same frame as a
            // move.
            if (pressDrop && CanDropMarble())
            {
                gameplayLogic.DropMarble(gameTime);
            }

            if (pressSwap && CanSwapMarble())
            {
                gameplayLogic.SwapCurrentAndNextMarbles();
            }


            if (CanMoveMarble())
            {
                if (pressLeft)
                {
                    gameplayLogic.MoveMarbleLeft();
                    // updating key press times for repetition
                    elapsedRepeatTime = 0;
                    // A fresh press resets the count to 0 and sets a 310 ms wait before the first
                    // repeat.
                    currentRepeatTime = InitialRepeatInterval;
                }
                else if (pressLeftRepeatState)
                {
                    // At 60 fps that adds 16.7 ms a frame, so the first repeat fires after about
                    // 19 frames and the ones after it every 6 frames.
                    elapsedRepeatTime += gameTime.ElapsedGameTime.TotalMilliseconds;

                    if (elapsedRepeatTime >= currentRepeatTime)
                    {
                        gameplayLogic.MoveMarbleLeft();

                        elapsedRepeatTime = 0;
                        currentRepeatTime = RepeatInterval;
                    }
                }
                else if (pressRight)
                {
                    gameplayLogic.MoveMarbleRight();

                    elapsedRepeatTime = 0;
                    currentRepeatTime = InitialRepeatInterval;
                }
                else if (pressRightRepeat)
                {
                    elapsedRepeatTime += gameTime.ElapsedGameTime.TotalMilliseconds;

                    if (elapsedRepeatTime >= currentRepeatTime)
                    {
                        gameplayLogic.MoveMarbleRight();

                        elapsedRepeatTime = 0;
                        currentRepeatTime = RepeatInterval;
                    }
                }
            }


            // Continue is checked even when CanMoveMarble is false.
            if (pressPause)
            {
                gameplayLogic.ContinueGameFlow(gameTime);
            }
        }

        /// <summary>
        /// Only the elapsed counter is reset. currentRepeatTime keeps its last value until the next
        /// fresh press.
        /// </summary>
        public void NewGame()
        {
            elapsedRepeatTime = 0;
        }

        /// <summary>
        /// Method to override by child classes; tells wheither marble could be currently dropped in particular game mode or not
        /// </summary>
        protected virtual bool CanDropMarble()
        {
            return false;
        }

        /// <summary>
        /// Method to override by child classes; tells wheither marble could be currently moved in particular game mode or not
        /// </summary>
        protected virtual bool CanMoveMarble()
        {
            return false;
        }


        /// <summary>
        /// Method to override by child classes; tells wheither next and current marble could be currently swapped in particular game mode or not
        /// </summary>
        protected virtual bool CanSwapMarble()
        {
            return false;
        }
    }
}
