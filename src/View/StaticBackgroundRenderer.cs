#region using statements

using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Selnozo.Source.Model;
using System.Runtime.CompilerServices;
#endregion

namespace Selnozo.Source.View
{
    /// <summary>
    /// Represents a single refracton droplet in the static background.
    /// </summary>
    public class RefractionDroplet
    {
        /// <summary>
        /// Position of the dropletin the screen.
        /// </summary>
        public Vector2 Position;

        /// <summary>
        /// Initial position of the droplet from where it should start falling.
        /// </summary>
        public Vector2 StartPosition;

        /// <summary>
        /// Scale by which the droplet must be drawn.
        /// </summary>
        public float Scale;

        /// <summary>
        /// Rotation by which the droplet should be drawn.
        /// </summary>
        public float Rotation;

        /// <summary>
        /// Droplets don't fall straight down. They oscillate herizontally as they fall.
        /// This controls the amount by which they shift horizontally from the start position.
        /// </summary>
        public float HorizontalShift;

        /// <summary>
        /// Speed with which the droplet oscillates horizontally.
        /// </summary>
        public float HorizontalShiftSpeed;

        /// <summary>
        /// Speed at which the droplet falls down.
        /// </summary>
        public float VerticalSpeed;

        /// <summary>
        /// The droplet changes its scale at a constant rate to give a wave like feel. This property contains
        /// the value to which the drolplet's scale grows.
        /// </summary>
        public float MaxScale;

        /// <summary>
        /// Speed at which the daroplet changes its scale between 0 and its MaxScale.
        /// </summary>
        public float ScaleSpeed;

        /// <summary>
        /// Speed at which the droplet rotates.
        /// </summary>
        public float RotationSpeed;
    }

    /// <summary>
    /// An instance of this class renderes a kind of rain background.
    /// </summary>
    public class StaticBackgroundRenderer
    {
        /// <summary>
        /// Number of droplets to be rendered.
        /// </summary>
        const int NumberOfDroplets = 144;

        /// <summary>
        /// Droplets fall from a random point from within a window. They are considered to be outside
        /// the screen if their Y position is lesser than constant MinDropletY or
        /// if their Y position is greater than constant MaxDropletY or if their X position is less than
        /// constant MinDropletX or if their x position is greater than constant MaxDropletX.
        /// </summary>
        const int MinDropletX = 0;
        /// <summary>
        /// The window reaches 40 pixels above the screen so droplets can start off-screen. 1280 by
        /// 800 is the area they fall through.
        /// </summary>
        const int MinDropletY = -40;
        const int MaxDropletX = 1280;
        const int MaxDropletY = 800;

        /// <summary>
        /// Constant controlling the minimum horizontal oscillation amount of a droplet.
        /// </summary>
        const float MinDropletHorizontalShift = 1f;

        /// <summary>
        /// Constant constrolling the maximum horizontal oscillation amount of a droplet.
        /// </summary>
        const float MaxDropletHorizontalShift = 2.5f;

        /// <summary>
        /// Constant controlling the minimum horizontal oscillation speed of a droplet.
        /// </summary>
        const float MinDropletHorizontalShiftSpeed = 0.0003f;

        /// <summary>
        /// Constant controlling the maximum horizontal oscillation amount of a droplet.
        /// </summary>
        const float MaxDropletHorizontalShiftSpeed = 0.001f;

        /// <summary>
        /// Constant controlling the minimum falling speed of a droplet.
        /// </summary>
        const float MinDropletVerticalSpeed = 0.004f;

        /// <summary>
        /// Constant controlling the maximum falling speed of a droplet.
        /// </summary>
        const float MaxDropletVerticalSpeed = 0.007f;

        /// <summary>
        /// Constant controlling the minimum scale of a droplet.
        /// </summary>
        const float MinDropletScale = 0.404f;

        /// <summary>
        /// Constant controlling the maximum scale of a droplet.
        /// </summary>
        const float MaxDropletScale = 2f;

        /// <summary>
        /// Constant controlling the minimum scale change speed of droplets.
        /// </summary>
        const float MinDropletScaleChangeSpeed = 0.00005f;

        /// <summary>
        /// Constant controlling the maximum scale change speed of droplets
        /// </summary>
        const float MaxDropletScaleChangeSpeed = 0.00007f;

        /// <summary>
        /// Constant controlling the minimum rotation speed of a droplet.
        /// </summary>
        const float MinDropletRotationSpeed = 0.0002f;

        /// <summary>
        /// Constant controlling the maximum rotation speed of a droplet.
        /// </summary>
        const float MaxDropletRotationSpeed = 0.0004f;

        /// <summary>
        /// An instance of this background renderer needs a reference to the actual
        /// background image.
        /// </summary>
        StaticBackgroundParameters parameters;

        /// <summary>
        /// Total elapsed time. This is incremented after every update call.
        /// </summary>
        double elapsedTime;

        /// <summary>
        /// A hue and saturation changing effect to give a cool wave like effect to the background.
        /// </summary>
        static Effect hueSaturationEffect;
        
        /// <summary>
        /// The hue and saturation effect has two miscellaneous effect parameters - HueOffset and SaturationOffset
        /// parameters. These two miscellaneous parameters can be modified to force changes to the hue and saturation
        /// of the background. In this class we do this.
        /// </summary>
        static EffectParameter hueEffectParameter;

        /// <summary>
        /// Each droplet is given around this texture.
        /// </summary>
        static Texture2D dropletTexture;

        /// <summary>
        /// Refraction mapping is the technical term for the effect in the background where the background
        /// is distored a little bit. The distortion in the background is achieved by drawing a refraction map
        /// over the area meant to be distorted. The refraction map also consists of droplets but is very
        /// blurred. The color components of the droplet are used in refraction map in place of the x and y
        /// coordinates of the image. This technique is called UV mapping.
        /// </summary>
        static Texture2D refractionMapTexture;

        /// <summary>
        /// Delta
        /// </summary>
        float hueOffset;

        /// <summary>
        /// Delta.
        /// </summary>
        float saturationOffset;

        /// <summary>
        /// An array of all the droplets which will be drawn.
        /// </summary>
        RefractionDroplet[] droplets = new RefractionDroplet[NumberOfDroplets];

        /// <summary>
        /// Random refraction. This field is used to change the refraction map effect slightly every update.
        /// </summary>
        Vector2 randomRefraction = Vector2.Zero;

        /// <summary>
        /// This rasterizer state is used to restrict the drawing to a specified viewport rectangle.
        /// </summary>
        RasterizerState ScissorTestRasterizerState = new RasterizerState() { ScissorTestEnable = true };

        #region Initialization
        
        /// <summary>
        /// Initializes this instance of the static background renderer.
        /// </summary>
        public void Initialize(StaticBackgroundParameters renderParameters)
        {
            // Reference comparison: passing the same parameters again keeps the running droplets
            // instead of scattering them anew.
            if (parameters == renderParameters)
            {
                return;
            }

            parameters = renderParameters;
            elapsedTime = 0;

            for (int i = 0; i < droplets.Length; i++)
            {
                droplets[i] = new RefractionDroplet();
                // Random.Next excludes its upper bound, so X is 0–1279 and Y is -40–799.
                droplets[i].Position = new Vector2(SelnozoGame.Rand.Next(MinDropletX, MaxDropletX), SelnozoGame.Rand.Next(MinDropletY, MaxDropletY));
                droplets[i].StartPosition = droplets[i].Position;
                droplets[i].HorizontalShift = SelnozoGame.RandomBetween(MinDropletHorizontalShift, MaxDropletHorizontalShift);
                droplets[i].HorizontalShiftSpeed = SelnozoGame.RandomBetween(MinDropletHorizontalShiftSpeed, MaxDropletHorizontalShiftSpeed);
                droplets[i].VerticalSpeed = SelnozoGame.RandomBetween(MinDropletVerticalSpeed, MaxDropletVerticalSpeed);
                droplets[i].MaxScale = SelnozoGame.RandomBetween(MinDropletScale, MaxDropletScale);
                droplets[i].ScaleSpeed = SelnozoGame.RandomBetween(MinDropletScaleChangeSpeed, MaxDropletScaleChangeSpeed);
                // The starting rotation is anywhere on the full circle.
                droplets[i].Rotation = SelnozoGame.RandomBetween(0, (float)Math.PI * 2);
                droplets[i].RotationSpeed = SelnozoGame.RandomBetween(MinDropletRotationSpeed, MaxDropletRotationSpeed);

                // About half the droplets spin the opposite way.
                if (SelnozoGame.Rand.Next(2) == 0)
                {
                    droplets[i].RotationSpeed = -droplets[i].RotationSpeed;
                }
            }
        }

        public static void LoadContent()
        {
            hueSaturationEffect = SelnozoGame.Content.Load<Effect>("Shaders/BackgroundHueSaturationShader");
            hueEffectParameter = hueSaturationEffect.Parameters["HueOffset"];

            dropletTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Animations/static_background_droplet");
            refractionMapTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Animations/static_background_refractor");
        }
        #endregion

        #region Update
        /// <summary>
        /// Animates the background.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (parameters == null)
            {
                return;
            }

            elapsedTime += gameTime.ElapsedGameTime.TotalMilliseconds;

            // Hue swings by up to ±MaxHueChange. Elapsed time is in milliseconds, so
            // HueChangeSpeed is in radians per millisecond.
            hueOffset = (float)(parameters.MaxHueChange * Math.Sin(elapsedTime * parameters.HueChangeSpeed));
            saturationOffset = (float)(parameters.MaxSaturationChange * Math.Sin(elapsedTime * parameters.SaturationChangeSpeed));

            for (int i = 0; i < droplets.Length; i++)
            {
                // X is rebuilt from StartPosition every frame, so the sway never drifts. Adding i
                // to the phase keeps droplets from swaying in step. The swing is 1 to 2.5 pixels.
                droplets[i].Position.X = droplets[i].StartPosition.X + (float)(droplets[i].HorizontalShift * Math.Sin(i + gameTime.TotalGameTime.TotalMilliseconds * droplets[i].HorizontalShiftSpeed));
                // Speeds are in pixels per millisecond. At 0.004–0.007, crossing the 840-pixel
                // window takes about 120 to 210 seconds.
                droplets[i].Position.Y += (float)gameTime.ElapsedGameTime.TotalMilliseconds * droplets[i].VerticalSpeed;

                // A droplet reaching the bottom re-enters at the top edge of the window with a new
                // speed and size.
                if (droplets[i].Position.Y >= MaxDropletY)
                {
                    droplets[i].Position = new Vector2(SelnozoGame.Rand.Next(MinDropletX, MaxDropletX), MinDropletY);
                    droplets[i].VerticalSpeed = SelnozoGame.RandomBetween(MinDropletVerticalSpeed, MaxDropletVerticalSpeed);
                    droplets[i].MaxScale = SelnozoGame.RandomBetween(MinDropletScale, MaxDropletScale);
                }

                // The scale swings between 0 and MaxScale at ScaleSpeed radians per millisecond;
                // adding i keeps droplets from pulsing in step.
                droplets[i].Scale = droplets[i].MaxScale * (float)Math.Abs(Math.Sin(i + elapsedTime * droplets[i].ScaleSpeed));
                // Rotation is 0.0002–0.0004 radians per millisecond, scaled by the frame time.
                droplets[i].Rotation += droplets[i].RotationSpeed * (float)(gameTime.ElapsedGameTime.TotalMilliseconds);
            }
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws the static background.
        /// </summary>
        public void Draw(GameTime gameTime, RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            if (parameters == null)
            {
                return;
            }

            DrawXBOXBackground(gameTime, spriteBatch, transitionAlpha);
        }

        public void DrawXBOXBackground(GameTime gameTime, RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            // The first pass draws the blurred refraction map into a second full-screen target,
            // which the shader reads in the next pass.
            spriteBatch.GraphicsDevice.SetRenderTarget(spriteBatch.FullScreenRenderTarget2);
            spriteBatch.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            Vector2 origin = new Vector2(refractionMapTexture.Width / 2, refractionMapTexture.Height / 2);
            Color color = Color.White;
            for (int i = 0; i < droplets.Length; i++)
            {
                spriteBatch.Draw(refractionMapTexture, droplets[i].Position, droplets[i].Scale, color, droplets[i].Rotation, origin);
            }
            spriteBatch.End();

            spriteBatch.GraphicsDevice.SetRenderTarget(spriteBatch.FullScreenRenderTarget);
            spriteBatch.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, hueSaturationEffect);

            // Set after Begin, because an immediate-mode Begin applies device state. The shader
            // reads the refraction map from texture slot 1.
            spriteBatch.GraphicsDevice.Textures[1] = spriteBatch.FullScreenRenderTarget2;

            // The pass is applied after the parameter is set, so the new hue value reaches the
            // device before the background is drawn.
            hueEffectParameter.SetValue(hueOffset);
            hueSaturationEffect.CurrentTechnique.Passes[0].Apply();

            color = Color.White;
            // Only the background takes the transition alpha. Droplets are drawn fully opaque.
            color.A = transitionAlpha;
            ((SpriteBatch)spriteBatch).Draw(parameters.StaticBackgroundTexture, Vector2.Zero, color);

            spriteBatch.End();

            // The scissor rectangle only takes effect because ScissorTestRasterizerState enables
            // the test. It keeps droplets inside ViewRect.
            spriteBatch.GraphicsDevice.ScissorRectangle = spriteBatch.ViewRect;
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, ScissorTestRasterizerState);
            origin = new Vector2(dropletTexture.Width / 2, dropletTexture.Height / 2);
            color = Color.White;
            for (int i = 0; i < droplets.Length; i++)
            {
                // Visible droplets are drawn unrotated. Only the refraction map uses each
                // droplet's rotation.
                spriteBatch.Draw(dropletTexture, droplets[i].Position, droplets[i].Scale, color, 0, origin);
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Uses no render targets and no shader. The background is drawn without the transition
        /// alpha.
        /// </summary>
        public void DrawSimpleBackground(GameTime gameTime, RelativeSpriteBatch spriteBatch, byte transitionAlpha)
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            spriteBatch.Draw(parameters.StaticBackgroundTexture, Vector2.Zero, Color.White);
            spriteBatch.End();

            spriteBatch.GraphicsDevice.ScissorRectangle = spriteBatch.ViewRect;
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, ScissorTestRasterizerState);
            Vector2 origin = new Vector2(dropletTexture.Width / 2, dropletTexture.Height / 2);
            Color color = Color.White;
            for (int i = 0; i < droplets.Length; i++)
            {
                spriteBatch.Draw(dropletTexture, droplets[i].Position, droplets[i].Scale, color, 0, origin);
            }
            spriteBatch.End();
        }
        #endregion
    }
}
