/*
 * Draws each kind of board animation for the game screen. LoadContent loads the textures, fonts,
 * shaders and one shared particle renderer, and DrawAnimation then picks a drawing routine each
 * frame by the animation's runtime type. Full-screen effects use two render targets owned by the
 * RelativeSpriteBatch. The current frame in FullScreenRenderTarget is drawn into
 * FullScreenRenderTarget2 with a shake, tint or shader applied, then copied back opaque, so later
 * drawing keeps landing on the first target. Most routines then render the particle emitters held
 * in a static ParticleAnimation of their animation class, shifted by the given position. Because
 * particleRenderer is shared, each routine sets its Batch and each trigger's BlendMode again
 * before rendering.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Selnozo.Source.Model.Animations;
using Selnozo.Source.Model.Engine;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Renderers;

namespace Selnozo.Source.View
{
	/// <summary>
	/// Holds only static state, so LoadContent must run once before any DrawAnimation call; until
	/// then the textures, fonts, effects and particleRenderer are null.
	/// </summary>
	public static class AnimationRenderer
	{
		// Animations
		private static Texture2D breakTexture;
		private static Texture2D lightningTexture;
		private static Texture2D boardDestroyTexture;
		private static Texture2D bombExplosionFireTexture;
		private static Texture2D bombExplosionSmokeTexture;
		private static Texture2D bombExplosionTexture;
		private static Texture2D colorizerTexture;
		private static Texture2D stopperExplosionTexture;
		private static Texture2D flyingLifeTexture;
		private static Texture2D flyingLifeTrailTexture;
		
		// Messages
		private static SpriteFont popupScoreFont;
		private static SpriteFont cheerMessageFont;

		// Particle Renderer
		private static RelativeSpriteBatchRenderer particleRenderer;

		// Powerup effects
		private static Effect lightningEffect;
		/// <summary>
		/// Handle to the shader's Progress parameter, looked up once in LoadContent so that each
		/// frame only sets its value; the two effect pairs below follow the same pattern.
		/// </summary>
		private static EffectParameter lightningEffectProgress;

		private static Effect tectonicChargeEffect;
		private static EffectParameter tectonicChargeEffectProgress;

		private static Effect blockerBreakerEffect;
		private static EffectParameter blockerBreakerEffectProgress;

		// Rasterizer state for scissor test
		private static RasterizerState ScissorTestRasterizerState;

		public static void LoadContent()
		{
			// Created once and reused by DrawBoardDestroyAnimation; with scissor testing on,
			// pixels outside the device's ScissorRectangle are discarded.
			ScissorTestRasterizerState = new RasterizerState();
			ScissorTestRasterizerState.ScissorTestEnable = true;

			// Asset paths are relative to the content root; ContentManager.Load throws if an asset
			// is missing, which leaves the fields after it unset.
			breakTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Animations/marble_burst");
			colorizerTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Animations/colorizer_animation");
			stopperExplosionTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Animations/stopper_explosion_animation");
			bombExplosionFireTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Animations/bomb_explosion_fire_animation");
			bombExplosionSmokeTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Animations/bomb_explosion_smoke_animation");
			bombExplosionTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Animations/bomb_explosion_animation");
			lightningTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Animations/lightning_animation");
			flyingLifeTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Animations/flying_life");
			flyingLifeTrailTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Animations/flying_life_trail");
			boardDestroyTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Animations/board_destroy_animation");
			popupScoreFont = SelnozoGame.Content.Load<SpriteFont>("Textures/Fonts/PopupScoreFont");
			cheerMessageFont = SelnozoGame.Content.Load<SpriteFont>("Textures/Fonts/CheerMessageFont");

			// The renderer needs the graphics device service before its own LoadContent. Additive
			// is only a starting value, since the draw routines overwrite BlendMode from each
			// trigger.
			particleRenderer = new RelativeSpriteBatchRenderer();
			particleRenderer.GraphicsDeviceService = (IGraphicsDeviceService)Program.Game.Services.GetService(typeof(IGraphicsDeviceService));
			particleRenderer.BlendMode = BlendState.Additive;
			particleRenderer.LoadContent(SelnozoGame.Content);

			lightningEffect = SelnozoGame.Content.Load<Effect>("Shaders/LightningPowerup");
			lightningEffectProgress = lightningEffect.Parameters["Progress"];

			tectonicChargeEffect = SelnozoGame.Content.Load<Effect>("Shaders/TectonicChargePowerup");
			tectonicChargeEffectProgress = tectonicChargeEffect.Parameters["Progress"];

			blockerBreakerEffect = SelnozoGame.Content.Load<Effect>("Shaders/BlockerBreakerPowerup");
			blockerBreakerEffectProgress = blockerBreakerEffect.Parameters["Progress"];
		}

		/// <summary>
		/// Tests the runtime type against each animation class in turn and calls the first match;
		/// an animation of any other type draws nothing. Because an is test also matches
		/// subclasses, an earlier branch would take a derived type before a later branch could.
		/// Only the board-destroy routine receives gameplay, for its vertical board shift.
		/// </summary>
		public static void DrawAnimation(GamePlayLogic gameplay, RelativeSpriteBatch spriteBatch, BoardAnimation animation, Vector2 position)
		{
			if(animation is BreakingAnimation)
				DrawBreakingAnimation(spriteBatch, animation as BreakingAnimation, position);
			else if(animation is BlockerBreakingAnimation)
				DrawBlockerBreakingAnimation(spriteBatch, animation as BlockerBreakingAnimation, position);
			else if(animation is LightningAnimation)
				DrawLightningAnimation(spriteBatch, animation as LightningAnimation, position);
			else if(animation is ColorizerAnimation)
				DrawColorizerAnimation(spriteBatch, animation as ColorizerAnimation, position);
			else if(animation is BombAnimation)
				DrawBombAnimation(spriteBatch, animation as BombAnimation, position);
			else if(animation is TectonicAnimation)
				DrawTectonicChargeAnimation(spriteBatch, animation as TectonicAnimation, position);
			else if(animation is DrillAnimation)
				DrawDrillAnimation(spriteBatch, animation as DrillAnimation, position);
			else if(animation is PopupScoreAnimation)
				DrawPopupScoreAnimation(spriteBatch, animation as PopupScoreAnimation, position);
			else if(animation is CheerMessageAnimation)
				DrawCheerMessageAnimation(spriteBatch, animation as CheerMessageAnimation, position);
			else if(animation is FlyingLifeAnimation)
				DrawFlyingLifeAnimation(spriteBatch, animation as FlyingLifeAnimation, position);
			else if(animation is UsingLifeAnimation)
				DrawUsingLifeAnimation(spriteBatch, animation as UsingLifeAnimation, position);
			else if(animation is LifeEarnedAnimation)
				DrawLifeEarnedAnimation(spriteBatch, animation as LifeEarnedAnimation, position);
			else if(animation is BoardDestroyAnimation)
				DrawBoardDestroyAnimation(gameplay, spriteBatch, animation as BoardDestroyAnimation, position);
			else if(animation is StopperAnimation)
				DrawStopperExplosionAnimation(spriteBatch, animation as StopperAnimation, position);
			else if(animation is GameWinAnimation)
				DrawGameWinAnimation(spriteBatch, animation as GameWinAnimation, position);
		}

		/// <summary>
		/// Shifts the whole composed frame by amplitude units in a random direction. Theta is drawn
		/// from 0 to 2π, and the offset is (amplitude·sin θ, amplitude·cos θ), so with amplitude 10
		/// and θ = 0 the frame moves 10 units along y. Target 2 is cleared to black first, so the
		/// strip that the shift uncovers shows black. The shifted copy is then written back to
		/// FullScreenRenderTarget, because a render target cannot be sampled while it is bound for
		/// drawing.
		/// </summary>
		private static void ShakeScreen(RelativeSpriteBatch spriteBatch, Single amplitude, Single alpha)
		{
			// Draw current frame to render target 2 with offset
			SpriteBatch particleBatch = spriteBatch;

			spriteBatch.GraphicsDevice.SetRenderTarget(spriteBatch.FullScreenRenderTarget2);
			spriteBatch.GraphicsDevice.Clear(Color.Black);
			Single theta = (Single)SelnozoGame.RandomBetween(0, MathHelper.TwoPi);
			Vector2 offset = new Vector2((Single)(amplitude * Math.Sin(theta)), (Single)(amplitude * Math.Cos(theta)));
			particleBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
			particleBatch.Draw(spriteBatch.FullScreenRenderTarget, offset, Color.White);
			particleBatch.End();

			// Copy render target 2 to render target 1
			spriteBatch.GraphicsDevice.SetRenderTarget(spriteBatch.FullScreenRenderTarget);
			spriteBatch.GraphicsDevice.Clear(Color.Transparent);
			particleBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
			particleBatch.Draw(spriteBatch.FullScreenRenderTarget2, Vector2.Zero, Color.White);
			particleBatch.End();
		}

		/// <summary>
		/// Draws the frame untouched into target 2, then draws it again multiplied by tint with
		/// alpha blending, laying the tinted copy over the original in proportion to tint's
		/// channels. A fully transparent tint with every channel zero leaves the frame unchanged.
		/// The result is copied back as in ShakeScreen.
		/// </summary>
		private static void TintScreen(RelativeSpriteBatch spriteBatch, Color tint)
		{
			// Draw current frame to render target 2 with tint
			SpriteBatch particleBatch = spriteBatch;

			spriteBatch.GraphicsDevice.SetRenderTarget(spriteBatch.FullScreenRenderTarget2);
			spriteBatch.GraphicsDevice.Clear(Color.Black);
			particleBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
			particleBatch.Draw(spriteBatch.FullScreenRenderTarget, Vector2.Zero, Color.White);
			particleBatch.Draw(spriteBatch.FullScreenRenderTarget, Vector2.Zero, tint);
			particleBatch.End();

			// Copy render target 2 to render target 1
			spriteBatch.GraphicsDevice.SetRenderTarget(spriteBatch.FullScreenRenderTarget);
			spriteBatch.GraphicsDevice.Clear(Color.Transparent);
			particleBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
			particleBatch.Draw(spriteBatch.FullScreenRenderTarget2, Vector2.Zero, Color.White);
			particleBatch.End();
		}


		/// <summary>
		/// Runs the blocker-breaker shader over a copy of the frame, then draws the shared particle
		/// emitters. deltaTime is elapsed time over 500, so at 250 it is 0.5: the additive overlay
		/// then has alpha 0.2 (byte 51), and the shader's Progress is 0.5, falling from 1 as the
		/// animation runs.
		/// </summary>
		private static void DrawBlockerBreakingAnimation(RelativeSpriteBatch spriteBatch, BlockerBreakingAnimation animation, Vector2 position)
		{
			// Draw current frame to render target 2 with offset
			SpriteBatch particleBatch = spriteBatch;

			spriteBatch.GraphicsDevice.SetRenderTarget(spriteBatch.FullScreenRenderTarget2);
			particleBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
			particleBatch.Draw(spriteBatch.FullScreenRenderTarget, Vector2.Zero, Color.White);
			particleBatch.End();

			Single deltaTime = (Single)(animation.ElapsedTime / 500.0);
			Single theta = (Single)SelnozoGame.RandomBetween(0, MathHelper.TwoPi);
			Single amplitude = MathHelper.Lerp(0, 0, deltaTime);
			Vector2 offset = new Vector2((Single)(amplitude * Math.Sin(theta)), (Single)(amplitude * Math.Cos(theta)));
			Single alpha = MathHelper.Lerp(0.4f, 0, deltaTime);
			Color backColor = new Color(Color.White.R, Color.White.G, Color.White.B, (Byte)(255f * alpha));

			// Progress is set after Begin, so the first pass is applied again to push the new
			// value before the immediate-mode Draw below sends the sprite.
			particleBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive, null, null, null, blockerBreakerEffect);
			blockerBreakerEffectProgress.SetValue(MathHelper.Lerp(1, 0, deltaTime));
			blockerBreakerEffect.CurrentTechnique.Passes[0].Apply();
			particleBatch.Draw(spriteBatch.FullScreenRenderTarget, offset, backColor);
			particleBatch.End();

			// Copy render target 2 to render target 1
			spriteBatch.GraphicsDevice.SetRenderTarget(spriteBatch.FullScreenRenderTarget);
			spriteBatch.GraphicsDevice.Clear(Color.Transparent);
			particleBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
			particleBatch.Draw(spriteBatch.FullScreenRenderTarget2, Vector2.Zero, Color.White);
			particleBatch.End();

			// The shared renderer draws through whatever batch is handed in this frame, so Batch
			// is reassigned before each use.
			particleRenderer.Batch = spriteBatch;

			for(Int32 i = 0; i < 1; ++i)
			{
				// The emitters are static on BlockerBreakingAnimation and shared by all its
				// instances. Each trigger carries its own blend mode, so that mode is set before
				// its emitter is rendered at position.
				foreach(ParticleTriggerModel trigger in BlockerBreakingAnimation.ParticleAnimation.ParticleEmmiters)
				{
					particleRenderer.BlendMode = trigger.BlendMode;
					particleRenderer.RenderEmitter(trigger.Emitter, position);
				}
			}
		}

		/// <summary>
		/// Draws particles only, with no full-screen pass: the static BreakingAnimation emitters,
		/// each offset by position with its own blend mode.
		/// </summary>
		private static void DrawBreakingAnimation(RelativeSpriteBatch spriteBatch, BreakingAnimation animation, Vector2 position)
		{
			particleRenderer.Batch = spriteBatch;
			for(Int32 i = 0; i < 1; ++i)
			{
				foreach(ParticleTriggerModel trigger in BreakingAnimation.ParticleAnimation.ParticleEmmiters)
				{
					particleRenderer.BlendMode = trigger.BlendMode;
					particleRenderer.RenderEmitter(trigger.Emitter, position);
				}
			}
		}

		/// <summary>
		/// Uses the same copy, overlay and copy-back flow as the blocker breaker, with the
		/// lightning shader and a shake added. deltaTime is elapsed time over 700. At 350 it is
		/// 0.5, so the overlay shifts 10 units (Lerp from 12 to 8) in a random direction, its alpha
		/// is 0.25 (byte 63 after 63.75 is truncated), and Progress is 0.5.
		/// </summary>
		private static void DrawLightningAnimation(RelativeSpriteBatch spriteBatch, LightningAnimation animation, Vector2 position)
		{
			// Draw current frame to render target 2 with offset
			SpriteBatch particleBatch = spriteBatch;

			spriteBatch.GraphicsDevice.SetRenderTarget(spriteBatch.FullScreenRenderTarget2);
			particleBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
			particleBatch.Draw(spriteBatch.FullScreenRenderTarget, Vector2.Zero, Color.White);
			particleBatch.End();

			Single deltaTime = (Single)(animation.ElapsedTime / 700.0);
			Single theta = (Single)SelnozoGame.RandomBetween(0, MathHelper.TwoPi);
			Single amplitude = MathHelper.Lerp(12, 8, deltaTime);
			Vector2 offset = new Vector2((Single)(amplitude * Math.Sin(theta)), (Single)(amplitude * Math.Cos(theta)));
			Single alpha = MathHelper.Lerp(0.5f, 0, deltaTime);
			Color backColor = new Color(Color.White.R, Color.White.G, Color.White.B, (Byte)(255f * alpha));

			// Begin gets no effect here; the lightning pass is applied by hand after Progress is
			// set, just before the immediate-mode Draw.
			particleBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive);
			lightningEffectProgress.SetValue(MathHelper.Lerp(1, 0, deltaTime));
			lightningEffect.CurrentTechnique.Passes[0].Apply();
			particleBatch.Draw(spriteBatch.FullScreenRenderTarget, offset, backColor);
			particleBatch.End();

			// Copy render target 2 to render target 1
			spriteBatch.GraphicsDevice.SetRenderTarget(spriteBatch.FullScreenRenderTarget);
			spriteBatch.GraphicsDevice.Clear(Color.Transparent);
			particleBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
			particleBatch.Draw(spriteBatch.FullScreenRenderTarget2, Vector2.Zero, Color.White);
			particleBatch.End();

			particleRenderer.Batch = spriteBatch;
			foreach(ParticleTriggerModel trigger in LightningAnimation.ParticleAnimation.ParticleEmmiters)
			{
				particleRenderer.BlendMode = trigger.BlendMode;
				particleRenderer.RenderEmitter(trigger.Emitter, position);
			}
		}

		/// <summary>
		/// Tints the whole frame with the colour being applied, fading out over 800 time units.
		/// SmoothStep from 0.404 to 0 eases the strength. At 400 elapsed, deltaTime is 0.5 and the
		/// colour is scaled by 0.202, so pure red becomes (0.202, 0, 0) with alpha 0.202, because
		/// multiplying a Color scales all four channels.
		/// </summary>
		private static void DrawColorizerAnimation(RelativeSpriteBatch spriteBatch, ColorizerAnimation animation, Vector2 position)
		{
			Single deltaTime = (Single)(animation.ElapsedTime / 800.0);
			Vector3 vColor = Marble.MarbleColorToColor(animation.Color).ToVector3();
			Color tint = new Color(vColor.X, vColor.Y, vColor.Z) * (Single)MathHelper.SmoothStep(0.404f, 0, deltaTime);
			TintScreen(spriteBatch, tint);

			particleRenderer.Batch = spriteBatch;
			foreach(ParticleTriggerModel trigger in ColorizerAnimation.ParticleAnimation.ParticleEmmiters)
			{
				particleRenderer.BlendMode = trigger.BlendMode;
				particleRenderer.RenderEmitter(trigger.Emitter, position);
			}
		}

		/// <summary>
		/// Draws particles only, from the static StopperAnimation emitters at position.
		/// </summary>
		private static void DrawStopperExplosionAnimation(RelativeSpriteBatch spriteBatch, StopperAnimation animation, Vector2 position)
		{
			particleRenderer.Batch = spriteBatch;
			foreach(ParticleTriggerModel trigger in StopperAnimation.ParticleAnimation.ParticleEmmiters)
			{
				particleRenderer.BlendMode = trigger.BlendMode;
				particleRenderer.RenderEmitter(trigger.Emitter, position);
			}
		}

		/// <summary>
		/// Shakes the frame, then draws the bomb particles on top. deltaTime is elapsed time over
		/// 800; at 400 it is 0.5, and SmoothStep from 12 to 8 gives a 10-unit shake.
		/// </summary>
		private static void DrawBombAnimation(RelativeSpriteBatch spriteBatch, BombAnimation animation, Vector2 position)
		{
			Single deltaTime = (Single)(animation.ElapsedTime / 800.0);
			Single amplitude = (Single)MathHelper.SmoothStep(12, 8, deltaTime);
			Single alpha = MathHelper.Lerp(0.5f, 0, deltaTime);
			ShakeScreen(spriteBatch, amplitude, (Byte)(255f * alpha));

			particleRenderer.Batch = spriteBatch;

			foreach(ParticleTriggerModel trigger in BombAnimation.ParticleAnimation.ParticleEmmiters)
			{
				particleRenderer.BlendMode = trigger.BlendMode;
				particleRenderer.RenderEmitter(trigger.Emitter, position);
			}
		}

		/// <summary>
		/// Uses the same flow as the lightning routine, with the tectonic shader, over 700 time
		/// units. At 350 elapsed the shake is only 1 unit (Lerp from 2 to 0), the overlay alpha is
		/// 0.2 (byte 51), and Progress is 0.5.
		/// </summary>
		private static void DrawTectonicChargeAnimation(RelativeSpriteBatch spriteBatch, TectonicAnimation animation, Vector2 position)
		{
			// Draw current frame to render target 2 with offset
			SpriteBatch particleBatch = spriteBatch;

			spriteBatch.GraphicsDevice.SetRenderTarget(spriteBatch.FullScreenRenderTarget2);
			particleBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
			particleBatch.Draw(spriteBatch.FullScreenRenderTarget, Vector2.Zero, Color.White);
			particleBatch.End();

			Single deltaTime = (Single)(animation.ElapsedTime / 700.0);
			Single theta = (Single)SelnozoGame.RandomBetween(0, MathHelper.TwoPi);
			Single amplitude = MathHelper.Lerp(2, 0, deltaTime);
			Vector2 offset = new Vector2((Single)(amplitude * Math.Sin(theta)), (Single)(amplitude * Math.Cos(theta)));
			Single alpha = MathHelper.Lerp(0.4f, 0, deltaTime);
			Color backColor = new Color(Color.White.R, Color.White.G, Color.White.B, (Byte)(255f * alpha));

			particleBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive, null, null, null, tectonicChargeEffect);
			tectonicChargeEffectProgress.SetValue(MathHelper.Lerp(1, 0, deltaTime));
			tectonicChargeEffect.CurrentTechnique.Passes[0].Apply();
			particleBatch.Draw(spriteBatch.FullScreenRenderTarget, offset, backColor);
			particleBatch.End();

			// Copy render target 2 to render target 1
			spriteBatch.GraphicsDevice.SetRenderTarget(spriteBatch.FullScreenRenderTarget);
			spriteBatch.GraphicsDevice.Clear(Color.Transparent);
			particleBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
			particleBatch.Draw(spriteBatch.FullScreenRenderTarget2, Vector2.Zero, Color.White);
			particleBatch.End();

			// The emitters are drawn 20 units below position, since y grows downward on screen.
			Vector2 tectOffset = new Vector2(0, 20);
			particleRenderer.Batch = spriteBatch;
			foreach(ParticleTriggerModel trigger in TectonicAnimation.ParticleAnimation.ParticleEmmiters)
			{
				particleRenderer.BlendMode = trigger.BlendMode;
				particleRenderer.RenderEmitter(trigger.Emitter, position + tectOffset);
			}
		}

		/// <summary>
		/// Draws the score text centred on animation.Position offset by position. The origin is
		/// half the measured text size, so both scaling and placement work about the middle of the
		/// text. The animation's Alpha replaces only the colour's alpha byte and leaves RGB as set.
		/// </summary>
		private static void DrawPopupScoreAnimation(RelativeSpriteBatch spriteBatch, PopupScoreAnimation animation, Vector2 position)
		{
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
			Vector2 origin = popupScoreFont.MeasureString(animation.Text) / 2.0f;
			Vector2 offsetPosition = animation.Position + position;
			Color finalColor = animation.Color;
			finalColor.A = animation.Alpha;
			spriteBatch.DrawString(popupScoreFont, animation.Text, offsetPosition, finalColor, 0.0f, origin, animation.Scale, SpriteEffects.None, 0);
			spriteBatch.End();
		}

		/// <summary>
		/// Draws the message twice about the same centre: first additively at scale + 0.01 as a
		/// slightly larger copy, then alpha-blended at the plain scale on top. Unlike the popup
		/// score, it is placed at animation.Position alone, without adding position. FontStepping
		/// is written into the shared font's Spacing, so that value stays set for any later use of
		/// cheerMessageFont.
		/// </summary>
		private static void DrawCheerMessageAnimation(RelativeSpriteBatch spriteBatch, CheerMessageAnimation animation, Vector2 position)
		{
			Vector2 offsetPosition = animation.Position;
			
			Color finalColor = animation.Color;
			finalColor.A = animation.Alpha;
			cheerMessageFont.Spacing = animation.FontStepping;
			// Measured with the font and spacing it is drawn with, so the text stays centred.
			Vector2 origin = cheerMessageFont.MeasureString(animation.Text) / 2.0f;
			
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
			spriteBatch.DrawString(cheerMessageFont, animation.Text, offsetPosition, finalColor, 0.0f, origin, animation.Scale + 0.01f, SpriteEffects.None, 0);
			spriteBatch.End();

			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
			spriteBatch.DrawString(cheerMessageFont, animation.Text, offsetPosition, finalColor, 0.0f, origin, animation.Scale, SpriteEffects.None, 0);
			spriteBatch.End();
		}

		/// <summary>
		/// Draws particles only, from the static UsingLifeAnimation emitters at position.
		/// </summary>
		private static void DrawUsingLifeAnimation(RelativeSpriteBatch spriteBatch, UsingLifeAnimation animation, Vector2 position)
		{
			particleRenderer.Batch = spriteBatch;
			foreach(ParticleTriggerModel trigger in UsingLifeAnimation.ParticleAnimation.ParticleEmmiters)
			{
				particleRenderer.BlendMode = trigger.BlendMode;
				particleRenderer.RenderEmitter(trigger.Emitter, position);
			}
		}

		/// <summary>
		/// Draws each non-idle piece of the destroyed board as one frame from a horizontal strip,
		/// clipped to the board area. The scissor rectangle, which is the board rectangle passed
		/// through the batch's ResizeRect, is set on the device before Begin so that
		/// ScissorTestRasterizerState clips against it.
		/// </summary>
		private static void DrawBoardDestroyAnimation(GamePlayLogic gameplay, RelativeSpriteBatch spriteBatch, BoardDestroyAnimation animation, Vector2 position)
		{
			spriteBatch.GraphicsDevice.ScissorRectangle = spriteBatch.ResizeRect(GamePlayRenderer.BoardScissorRectangle);
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, ScissorTestRasterizerState);

			// Each frame is a square as wide as the texture is high, and frame n starts at x = n ×
			// height; in a strip 64 pixels high, frame 3 is the square starting at x 192.
			Rectangle sourceRect = new Rectangle(0, 0, boardDestroyTexture.Height, boardDestroyTexture.Height);
			Vector2 vCurrentPosition = Vector2.Zero;
			Color color = Color.White;
			
			foreach(BoardDestroyAnimationItem item in animation.Items)
			{
				if(item.State != BoardDestroyAnimationItemState.Idle)
				{
					sourceRect.X = item.Frame * boardDestroyTexture.Height;
					// The screen position is the marble's board position plus the board anchor,
					// with the vertical board shift from gameplay added to y.
					vCurrentPosition.X = item.SourceMarble.Position.X + GamePlayRenderer.BoardAnchor.X;
					vCurrentPosition.Y = item.SourceMarble.Position.Y + GamePlayRenderer.BoardAnchor.Y + gameplay.BoardShift;

					// Pieces fade linearly from opaque to clear over their own lifetime. With 250
					// of 1000 time units elapsed, every channel is 0.75 of full. The batch blends
					// premultiplied alpha, so the colour channels fade with alpha.
					color = Color.White * (float)(1 - item.ElapsedTime / item.TotalTime);
					spriteBatch.Draw(boardDestroyTexture, vCurrentPosition, sourceRect, color);
				}
			}
			spriteBatch.End();
		}

		/// <summary>
		/// Renders the trail emitters, offset by textureOrigin rather than position, then draws the
		/// life sprite above them. textureOrigin is half the trail texture's size with integer
		/// division, so a 33 by 17 texture gives (16, 8). The sprite is drawn at animation.Position
		/// plus that origin and about the same origin at scale 1, so the two cancel and its
		/// top-left lands at animation.Position.
		/// </summary>
		private static void DrawFlyingLifeAnimation(RelativeSpriteBatch spriteBatch, FlyingLifeAnimation animation, Vector2 position)
		{
			Vector2 textureOrigin = new Vector2(flyingLifeTrailTexture.Width / 2, flyingLifeTrailTexture.Height / 2);

			particleRenderer.Batch = spriteBatch;
			foreach(ParticleTriggerModel model in FlyingLifeAnimation.ParticleAnimation.ParticleEmmiters)
			{
				particleRenderer.BlendMode = model.BlendMode;
				particleRenderer.RenderEmitter(model.Emitter, textureOrigin);
			}

			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
			spriteBatch.Draw(flyingLifeTexture, animation.Position + textureOrigin, 1, Color.White, 0, textureOrigin);
			spriteBatch.End();
		}

		/// <summary>
		/// Renders the static LifeEarnedAnimation emitters with no offset, so their particles stay
		/// in the emitters' own coordinates.
		/// </summary>
		private static void DrawLifeEarnedAnimation(RelativeSpriteBatch spriteBatch, LifeEarnedAnimation animation, Vector2 position)
		{
			particleRenderer.Batch = spriteBatch;
			foreach(ParticleTriggerModel model in LifeEarnedAnimation.ParticleAnimation.ParticleEmmiters)
			{
				particleRenderer.BlendMode = model.BlendMode;
				particleRenderer.RenderEmitter(model.Emitter, Vector2.Zero);
			}
		}

		/// <summary>
		/// Draws particles only: the static DrillAnimation emitters at position, each with its own
		/// blend mode.
		/// </summary>
		private static void DrawDrillAnimation(RelativeSpriteBatch spriteBatch, DrillAnimation animation, Vector2 position)
		{
			for(Int32 i = 0; i < 1; ++i)
			{
				particleRenderer.Batch = spriteBatch;
				foreach(ParticleTriggerModel trigger in DrillAnimation.ParticleAnimation.ParticleEmmiters)
				{
					particleRenderer.BlendMode = trigger.BlendMode;
					particleRenderer.RenderEmitter(trigger.Emitter, position);
				}
			}
		}

		/// <summary>
		/// Draws particles only, from the static GameWinAnimation emitters at position.
		/// </summary>
		private static void DrawGameWinAnimation(RelativeSpriteBatch spriteBatch, GameWinAnimation animation, Vector2 position)
		{
			particleRenderer.Batch = spriteBatch;
			foreach(ParticleTriggerModel trigger in GameWinAnimation.ParticleAnimation.ParticleEmmiters)
			{
				particleRenderer.BlendMode = trigger.BlendMode;
				particleRenderer.RenderEmitter(trigger.Emitter, position);
			}
		}
	}
}
