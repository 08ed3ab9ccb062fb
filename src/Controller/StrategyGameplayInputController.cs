/*
 * Allows dropping, moving or swapping a marble only while the gameplay logic reports no running
 * animation. All three checks test the same condition, so every one of them is blocked at once
 * whenever any animation plays.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Selnozo.Source.Utils;
using Selnozo.Source.Model.Engine;

namespace Selnozo.Source.Controller
{
	/// <summary>
	/// Game Play Input Controller - Strategy 
	/// They can just switch when they please
	/// </summary>
	internal class StrategyGameplayInputController : GameplayInputController
	{
		public StrategyGameplayInputController( GamePlayLogic gameplay ) : base( gameplay ) 
		{ 
		
		}
		
		/// <summary>
		/// Any animation state other than Animation.None makes this false.
		/// </summary>
		protected override bool CanDropMarble()
		{
			if ( gameplayLogic.AnimationState != Animation.None  )
			{
				return false;
			}

			return true;
		}

		protected override bool CanMoveMarble()
		{
			if ( gameplayLogic.AnimationState != Animation.None )
			{
				return false;
			}

			return true;
		}

		protected override bool CanSwapMarble()
		{
			if ( gameplayLogic.AnimationState != Animation.None )
			{
				return false;
			}

			return true;
		}
	}
}
