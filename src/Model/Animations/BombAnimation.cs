/*
 * Runs an 800 ms bomb effect on the board and fires a shared set of debris particle emitters at
 * the bomb's start position. LoadContent must run first, because it builds the static
 * ParticleAnimation that Start triggers and UpdateStatic advances, and every instance shares those
 * four emitters. Start records the start time through the base class and triggers each emitter.
 * Update measures the time since that start and stops the animation once it passes BombTime.
 * UpdateStatic advances the particles apart from any instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Selnozo.Source.Model.Animations
{
    public class BombAnimation : BoardAnimation
    {
        /// <summary>
        /// Duration in milliseconds, compared against the millisecond difference computed in
        /// Update.
        /// </summary>
        public const double BombTime = 800;
        public const float BombLightSourcePower = 1.3f;

        public const float MinShakeAmplitude = 8f;
        public const float MaxShakeAmplitude = 12f;

        /// <summary>
        /// Shared by all bombs and null until LoadContent runs, so Start or UpdateStatic called
        /// earlier would dereference null.
        /// </summary>
        public static ParticleAnimation ParticleAnimation;

        private Vector2 startPosition;

        public Vector2 Position
        {
            get { return startPosition; }
        }

        public double ElapsedTime
        {
            get;
            private set;
        }

        public BombAnimation(Vector2 startPos)
        {
            startPosition = startPos;
        }

        /// <summary>
        /// You MUST call loadContent before using the animation
        /// </summary>
        public static void LoadContent()
        {
            ParticleAnimation = new ParticleAnimation();

            ParticleAnimation.ParticleEmmiters.Add(
                new ParticleTriggerModel(
                "Debris1",
                "ParticleSystems/bomb_debris_1",
                BlendState.Additive
                ));
            ParticleAnimation.ParticleEmmiters.Add(
                new ParticleTriggerModel(
                "Debris2",
                "ParticleSystems/bomb_debris_2",
                BlendState.AlphaBlend
                ));
            ParticleAnimation.ParticleEmmiters.Add(
                new ParticleTriggerModel(
                "Debris3",
                "ParticleSystems/bomb_debris_3",
                BlendState.Additive
                ));
            ParticleAnimation.ParticleEmmiters.Add(
                new ParticleTriggerModel(
                "Debris4",
                "ParticleSystems/bomb_debris_4",
                BlendState.AlphaBlend
                ));
        }

        /// <summary>
        /// Attempts to start the animation.  If the animtion is already animating it returns without affect
        /// </summary>
        public override void Start(GameTime gameTime)
        {
            base.Start(gameTime);

            foreach (ParticleTriggerModel p in ParticleAnimation.ParticleEmmiters)
            {
                // Every registered emitter fires at the same stored position, so all debris layers
                // start from one point.
                p.Emitter.Trigger(startPosition);
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Check how much time has past since the animation has started
            base.Update(gameTime);
            // For example, a start at 1000 ms and a current total of 1801 ms give 801, which
            // exceeds 800 and stops the animation; exactly 800 does not stop it.
            ElapsedTime = gameTime.TotalGameTime.TotalMilliseconds - startTime;

            // If enough time has past, stop the animation
            if (ElapsedTime > BombTime)
                Stop(gameTime);
        }

        public static void UpdateStatic(GameTime gameTime)
        {
            ParticleAnimation.Update(gameTime);
        }
    }
}
