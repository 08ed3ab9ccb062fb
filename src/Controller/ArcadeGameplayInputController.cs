using Microsoft.Xna.Framework;
using Selnozo.Source.Model.HighScores;
using Selnozo.Source.Utils;
using Selnozo.Source.Model.Engine;

namespace Selnozo.Source.Controller
{
    /// <summary>
    /// Child class of the input controller for the arcade game
    /// which controls what actions could be done in various animation states
    /// </summary>
    class ArcadeGameplayInputController : GameplayInputController
    {
        #region Initialization

        /// <summary>
        /// Standard constructor for an arcade game.
        /// </summary>
        public ArcadeGameplayInputController(GamePlayLogic gameplay)
            : base(gameplay)
        {
        }

        #endregion

        #region Update and Draw


        protected override bool CanDropMarble()
        {
            // A drop is allowed only while the marble is in the Falling animation.
            if ((gameplayLogic.AnimationState != Animation.Falling))
                return false;
            return true;
        }

        protected override bool CanMoveMarble()
        {
            // Moving is allowed only with no animation or while Falling.
            if ((gameplayLogic.AnimationState != Animation.None)
                && (gameplayLogic.AnimationState != Animation.Falling))
                return false;
            return true;
        }

        protected override bool CanSwapMarble()
        {
            // Uses the same rule as moving: swapping is allowed only with no animation or while
            // Falling.
            if ((gameplayLogic.AnimationState != Animation.None)
                && (gameplayLogic.AnimationState != Animation.Falling))
                return false;
            return true;
        }
        #endregion

    }
}
