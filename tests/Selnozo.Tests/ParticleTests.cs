/*
 * Checks the particles of the breaking animation through GameBoardAnimations, stepping it in
 * frames of 20 ms. The emitters are reached through BreakingAnimation.ParticleAnimation, so
 * particles left from earlier use are run down first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ProjectMercury.Emitters;
using Selnozo.Source.Model.Animations;
using Selnozo.Source.Model.Engine;
using Xunit;

namespace Selnozo.Tests
{
    [Collection("Game")]
    public class ParticleTests
    {
        private readonly GameFixture game;

        public ParticleTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void BreakingMarblesReleaseParticlesOfTheirColourAtTheMarbleThatAreGoneAfterTheAnimation()
        {
            this.game.Run(() =>
            {
                var animations = new GameBoardAnimations();
                var marble = new Marble { Color = MarbleColor.Blue, Position = new Vector2(200, 400) };
                var time = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(20));
                List<Emitter> emitters = BreakingAnimation.ParticleAnimation.ParticleEmmiters.Select(t => t.Emitter).ToList();
                // Fifty steps of 20 ms clear particles that earlier tests may have left.
                for (int i = 0; i < 50; i++) animations.Update(time);
                Assert.All(emitters, e => Assert.Equal(0, e.ActiveParticlesCount));
                // White release colour, so the blue seen later can only come from the broken
                // marble.
                emitters.ForEach(e => e.ReleaseColour = Vector3.One);

                animations.StartBreakingAnimation(time, new List<Marble> { marble });
                animations.Update(time);

                Vector3 blue = Marble.MarbleColorToColor(MarbleColor.Blue).ToVector3();
                Assert.All(emitters, e => Assert.True(e.ActiveParticlesCount > 0));
                // Particles start near (220, 420), the marble position plus 20 on each axis, no
                // farther than one 20 ms step at the emitter's release speed.
                Assert.All(emitters, e => Assert.InRange(Vector2.Distance(new Vector2(220, 420), e.Particles[0].Position), 0f, e.ReleaseSpeed * 0.02f));
                Assert.All(emitters, e => Assert.Equal(blue, new Vector3(e.Particles[0].Colour.X, e.Particles[0].Colour.Y, e.Particles[0].Colour.Z)));
                // A further second of steps ends the animation and all of its particles.
                for (int i = 0; i < 50; i++) animations.Update(time);
                Assert.False(animations.IsTypeActive(typeof(BreakingAnimation)));
                Assert.All(emitters, e => Assert.Equal(0, e.ActiveParticlesCount));
            });
        }
    }
}
