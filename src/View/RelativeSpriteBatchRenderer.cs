using ProjectMercury;
using ProjectMercury.Renderers;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Emitters;

namespace Selnozo.Source.View
{
	/// <summary>
	/// Sprite batch particle renderer that renders relative to screen positions
	/// </summary>
	public sealed class RelativeSpriteBatchRenderer : Renderer
	{
		/// <summary>
		/// SpriteBatch should NEVER be null.
		/// </summary>
		public RelativeSpriteBatch Batch;

		/// <summary>
		/// Only AlphaBlend and Additive allowed.
		/// </summary>
		public BlendState BlendMode;

		/// <summary>
		/// Override for LoadContent - Does Nothing
		/// </summary>
		/// <param name="content">Ignored</param>
		public override void LoadContent(ContentManager content) { }
		
		/// <summary>
		/// Renders a the particles within a single emitter.
		/// </summary>
		/// <param name="emitter">The emitter to render.</param>
		public override void RenderEmitter(Emitter emitter)
		{
			Matrix transformation = Matrix.Identity;
			this.RenderEmitter(emitter, ref transformation);
		}
		
		/// <summary>
		/// Renders the particles within a single emitter with an offset.
		/// </summary>
		/// <param name="emitter">The emitter to render.</param>
		/// <param name="offset">Rendering offset</param>
		public void RenderEmitter(Emitter emitter, Vector2 offset)
		{
			Matrix transformation = Matrix.Identity;
			this.RenderEmitter(emitter, offset, ref transformation);
		}

		/// <summary>
		/// Renders the particles within a single emitter, using a transformation matrix.
		/// </summary>
		/// <param name="emitter">The emitter to render.</param>
		/// <param name="transform">The transform to apply to the particles being rendered.</param>
		public override void RenderEmitter(Emitter emitter, ref Matrix transform)
		{
			this.RenderEmitter(emitter, Vector2.Zero, ref transform);
		}

		/// <summary>
		/// Renders the particles within a single emitter, using a transformation matrix.
		/// </summary>
		/// <param name="emitter">The emitter to render.</param>
		/// <param name="offset">Rendering offset</param>
		/// <param name="transform">The transform to apply to the particles being rendered.</param>
		public void RenderEmitter(Emitter emitter, Vector2 offset, ref Matrix transform)
		{
			//Make sure there is something to render
			if (emitter.ParticleTexture == null || emitter.ActiveParticlesCount <= 0)
			{
				return;
			}
			//Define source rectangle for texture
			Rectangle rect = new Rectangle(0, 0, emitter.ParticleTexture.Width, emitter.ParticleTexture.Height);
			//Define origin point for texture
			Vector2 origin = new Vector2(rect.Width / 2f, rect.Height / 2f);
			//Begin sprite batch rendering
			Batch.Begin(SpriteSortMode.Deferred, this.BlendMode);
			//Render all particles
			for (int i = 0; i < emitter.ActiveParticlesCount; i++)
			{
				//Get particle
				Particle particle = emitter.Particles[i];
				//Calculate scale
				float scale = particle.Scale / emitter.ParticleTexture.Width;
				//Draw particle
				Batch.Draw(emitter.ParticleTexture, Vector2.Transform(particle.Position, transform) + offset, rect, new Color(particle.Colour), particle.Rotation, origin, scale, SpriteEffects.None, 0.0f);
			}
			//End batch
			Batch.End();
		}
	}
}
