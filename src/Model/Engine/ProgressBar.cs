using System;
using Microsoft.Xna.Framework;

namespace Selnozo.Source.Model.Engine
{
	/// <summary>
	/// Progress bar
	/// </summary>
	public class ProgressBar
	{
	#region Constants
		const float UpAnimationSpeed = 0.01f;
		const float DownAnimationSpeed = -0.04f;
		const float UpAnimationAcceleration = 0.00004f;
		const float DownAnimationAcceleration = -0.0001f;
	#endregion

	#region Members
		ProgressBarState state;
		float maxValue;
		float currentValue;
		float animationValue;
		float animationSpeed;
		float animationAcceleration;
	#endregion

	#region Properties
		/// <summary>
		/// Cursor position
		/// </summary>
		public float CurrentValue
		{
			get { return currentValue; }
		}

		/// <summary>
		/// Maximum position
		/// </summary>
		public float MaxValue
		{
			get { return maxValue; }
		}
	#endregion

	#region Constructor / Destructor
		/// <summary>
		/// Constructor
		/// </summary>
		public ProgressBar()
		{
			// The bar stays Idle until SetValue gives it a target.
			state = ProgressBarState.Idle;
		}
	#endregion

	#region Public Methods
		/// <summary>
		/// Reset progress bar
		/// </summary>
		/// <param name="maximumValue">New maximum value</param>
		public void Reset(float maximumValue)
		{
			// Reset jumps straight to 0 with no animation.
			maxValue = maximumValue;
			currentValue = 0.0f;
			state = ProgressBarState.Idle;
		}

		/// <summary>
		/// Set progress bar value
		/// </summary>
		/// <param name="newValue">New value</param>
		public void SetValue(float newValue)
		{
			//Check for max and min marks
			if (newValue > maxValue)
			{
				// Targets are clamped to the range 0 to maxValue.
				newValue = maxValue;
			}
			else if (newValue < 0.0f)
			{
				newValue = 0.0f;
			}
			//Check whether to increase progress bar value with animation or to reset without animation
			animationValue = newValue;
			if (animationValue > currentValue)
			{
				state = ProgressBarState.AnimatingUp;
				// Speed is in value per millisecond and grows each frame. For a 16 ms frame: speed
				// 0.01 + 0.00004 × 16 = 0.01064, so the bar moves by about 0.17.
				animationSpeed = UpAnimationSpeed;
				animationAcceleration = UpAnimationAcceleration;
			}
			else if (animationValue < currentValue)
			{
				state = ProgressBarState.AnimatingDown;
				// Going down starts four times faster than going up and accelerates more.
				animationSpeed = DownAnimationSpeed;
				animationAcceleration = DownAnimationAcceleration;
			}
			else
			{
				state = ProgressBarState.Idle;
			}
		}

		/// <summary>
		/// Update progress bar value based on its animation state
		/// </summary>
		/// <param name="gameTime"></param>
		public void Update(GameTime gameTime)
		{
			switch (state)
			{
				case ProgressBarState.AnimatingUp:
					animationSpeed += animationAcceleration * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
					currentValue += animationSpeed * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
					if (currentValue >= animationValue)
					{
						// Snaps to the target so the bar never overshoots, whatever the frame
						// length.
						currentValue = animationValue;
						state = ProgressBarState.Idle;
					}
					break;
				case ProgressBarState.AnimatingDown:
					animationSpeed += animationAcceleration * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
					currentValue += animationSpeed * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
					if (currentValue <= animationValue)
					{
						currentValue = animationValue;
						state = ProgressBarState.Idle;
					}
					break;
			}
		}
	#endregion
	}
}
