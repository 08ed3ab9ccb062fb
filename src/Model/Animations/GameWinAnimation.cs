#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// Game win particle animation.
    /// </summary>
    public class GameWinAnimation : BoardAnimation
    {
        /// <summary>
        /// Animation time.
        /// </summary>
        private const double WinAnimationTime = 8000.0;
        /// <summary>
        /// Particle trigger interval.
        /// </summary>
        private const double ParticleTriggerInterval = 100.0;
        /// <summary>
        /// Last particle trigger time.
        /// </summary>
        private double lastParticleTriggerTime = 0;
        /// <summary>
        /// The particle animation.
        /// </summary>
        public static ParticleAnimation ParticleAnimation;

        /// <summary>
        /// Constructor.
        /// </summary>
        public GameWinAnimation()
        {
        }
        /// <summary>
        /// Loads textures.
        /// </summary>
        public static void LoadContent()
        {
            // Creates the shared fireworks emitter once; every GameWinAnimation instance triggers
            // this same static animation.
            ParticleAnimation = new ParticleAnimation();
            ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("Fireworks", @"ParticleSystems/game_win_1", BlendState.Additive));
        }
        /// <summary>
        /// Starts the animation.
        /// </summary>
        public override void Start(GameTime gameTime)
        {
            base.Start(gameTime);
        }
        /// <summary>
        /// Updates the animation.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            TimeSpan totalTime = gameTime.TotalGameTime;
            // A burst fires at most every 100 ms of total game time; the first Update fires at
            // once because the last trigger time starts at zero.
            if (totalTime.TotalMilliseconds - lastParticleTriggerTime >= ParticleTriggerInterval)
            {
                TriggerParticles(gameTime);
            }
            // The animation stops 8 seconds after Start; particles already emitted keep updating
            // through UpdateStatic.
            if (gameTime.TotalGameTime.TotalMilliseconds - startTime > WinAnimationTime) 
                Stop(gameTime);
        }
        /// <summary>
        /// Updates to particle animation.
        /// </summary>
        /// <param name="gameTime"></param>
        public static void UpdateStatic(GameTime gameTime)
        {
            // Particle updates are static so fireworks finish fading out after every win animation
            // has stopped; the caller must run this each frame.
            GameWinAnimation.ParticleAnimation.Update(gameTime);
        }
        /// <summary>
        /// Triggers a new particle effect.
        /// </summary>
        /// <param name="gameTime">Game time.</param>
        private void TriggerParticles(GameTime gameTime)
        {
            Vector2 origin;
            foreach (ParticleTriggerModel pm in GameWinAnimation.ParticleAnimation.ParticleEmmiters)
            {
                origin = new Vector2();
                // Each burst lands at a random point on a 1280x720 screen.
                origin.X = SelnozoGame.Rand.Next(1280);
                origin.Y = SelnozoGame.Rand.Next(720);
                pm.Emitter.Trigger(origin);
            }
            lastParticleTriggerTime = gameTime.TotalGameTime.TotalMilliseconds;
        }
    }
}
