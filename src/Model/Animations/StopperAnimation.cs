/*
 * A short particle burst at a fixed point on the board. LoadContent must run before any Start,
 * because it creates the static particle set that every instance shares. Start fires each emitter
 * in that set at the stored position. Update stops the instance once more than 800 ms have passed
 * since Start. The particles themselves are advanced by UpdateStatic, not by the per-instance
 * Update, so a stopped instance does not halt its particles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

//! Namespace contains all types that are related to animation. 
namespace Selnozo.Source.Model.Animations
{
    public class StopperAnimation : BoardAnimation
    {
        /// <summary>
        /// Lifetime in milliseconds; an instance started at total time 10000 stops on the first
        /// Update after 10800.
        /// </summary>
        private const double StopperTime = 800;
        private Vector2 startPosition;

        /// <summary>
        /// Shared by every instance and null until LoadContent runs.
        /// </summary>
        public static ParticleAnimation ParticleAnimation;
        public Vector2 Position { get { return startPosition; } }

        public StopperAnimation(Vector2 startPos)
        {
            this.startPosition = startPos;
        }

        public static void LoadContent()
        {
            ParticleAnimation = new ParticleAnimation();
            ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("Circle", "ParticleSystems/stopper_1", BlendState.Additive));
        }

        public override void Start(GameTime gameTime)
        {
            base.Start(gameTime);
            foreach (ParticleTriggerModel model in ParticleAnimation.ParticleEmmiters)
            {
                // Each Start fires one burst per emitter; startPosition is set only in the
                // constructor, so Position always returns that point.
                model.Emitter.Trigger(this.startPosition);
            }
            
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if ((gameTime.TotalGameTime.TotalMilliseconds - this.startTime) > StopperTime)
            {
                Stop(gameTime);
            }
        }
        public static void UpdateStatic(GameTime gameTime)
        {
            ParticleAnimation.Update(gameTime);
        }
    }
}
