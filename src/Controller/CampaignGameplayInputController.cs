/*
 * Decides when campaign play accepts marble input. The drop, move and swap checks each give
 * permission only while the gameplay logic reports no running animation, so input is ignored while
 * one plays. Update adds nothing to the base update.
 */
using Microsoft.Xna.Framework;

using Selnozo.Source.Model.Engine;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Controller
{
    class CampaignGameplayInputController : GameplayInputController
    {
        public CampaignGameplayInputController(GamePlayLogic gameplay)
            : base(gameplay)
        {

        }

        public override void Update(InputState input, PlayerIndex? controllingPlayer, GameTime gameTime)
        {
            base.Update(input, controllingPlayer, gameTime);
        }

        /// <summary>
        /// Returning false whenever AnimationState is anything other than None keeps a drop from
        /// starting on top of a board animation.
        /// </summary>
        protected override bool CanDropMarble()
        {
            if (gameplayLogic.AnimationState != Animation.None)
            {
                return false;
            }

            return true;
        }

        protected override bool CanMoveMarble()
        {
            if (gameplayLogic.AnimationState != Animation.None)
            {
                return false;
            }

            return true;
        }

        protected override bool CanSwapMarble()
        {
            if (gameplayLogic.AnimationState != Animation.None)
            {
                return false;
            }

            return true;
        }
    }
}
