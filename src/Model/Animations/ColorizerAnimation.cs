/*
 * Plays the colorizer effect: one particle burst, tinted with the colorizer's marble colour, at a
 * fixed board position. The animation then stops itself after a fixed time. All instances share
 * one static particle system. LoadContent must run before any instance starts, and UpdateStatic
 * must run every frame to advance it. Start tints the emitter named "Inner" and fires every
 * emitter once. Update adds up frame time in milliseconds and calls Stop once the total reaches
 * ColorizerTime.
 */
using Selnozo.Source.Model.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Selnozo.Source.Model.Animations
{
    public class ColorizerAnimation : BoardAnimation
    {
        public float ElapsedTime { get; private set; }
        private Vector2 startPosition;
        private MarbleColor color;
        public Vector2 Position { get { return startPosition; } }
        public MarbleColor Color { get { return color; } }
        /// <summary>
        /// Milliseconds, compared against ElapsedTime; at about 16.7 ms per frame the animation
        /// stops after about 48 frames.
        /// </summary>
        public const double ColorizerTime = 800;
        private const double ParticleTriggerInterval = 50;
        private double lastParticleTriggerTime;
        private const float InnerCircleStartRadius = 35;
        private const float InnerCircleEndRadius = 100;
        private const float CenterCircleStartRadius = 25;
        private const float CenterCircleEndRadius = 75;
        private const float OuterCircleStartRadius = 35;
        private const float OuterCircleEndRadius = 85;        
        
        /// <summary>
        /// Shared by every instance, so the release colour set by the most recent Start is the one
        /// the emitter uses for later bursts.
        /// </summary>
        public static ParticleAnimation ParticleAnimation;

        public ColorizerAnimation(Vector2 startPos, MarbleColor colorizerColor)
        {
            this.startPosition = startPos;
            this.color = colorizerColor;
        }

        public static void LoadContent()
        {
            ParticleAnimation = new ParticleAnimation();
            ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("Inner", "ParticleSystems/colorizer_1", BlendState.Additive));
        }

        public override void Start(GameTime gameTime)
        {
            base.Start(gameTime);
            ElapsedTime = 0;
            foreach (ParticleTriggerModel triggerModel in ParticleAnimation.ParticleEmmiters)
            {
                if (triggerModel.Name == "Inner")
                {
                    Color storedColor = Marble.MarbleColorToColor(color);
                    // Converts each 0–255 byte channel to the 0–1 range the emitter takes; for
                    // example R = 255 becomes 1.0 and R = 128 becomes about 0.502.
                    triggerModel.Emitter.ReleaseColour = new Vector3((float)storedColor.R /255, (float)storedColor.G / 255,(float)storedColor.B / 255);
                    // Only the first emitter named "Inner" is tinted; the other emitters keep
                    // their own colour.
                    break;
                }
            }
            TriggerParticles(gameTime);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            ElapsedTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (ElapsedTime >= ColorizerTime)
                Stop(gameTime);
        }

        public static void UpdateStatic(GameTime gameTime)
        {
            ParticleAnimation.Update(gameTime);
        }

        private void TriggerParticles(GameTime gameTime)
        {
            foreach (ParticleTriggerModel triggerModel in ParticleAnimation.ParticleEmmiters)
            {
                // Every emitter in the shared list fires at the same board position, not only the
                // tinted one.
                triggerModel.Emitter.Trigger(startPosition);
            }

            lastParticleTriggerTime = gameTime.TotalGameTime.TotalMilliseconds;
        }
    }

}
