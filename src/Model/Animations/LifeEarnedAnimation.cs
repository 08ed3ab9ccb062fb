/*
 * Plays a flash particle effect at a given position and stops itself after 380 ms of accumulated
 * game time. Like the breaking animation, it keeps its emitter set in a static field. LoadContent
 * must create that set before Start or UpdateStatic is called, and UpdateStatic advances the
 * particles separately from each instance's own timing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Selnozo.Source.Model.Engine;
using ProjectMercury;

namespace Selnozo.Source.Model.Animations
{
    public class LifeEarnedAnimation : BoardAnimation
    {
        private const double AnimationTime = 380.0; // time in miliseconds
        private double elapsedAnimationTime;

        private Vector2 position;
        public Vector2 Position { get { return position; } }

        public static ParticleAnimation ParticleAnimation;

        public LifeEarnedAnimation(Vector2 startingPosition)
        {
            this.position = startingPosition;
        }

        public static void LoadContent()
        {
            ParticleAnimation = new ParticleAnimation();
            ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel(@"Left", @"ParticleSystems/life_earned_flash", BlendState.Additive));
        }

        public override void Start(GameTime gameTime)
        {
            base.Start(gameTime);

            elapsedAnimationTime = 0.0;

            // Each emitter fires at the exact starting position, with no offset applied.
            foreach (ParticleTriggerModel trigger in ParticleAnimation.ParticleEmmiters)
                trigger.Emitter.Trigger(position);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            elapsedAnimationTime += gameTime.ElapsedGameTime.TotalMilliseconds;

            // Any overshoot past 380 ms is ignored; the animation simply stops on the first frame
            // that reaches the limit.
            if (elapsedAnimationTime >= AnimationTime)
                Stop(gameTime);
        }

        public static void UpdateStatic(GameTime gameTime)
        {
            ParticleAnimation.Update(gameTime);
        }
    }
}
