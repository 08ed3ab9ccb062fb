/*
 * Records the position and color of each marble being broken, fires a shared set of particle
 * emitters at every one when started, and stops itself once 500 ms of game time have built up. The
 * particle systems are static and shared by every instance. LoadContent must run before Start or
 * UpdateStatic. UpdateStatic advances the particles separately from any single animation's Update,
 * so effects can keep playing after an animation has stopped. The recorded entries can be
 * enumerated so callers can read what broke and where.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Selnozo.Source.Model.Engine;
using ProjectMercury;

namespace Selnozo.Source.Model.Animations
{
    public class BreakingAnimationEntry
    {
        public Vector2 Position;
        public MarbleColor Color;

        public BreakingAnimationEntry(Vector2 position, MarbleColor color)
        {
            Position = position;
            Color = color;
        }
    }

    public class BreakingAnimation : BoardAnimation, IEnumerable<BreakingAnimationEntry>
    {
        private const double BreakTime = 500.0; // time in miliseconds
        private double elapsedAnimationTime;

        private List<BreakingAnimationEntry> animationEntries = new List<BreakingAnimationEntry>();

        public static ParticleAnimation ParticleAnimation;

        public BreakingAnimation(List<Marble> marblesToBreak)
        {
            foreach (Marble marble in marblesToBreak)
            {
                // Null marbles are skipped, so the entry list can be shorter than the input list.
                if (marble == null) continue;
                animationEntries.Add(new BreakingAnimationEntry(marble.Position, marble.Color));
            }
        }

        public static void LoadContent()
        {
            ParticleAnimation = new ParticleAnimation();
            ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel(@"RandomColoredExplosion", @"ParticleSystems/breaking_marble_1", BlendState.AlphaBlend));
            ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel(@"Circles1", @"ParticleSystems/breaking_marble_2", BlendState.Additive));
            ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel(@"Circles2", @"ParticleSystems/breaking_marble_3", BlendState.Additive));
        }

        public override void Start(GameTime gameTime)
        {
            base.Start(gameTime);

            elapsedAnimationTime = 0.0;

            foreach (BreakingAnimationEntry entry in animationEntries)
                foreach (ParticleTriggerModel trigger in ParticleAnimation.ParticleEmmiters)
                {
                    // The emission point is the stored marble position shifted 20 units right and
                    // 20 units down.
                    Vector2 position = new Vector2(entry.Position.X + 20, entry.Position.Y + 20);
                    trigger.Emitter.Trigger(position);

                    // All three emitter names added in LoadContent pass this test, so each
                    // emitter's release colour is set from the marble's colour, scaled from 0–255
                    // bytes to 0–1 floats (for example, R = 255 becomes 1.0 and R = 51 becomes
                    // 0.2).
                    if (trigger.Name == @"Circles1" || trigger.Name == @"Circles2" || trigger.Name == @"RandomColoredExplosion")
                    {
                        Color color = Marble.MarbleColorToColor(entry.Color);
                        trigger.Emitter.ReleaseColour = new Vector3(color.R / 255.0f, color.G / 255.0f, color.B / 255.0f);
                    }
                }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            elapsedAnimationTime += gameTime.ElapsedGameTime.TotalMilliseconds;

            // With steady frames of about 16.67 ms, the total first reaches 500 on the 30th frame,
            // at about 500.1, and the animation stops then.
            if (elapsedAnimationTime >= BreakTime)
                Stop(gameTime);
        }

        public static void UpdateStatic(GameTime gameTime)
        {
            ParticleAnimation.Update(gameTime);
        }

        public IEnumerator<BreakingAnimationEntry> GetEnumerator()
        {
            foreach (BreakingAnimationEntry entry in animationEntries)
                yield return entry;
        }

        /// <summary>
        /// The non-generic enumerator yields the same entries in the same order as the generic one.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (BreakingAnimationEntry entry in animationEntries)
                yield return entry;
        }
    }
}
