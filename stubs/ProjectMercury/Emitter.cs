// Stand-in for the ProjectMercury particle library's Emitter (not served by any registry):
// a small replacement written from this game's callers. It is loaded as content from
// XNA intermediate XML; the fields without ContentSerializerIgnore are its settings.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectMercury.Emitters
{
    /// <summary>
    /// Releases a burst of particles where it is triggered, on its next update, then moves,
    /// turns, fades and ages them until their term ends.
    /// </summary>
    public class Emitter
    {
        #region Settings
        public int Budget = 100;
        public int ReleaseQuantity = 10;
        /// <summary>Particle lifetime in seconds.</summary>
        public float Term = 0.5f;
        /// <summary>Largest release speed in pixels per second.</summary>
        public float ReleaseSpeed = 100f;
        /// <summary>On-screen size of a new particle in pixels.</summary>
        public float ReleaseScale = 16f;
        /// <summary>Largest spin in radians per second.</summary>
        public float ReleaseSpin = 3f;
        public Vector3 ReleaseColour = Vector3.One;
        public float ReleaseOpacity = 1f;
        public string ParticleTextureAssetName;
        #endregion

        #region Runtime state
        [ContentSerializerIgnore]
        public Texture2D ParticleTexture;

        [ContentSerializerIgnore]
        public Particle[] Particles;

        [ContentSerializerIgnore]
        public int ActiveParticlesCount;

        private readonly Random random = new Random();

        /// <summary>The positions triggered since the last update.</summary>
        private readonly List<Vector2> triggers = new List<Vector2>();
        #endregion

        public void Initialize()
        {
            this.Particles = new Particle[this.Budget];
            for (int i = 0; i < this.Budget; i++)
            {
                this.Particles[i] = new Particle();
            }
            this.ActiveParticlesCount = 0;
        }

        public void LoadContent(ContentManager content)
        {
            this.ParticleTexture = content.Load<Texture2D>(this.ParticleTextureAssetName);
        }

        /// <summary>
        /// Records the position; the next Update releases the particles there with the settings
        /// the emitter has then.
        /// </summary>
        public void Trigger(Vector2 position)
        {
            this.triggers.Add(position);
        }

        /// <summary>
        /// Releases ReleaseQuantity particles at the position, as many as the budget leaves room for.
        /// </summary>
        private void Release(Vector2 position)
        {
            for (int i = 0; i < this.ReleaseQuantity && this.ActiveParticlesCount < this.Budget; i++)
            {
                Particle particle = this.Particles[this.ActiveParticlesCount++];
                float angle = (float)(this.random.NextDouble() * MathHelper.TwoPi);
                float speed = (float)this.random.NextDouble() * this.ReleaseSpeed;
                particle.Position = position;
                particle.Velocity = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * speed;
                particle.Scale = this.ReleaseScale;
                particle.Colour = new Vector4(this.ReleaseColour, this.ReleaseOpacity);
                particle.Rotation = angle;
                particle.Spin = ((float)this.random.NextDouble() * 2f - 1f) * this.ReleaseSpin;
                particle.Age = 0f;
            }
        }

        /// <summary>
        /// Releases the particles of each recorded trigger, then ages the live particles by the
        /// elapsed seconds; an expired one is swapped with the last live one, so the live
        /// particles stay packed at the front.
        /// </summary>
        public void Update(float totalSeconds, float elapsedSeconds)
        {
            foreach (Vector2 position in this.triggers)
            {
                this.Release(position);
            }
            this.triggers.Clear();

            int i = 0;
            while (i < this.ActiveParticlesCount)
            {
                Particle particle = this.Particles[i];
                particle.Age += elapsedSeconds;
                if (particle.Age >= this.Term)
                {
                    this.ActiveParticlesCount--;
                    this.Particles[i] = this.Particles[this.ActiveParticlesCount];
                    this.Particles[this.ActiveParticlesCount] = particle;
                    continue;
                }
                particle.Position += particle.Velocity * elapsedSeconds;
                particle.Rotation += particle.Spin * elapsedSeconds;
                particle.Colour.W = this.ReleaseOpacity * (1f - particle.Age / this.Term);
                i++;
            }
        }
    }
}
