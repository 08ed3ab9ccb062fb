using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Selnozo.Source.Model.Animations
{
	/// <summary>
	/// Tectonic animation
	/// </summary>
	public class TectonicAnimation : BoardAnimation
	{
	#region Constants
		/// <summary>
		/// Duration in milliseconds. Update stops the animation once ElapsedTime passes this.
		/// </summary>
		public const double ExplosionTime = 700;
		public const float ParticleTriggerInterval = 50;
		const float TectonicLightSourcePower = 0.03f;
		const float TectonicLightSourcePowerDelta = 0.02f;
	#endregion

	#region Members
		/// <summary>
		/// Shared by every instance. LoadContent must run before Start or UpdateStatic.
		/// </summary>
		public static ParticleAnimation ParticleAnimation;
		Vector2 startPosition;
	#endregion

	#region Properties
		/// <summary>
		/// Screen position
		/// </summary>
		public Vector2 Position
		{
			get { return startPosition; }
		}

		/// <summary>
		/// World elapsed time
		/// </summary>
		public double ElapsedTime
		{
			get;
			private set;
		}
	#endregion

	#region Constructor / Destructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="startPos">Start Position</param>
		public TectonicAnimation(Vector2 startPos)
		{
			startPosition = startPos;
		}
	#endregion

	#region Public methods
		/// <summary>
		/// Static load content
		/// </summary>
		public static void LoadContent()
		{
			//Create particle systems animations
			ParticleAnimation = new ParticleAnimation();
			//Flames
			ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("Flames", "ParticleSystems/tectonic_1", BlendState.Additive));
			//Small flames
			ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("Small flames", "ParticleSystems/tectonic_2", BlendState.Additive));
		}

		/// <summary>
		/// Start callback
		/// </summary>
		/// <param name="gameTime"></param>
		public override void Start(GameTime gameTime)
		{
			base.Start(gameTime);
			ElapsedTime = 0;
			//Add light sources to board
			for (int i = 0; i < 12; ++i)
			{
				// Twelve lights 40 px apart at x = 20, 60, ... 460, each 20 px below
				// startPosition.Y.
				lightSources.Add(new BoardLightSource(TectonicLightSourcePower, new Vector2(i * 40 + 20, startPosition.Y + 20)));
			}
			//Trigger particle emmiters
			for (int i = 0; i < ParticleAnimation.ParticleEmmiters.Count; i++)
			{
				//Set position for emmiter
				ParticleAnimation.ParticleEmmiters[i].Emitter.Trigger(startPosition + (new Vector2(240, 0)));
			}
		}

		/// <summary>
		/// Update callback
		/// </summary>
		/// <param name="gameTime"></param>
		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
			ElapsedTime += gameTime.ElapsedGameTime.TotalMilliseconds;
			//Update light sources
			foreach (BoardLightSource lightSource in lightSources)
			{
				// Flicker: each frame the power is a random value between 0.03 and 0.05.
				lightSource.LightSourcePower = TectonicLightSourcePower + SelnozoGame.RandomBetween(0, TectonicLightSourcePowerDelta);
			}
			if (ElapsedTime > ExplosionTime)
			{
				Stop(gameTime);
			}
		}

		/// <summary>
		/// Update static animation
		/// </summary>
		/// <param name="gameTime"></param>
		public static void UpdateStatic(GameTime gameTime)
		{
			ParticleAnimation.Update(gameTime);
		}
	#endregion
	}
}
