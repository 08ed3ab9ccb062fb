/*
 * Animates an object flying along a bowed path from a start point to an end point, with a light
 * source, a panned sound and particle bursts along the way. Start builds two time-keyed curves,
 * one per axis, whose duration grows with the distance, sets their tangents and registers the
 * light. Update then evaluates the curves from the time since Start, moves the light and the sound
 * pan, triggers the particle emitters at an interval and stops once the path time has passed. The
 * particle animation is static and shared by every instance, so LoadContent must run first, and
 * UpdateStatic advances it once for all flights.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Selnozo.Source.Utils;
using Selnozo.Source.View;
using Selnozo.Source.Model.Engine;

namespace Selnozo.Source.Model.Animations
{
	public class FlyingLifeAnimation : BoardAnimation
	{
		#region Fields

		/// <summary>
		/// Base flight time in milliseconds for a path 430 units long; Start scales it linearly
		/// with the real distance.
		/// </summary>
		public const float AnimationTime = 900.0f;

		private const float AnimationLightSourcePower = 0.5f;

		/// <summary>
		/// Milliseconds between particle bursts; Start also adds it once to the total duration.
		/// </summary>
		public const float ParticleTriggerInterval = 50.0f;

		private Vector2 startPosition;
		private Vector2 endPosition;

		private Vector2 position;

		/// <summary>
		/// Per-axis curves keyed by milliseconds since Start; they stay empty until Start fills
		/// them, so Update and EstimatePosition depend on Start having run.
		/// </summary>
		public Curve pathX = new Curve();
		public Curve pathY = new Curve();

		private float elapsedTime;
		private float elapsedTriggerTime;
		private float totalAnimationTime;

		private BoardLightSource lightSource;

		/// <summary>
		/// Shared by all instances and created only in LoadContent; Update and UpdateStatic both
		/// dereference it.
		/// </summary>
		public static ParticleAnimation ParticleAnimation;

		private SoundEffectInstance flyingSoundInstance;
        
		#endregion

		#region Properties

		public Vector2 Position
		{
			get { return position; }
		}

		public Vector2 EndPosition
		{
			get { return endPosition; }
		}

		public float ElapsedTime
		{
			get { return elapsedTime; }
		}

		#endregion

		#region Initialization

		public FlyingLifeAnimation(Vector2 startPos, Vector2 endPos) : base()
		{
			startPosition = startPos;
			endPosition = endPos;
		}

		#endregion

		#region Load Content

		public static void LoadContent()
		{
			ParticleAnimation = new ParticleAnimation();

			ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("Tail", "ParticleSystems/flying_life_1", BlendState.Additive));
			ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("Stars", "ParticleSystems/flying_life_2", BlendState.Additive));
			ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("Snowfall", "ParticleSystems/flying_life_3", BlendState.AlphaBlend));
		}

		#endregion

		#region Start, Stop and Update

		public override void Start(GameTime gameTime)
		{
			base.Start(gameTime);

			position = startPosition;

			elapsedTime = 0;
			elapsedTriggerTime = 0;

			lightSource = new BoardLightSource(AnimationLightSourcePower, startPosition);

			this.lightSources.Add(lightSource);

			// Unit vector from start to end, turned a quarter turn below to (Y, -X) so the path
			// bows sideways off the straight line.
			Vector2 direction = endPosition - startPosition;
			direction.Normalize();

			float aux = -direction.X;
			direction.X = direction.Y;
			direction.Y = aux;

			float pathLenght = Vector2.Distance(startPosition, endPosition);

			// Side offsets scale with the distance: for a 430-unit path the midpoint lies about
			// 64.9 off the straight line and the quarter points about 43.4.
			Vector2 curveHighPoint = direction * pathLenght * .151f;
			Vector2 curveLowPoint = direction * pathLenght * .101f;

			// adjust the animation lenght to the pathLenght
            this.totalAnimationTime = AnimationTime * pathLenght / 430f
                + ParticleTriggerInterval;

			// Five keys at 0, 25, 50, 75 and 100 percent of the duration give a symmetric arc that
			// begins and ends exactly on the endpoints. Example: a 215-unit path lasts 900 × 215 /
			// 430 + 50 = 500 ms, so the keys fall at 0, 125, 250, 375 and 500 ms.
			AddPathCurvePoint(0, this.totalAnimationTime, Vector2.Zero);
			AddPathCurvePoint(.25f, this.totalAnimationTime, curveLowPoint);
			AddPathCurvePoint(.5f, this.totalAnimationTime, curveHighPoint);
			AddPathCurvePoint(.75f, this.totalAnimationTime, curveLowPoint);
			AddPathCurvePoint(1, this.totalAnimationTime, Vector2.Zero);

			// Tangents are set only after all five keys exist, because each key's tangent reads
			// its neighbours.
			SetTangents();

			// The returned instance is kept so Update can re-pan it as the object moves.
			flyingSoundInstance = Sound.Play(SoundEntry.FlyingLife, PositionalSounds.ScreenPositionToSoundPanPosition(position));
		}

		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);

			// Measured from the absolute start time rather than summed per frame, so the position
			// stays tied to the curves' time axis.
			elapsedTime = (float) (gameTime.TotalGameTime.TotalMilliseconds - this.startTime);
			elapsedTriggerTime += (float) gameTime.ElapsedGameTime.TotalMilliseconds;

			position.X = pathX.Evaluate(elapsedTime);
			position.Y = pathY.Evaluate(elapsedTime);

			// The light goes to the curve position and is then shifted into coordinates relative
			// to the gameplay area's left and top edges.
			this.lightSource.LightSourcePosition = position;

            this.lightSource.LightSourcePosition.X -= GamePlayRenderer.LeftEdge;
            this.lightSource.LightSourcePosition.Y -= GamePlayRenderer.TopEdge;

			// Re-pans only when Play returned an instance.
			if (this.flyingSoundInstance != null)
			{
				this.flyingSoundInstance.Pan = PositionalSounds.ScreenPositionToSoundPanPosition(position);
			}

			// The counter resets to zero instead of subtracting the interval, so overshoot is
			// dropped; at a steady 16.7 ms per frame a burst fires every third frame.
			if (elapsedTriggerTime >= ParticleTriggerInterval)
			{
				foreach (ParticleTriggerModel emmiter in ParticleAnimation.ParticleEmmiters)
				{
					emmiter.Emitter.Trigger(position);
				}

				elapsedTriggerTime = 0f;
			}

			if (elapsedTime >= this.totalAnimationTime)
			{
				this.Stop(gameTime);
			}
		}

		/// <summary>
		/// Advances the shared particles; call it once per frame, however many flights exist.
		/// </summary>
		public static void UpdateStatic(GameTime gameTime)
		{
			ParticleAnimation.Update(gameTime);
		}

		#endregion
        
		#region Auxiliar methods

		/// <summary>
		/// Evaluates the same curves at any time in milliseconds; meaningful only after Start has
		/// added the keys.
		/// </summary>
		public Vector2 EstimatePosition(float estmateTime)
		{
			return new Vector2(pathX.Evaluate(estmateTime), pathY.Evaluate(estmateTime));
		}

		/// <summary>
		/// Adds one key per axis at amount × duration whose value is the straight-line point at
		/// that fraction plus the side offset.
		/// </summary>
		private void AddPathCurvePoint(float amount, float totalAnimationTime, Vector2 offset)
		{
			this.pathX.Keys.Add(new CurveKey(amount * totalAnimationTime, offset.X + MathHelper.Lerp(this.startPosition.X, this.endPosition.X, amount)));
			this.pathY.Keys.Add(new CurveKey(amount * totalAnimationTime, offset.Y + MathHelper.Lerp(this.startPosition.Y, this.endPosition.Y, amount)));
		}

		public void SetTangents()
		{
			CurveKey prev, next, cur;
			// set the x and y curves keys
			for (int i = 0; i < this.pathX.Keys.Count; ++i)
			{
				// Neighbours are clamped at the ends: the first key uses itself as its previous
				// key and the last uses itself as its next.
				int prevIndex = i - 1;
				if (prevIndex < 0) prevIndex = i;
				int nextIndex = i + 1;
				if (nextIndex == this.pathX.Keys.Count) nextIndex = i;
				prev = this.pathX.Keys[prevIndex];
				next = this.pathX.Keys[nextIndex];
				cur = this.pathX.Keys[i];
				// Both axes share the same key times, so the same indices serve pathX and pathY.
				SetCurveKeyTangent(ref prev, ref cur, ref next);
				this.pathX.Keys[i] = cur;
				prev = this.pathY.Keys[prevIndex];
				next = this.pathY.Keys[nextIndex];
				cur = this.pathY.Keys[i];
				SetCurveKeyTangent(ref prev, ref cur, ref next);
				this.pathY.Keys[i] = cur;
			}
		}

		private static void SetCurveKeyTangent(ref CurveKey prev, ref CurveKey cur, ref CurveKey next)
		{
			// The two points are at the same height, so we don't need to
			// stretch the tangent vector.
			float dt = next.Position - prev.Position;
			// dv spans from the previous key to the next one, so the current key's tangent follows
			// the chord across it.
			float dv = next.Value - prev.Value;

			if (Math.Abs(dv) < float.Epsilon)
			{
				cur.TangentIn = 0.0f;
				cur.TangentOut = 0.0f;
				return;
			}

			// Since we have a Hermite spline and our control points aren't
			// evenly spaced, we need to calculate a weighted tangent.
			// The spline calculations assume that the control points are
			// evenly spaced, so leaving an uncalculated tangent would
			// sometimes result in a faster speed between the first and second
			// points than intended.
			cur.TangentIn = dv * (cur.Position - prev.Position) / dt;
			// With evenly spaced keys an inner key gets dv × 0.5 on both sides; an end key has one
			// zero-length side, so the first gets TangentIn 0 and TangentOut dv, and the last gets
			// TangentIn dv and TangentOut 0.
			cur.TangentOut = dv * (next.Position - cur.Position) / dt;
		}

		#endregion
	}
}
