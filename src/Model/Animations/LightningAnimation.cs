using Selnozo.Source.Model.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// Represent a lightning animation
    /// </summary>
    public class LightningAnimation : BoardAnimation
    {
        #region Constants

        /// <summary>
        /// Lightning effect duration
        /// </summary>
        public const double LightningTime = 700.0;
        /// <summary>
        /// Lightning effect initial power
        /// </summary>
        private const float LightningLightSourcePower = 0.03f;
        /// <summary>
        /// Lightning light source delta power
        /// </summary>
        private const float LightningLightSourcePowerDelta = 0.02f;

        #endregion

        #region Data members

        /// <summary>
        /// Animation position
        /// </summary>
        private Vector2 startPosition;

        /// <summary>
        /// Lightning particle animation
        /// </summary>
        public static ParticleAnimation ParticleAnimation = null;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the animation position
        /// </summary>
        public Vector2 Position { get { return startPosition; } }
        /// <summary>
        /// Gets the elapsed time since the animation starts
        /// </summary>
        public double ElapsedTime { get; private set; }

        #endregion

        #region Construction / Destruction

        /// <summary>
        /// Initializes a new instance of the LightningAnimation class
        /// </summary>
        public LightningAnimation(Vector2 startPos)
        {
            startPosition = startPos;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Load particle engine content.
        /// </summary>
        public static void LoadContent()
        {
            // The particle animation is static and shared by every lightning instance, so this
            // must run before any Start or UpdateStatic call, or both will dereference null.
            ParticleAnimation = new ParticleAnimation();
            ParticleAnimation.ParticleEmmiters.Add(
                new ParticleTriggerModel(
                    "Flames",
                    "ParticleSystems/lightning_1",
                    BlendState.Additive));
            ParticleAnimation.ParticleEmmiters.Add(
                new ParticleTriggerModel(
                    "Small flames",
                    "ParticleSystems/lightning_2",
                    BlendState.Additive));
        }

        /// <summary>
        /// Starts the animation
        /// </summary>
        /// <param name="gameTime">The current gameTime</param>
        public override void Start(GameTime gameTime)
        {
            // The base start runs first so lightSources is ready before the column of lights is
            // added.
            base.Start(gameTime);

            ElapsedTime = 0.0;

            // Adds 16 lights stacked down a column 40 units apart, from y = 20 to y = 620, each
            // shifted 20 to the right of the start X.
            for (int i = 0; i < 16; i++)
            {
                lightSources.Add(new BoardLightSource(LightningLightSourcePower,
                  new Vector2(startPosition.X + 20.0f, i * 40 + 20)));
            }

            // Both emitters fire at the same point, 20 right and 320 down from the start position,
            // which is close to the middle of the light column.
            foreach (ParticleTriggerModel emitter in ParticleAnimation.ParticleEmmiters)
            {
                emitter.Emitter.Trigger(startPosition + new Vector2(20.0f, 320.0f));
            }
        }

        /// <summary>
        /// Updates the animation
        /// </summary>
        /// <param name="gameTime">The current gameTime</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            foreach (BoardLightSource item in lightSources)
            {
                // The power is drawn again every frame within [0.03, 0.05], which makes the light
                // flicker; it never builds up over time.
                item.LightSourcePower = LightningLightSourcePower +
                    SelnozoGame.RandomBetween(0.0f, LightningLightSourcePowerDelta);
            }

            // The animation stops on the first update after more than 700 ms have passed, so at a
            // low frame rate it can run slightly longer.
            ElapsedTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            if (ElapsedTime > LightningTime)
            {
                Stop(gameTime);
            }
        }

        /// <summary>
        /// Updates the animation
        /// </summary>
        /// <param name="gameTime">The current game time</param>
        public static void UpdateStatic(GameTime gameTime)
        {
            // Must be called once per frame whatever the number of active lightning animations,
            // because the particles outlive each animation.
            ParticleAnimation.Update(gameTime); 
        }

        #endregion
        
    }
}
