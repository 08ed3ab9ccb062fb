/*
 * Draws board marbles, their link connectors and falling trails, using textures held in static
 * fields. LoadContent must run before any draw method, because every draw reads those fields and
 * they start out null. DrawMarble turns a marble's type into a texture and a square source frame
 * whose side is the texture height. It picks the frame by color for regular marbles and by the
 * caller's animation frame for the other types. DrawMarbleLink overlays a connector for some link
 * directions. DrawFallingMarbleTrail stacks twenty shrinking, fading, swaying copies of a per-type
 * trail texture above a falling marble.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selnozo.Source.Model.Engine;

namespace Selnozo.Source.View
{
    public static class MarbleRenderer
    {
        /// <summary>
        /// A strip of square frames, one per color, indexed by (int)marble.Color; blockers use the
        /// frame at index 10.
        /// </summary>
        public static Texture2D regularMarblesTexture;
        /// <summary>
        /// Ten slots indexed by (int)marble.Color, so a color value outside 0 to 9 throws; each
        /// entry is an animation strip.
        /// </summary>
        public static Texture2D[] lifeMarbleTextures = new Texture2D[10];
        public static Texture2D[] colorBombMarbleTextures = new Texture2D[10];
        public static Texture2D[] colororizerMarbleTextures = new Texture2D[10];
        public static Texture2D jokerMarbleTexture;
        public static Texture2D bombMarbleTexture;
        public static Texture2D stopperMarbleTexture;
        public static Texture2D lightningMarbleTexture;
        public static Texture2D tectonicMarbleTexture;
        public static Texture2D drillMarbleTexture;
        public static Texture2D blockerBreakerMarbleTexture;
        
        /// <summary>
        /// Drawn unscaled at the marble's position by DrawMarbleLink.
        /// </summary>
        public static Texture2D horizontalLinkTexture;
        public static Texture2D verticalLinkTexture;

        /// <summary>
        /// One trail per type that DrawFallingMarbleTrail's switch handles.
        /// </summary>
        public static Texture2D regularFallingMarbleTrailTexture;
        public static Texture2D jokerFallingMarbleTrailTexture;
        public static Texture2D bombFallingMarbleTrailTexture;
        public static Texture2D stopperFallingMarbleTrailTexture;
        public static Texture2D lightningFallingMarbleTrailTexture;
        public static Texture2D tectonicFallingMarbleTrailTexture;
        public static Texture2D drillFallingMarbleTrailTexture;
        public static Texture2D blockerBreakerFallingMarbleTrailTexture;
        public static Texture2D colorBombFallingMarbleTrailTexture;
        public static Texture2D colorizerFallingMarbleTrailTexture;

        /// <summary>
        /// The number of trail copies, and also the base horizontal shift in pixels.
        /// </summary>
        private const float FallingMarbleTrailLen = 20;
        /// <summary>
        /// Copy scale runs from this value at the marble end to the minimum at the far end.
        /// </summary>
        private const float MaxFallingMarbleTrailScale = 1;
        private const float MinFallingMarbleTrailScale = 0.3f;
        /// <summary>
        /// Sway width in pixels runs from the maximum at the marble end down to this value at the
        /// far end.
        /// </summary>
        private const float MinFallingMarbleTrailAmplitude = 5;
        private const float MaxFallingMarbleTrailAmplitude = 10;
        /// <summary>
        /// Vertical pixels between copies, so the last copy (i = 19) sits 133 pixels above the
        /// marble.
        /// </summary>
        private const float FallingMarbleTrailGap = 7;
        /// <summary>
        /// Divided by 255 when the trail tint is scaled.
        /// </summary>
        private const float MinFallingMarbleTrailAlpha = 20;
        private const float MaxFallingMarbleTrailAlpha = 1;

        /// <summary>
        /// Loads every marble texture through SelnozoGame.Content. File suffixes 1 to 10 land in
        /// slots 0 to 9, so color value k uses suffix k + 1.
        /// </summary>
        public static void LoadContent()
        {
            regularMarblesTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Regular/regular_marbles");
            lifeMarbleTextures[0] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Life/life_color_1");
            lifeMarbleTextures[1] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Life/life_color_2");
            lifeMarbleTextures[2] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Life/life_color_3");
            lifeMarbleTextures[3] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Life/life_color_4");
            lifeMarbleTextures[4] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Life/life_color_5");
            lifeMarbleTextures[5] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Life/life_color_6");
            lifeMarbleTextures[6] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Life/life_color_7");
            lifeMarbleTextures[7] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Life/life_color_8");
            lifeMarbleTextures[8] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Life/life_color_9");
            lifeMarbleTextures[9] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Life/life_color_10");
            colorBombMarbleTextures[0] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/ColorBomb/color_bomb_color_1");
            colorBombMarbleTextures[1] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/ColorBomb/color_bomb_color_2");
            colorBombMarbleTextures[2] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/ColorBomb/color_bomb_color_3");
            colorBombMarbleTextures[3] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/ColorBomb/color_bomb_color_4");
            colorBombMarbleTextures[4] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/ColorBomb/color_bomb_color_5");
            colorBombMarbleTextures[5] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/ColorBomb/color_bomb_color_6");
            colorBombMarbleTextures[6] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/ColorBomb/color_bomb_color_7");
            colorBombMarbleTextures[7] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/ColorBomb/color_bomb_color_8");
            colorBombMarbleTextures[8] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/ColorBomb/color_bomb_color_9");
            colorBombMarbleTextures[9] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/ColorBomb/color_bomb_color_10");
            colororizerMarbleTextures[0] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Colorizer/colorizer_color_1");
            colororizerMarbleTextures[1] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Colorizer/colorizer_color_2");
            colororizerMarbleTextures[2] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Colorizer/colorizer_color_3");
            colororizerMarbleTextures[3] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Colorizer/colorizer_color_4");
            colororizerMarbleTextures[4] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Colorizer/colorizer_color_5");
            colororizerMarbleTextures[5] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Colorizer/colorizer_color_6");
            colororizerMarbleTextures[6] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Colorizer/colorizer_color_7");
            colororizerMarbleTextures[7] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Colorizer/colorizer_color_8");
            colororizerMarbleTextures[8] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Colorizer/colorizer_color_9");
            colororizerMarbleTextures[9] = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Colorizer/colorizer_color_10");
            jokerMarbleTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Joker/joker");
            bombMarbleTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Bomb/bomb");
            lightningMarbleTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Lightning/lightning");
            tectonicMarbleTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Tectonic/tectonic_charge");
            drillMarbleTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Drill/drill");
            blockerBreakerMarbleTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/BlockerBreaker/blocker_breaker");
            stopperMarbleTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Stopper/stopper");

            // These paths must match the trail fields read by DrawFallingMarbleTrail, or that
            // method gets null for the type.
            regularFallingMarbleTrailTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Regular/regular_falling_marble_trail");
            jokerFallingMarbleTrailTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Joker/joker_falling_marble_trail");
            bombFallingMarbleTrailTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Bomb/bomb_falling_marble_trail");
            lightningFallingMarbleTrailTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Lightning/lightning_falling_marble_trail");
            tectonicFallingMarbleTrailTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Tectonic/tectonic_falling_marble_trail");
            drillFallingMarbleTrailTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Drill/drill_falling_marble_trail");
            colorBombFallingMarbleTrailTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/ColorBomb/color_bomb_falling_marble_trail");
            colorizerFallingMarbleTrailTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Colorizer/colorizer_falling_marble_trail");
            blockerBreakerFallingMarbleTrailTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/BlockerBreaker/blocker_breaker_falling_marble_trail");
            stopperFallingMarbleTrailTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/Stopper/stopper_falling_marble_trail");

            horizontalLinkTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/MarbleLinks/horizontal_marble_link");
            verticalLinkTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Marbles/MarbleLinks/vertical_marble_link");
        }

        /// <summary>
        /// Frame n of a strip starts at n times the texture height. With Height 64, a regular
        /// marble of color 3 uses the source X 192, width and height 64. Except for Regular and
        /// Blocker, every case selects the frame with animationFrame, so the caller must keep it
        /// inside that strip's frame count.
        /// </summary>
        public static void DrawMarble(RelativeSpriteBatch spriteBatch, Marble marble, Vector2 position, Color color, int animationFrame)
        {
            Texture2D markill;
            Rectangle? source = null;
            switch (marble.Type)
            {
                case MarbleType.Regular:
                    markill = regularMarblesTexture;
                    // Regular marbles are not animated; the color alone picks the frame.
                    source = new Rectangle(markill.Height * (int)marble.Color, 0, markill.Height, markill.Height);
                    break;
                case MarbleType.LifeRestore:
                    markill = lifeMarbleTextures[(int)marble.Color]; //texture
                    source = new Rectangle(markill.Height * animationFrame, 0, markill.Height, markill.Height);
                    break;
                case MarbleType.ColorBomb: 
                    markill = colorBombMarbleTextures[(int)marble.Color];
                    source = new Rectangle(markill.Height * animationFrame, 0, markill.Height, markill.Height);
                    break;
                case MarbleType.Colorizer: 
                    markill = colororizerMarbleTextures[(int)marble.Color];
                    source = new Rectangle(markill.Height * animationFrame, 0, markill.Height, markill.Height);
                    break;
                case MarbleType.Joker:
                    markill = jokerMarbleTexture;
                    source = new Rectangle(markill.Height * animationFrame, 0, markill.Height, markill.Height);
                    break;
                case MarbleType.Blocker:
                    markill = regularMarblesTexture;
                    // Blockers share the regular strip and take the fixed frame at X = 10 ×
                    // Height.
                    source = new Rectangle(markill.Height * 10, 0, markill.Height, markill.Height);
                    break;
                case MarbleType.Bomb:
                    markill = bombMarbleTexture;
                    source = new Rectangle(markill.Height * animationFrame, 0, markill.Height, markill.Height);
                    break;
                case MarbleType.Stopper:
                    markill = stopperMarbleTexture;
                    source = new Rectangle(markill.Height * animationFrame, 0, markill.Height, markill.Height);
                    break;
                case MarbleType.Lightning:
                    markill = lightningMarbleTexture;
                    source = new Rectangle(markill.Height * animationFrame, 0, markill.Height, markill.Height);
                    break;
                case MarbleType.TectonicCharge:
                    markill = tectonicMarbleTexture;
                    source = new Rectangle(markill.Height * animationFrame, 0, markill.Height, markill.Height);
                    break;
                case MarbleType.Drill:
                    markill = drillMarbleTexture;
                    source = new Rectangle(markill.Height * animationFrame, 0, markill.Height, markill.Height);
                    break;
                case MarbleType.BlockerBreaker:
                    markill = blockerBreakerMarbleTexture;
                    source = new Rectangle(markill.Height * animationFrame, 0, markill.Height, markill.Height);
                    break;
                default: markill = null;break;            
            }
            Vector2 origin, pos;
            // Unrotated marbles are drawn from their top-left corner. Rotated ones pivot around
            // the frame center, and the position moves by the same origin so the unrotated
            // footprint stays in place. With Height 64 the origin is (32, 32), from integer
            // division.
            if (marble.Rotation == 0)
            {
                origin = Vector2.Zero;
                pos = position;
            }
            else
            {
                origin = new Vector2(markill.Height / 2, markill.Height / 2);
                pos = position + origin;
            }
            // Scale and Rotation come from the marble itself; tint comes from the caller.
            spriteBatch.Draw(markill, pos, marble.Scale, color, marble.Rotation, origin, source);
        }

        /// <summary>
        /// Draws nothing for NoLink or a breaking marble. BottomLink draws the vertical piece and
        /// RightLink the horizontal one, while LeftLink draws nothing.
        /// </summary>
        public static void DrawMarbleLink(RelativeSpriteBatch spriteBatch, Marble marble, Vector2 position, Color color)
        {
            Texture2D linkTexture = null;
            if (marble.Link != MarbleLink.NoLink && marble.Animation != Animation.Breaking)
            {
                switch (marble.Link)
                {
                    case MarbleLink.BottomLink:
                        linkTexture = verticalLinkTexture;
                        break;
                    case MarbleLink.LeftLink:
                        break;
                    case MarbleLink.RightLink:
                        linkTexture = horizontalLinkTexture;
                        break;
                }
                // Reached for LeftLink and for any link value the switch does not list.
                if(linkTexture == null)
                    return;
                // Drawn with no scale or rotation, unlike the marble in DrawMarble.
                spriteBatch.Draw(linkTexture, position, color);
            }
        }

        private static int tempInt;


        /// <summary>
        /// Returns at once for types without a trail texture. Copy i sits 7·i pixels above position
        /// and 20 pixels to its right plus a sway. Its size, brightness and sway width all shrink
        /// toward the far end along a SmoothStep curve.
        /// </summary>
        public static void DrawFallingMarbleTrail(RelativeSpriteBatch spriteBatch, Marble marble, Vector2 position,GameTime gameTime)
        {
            Texture2D markill;
            Color c = Color.White;
            switch (marble.Type)
            {
                case MarbleType.Regular:
                    markill = regularFallingMarbleTrailTexture;
                    // Only regular trails take the marble's color; every other type keeps white,
                    // so its texture colors show unchanged.
                    c = Marble.MarbleColorToColor(marble.Color);
                    break;
                case MarbleType.ColorBomb: markill = colorBombFallingMarbleTrailTexture; break;
                case MarbleType.Colorizer: markill = colorizerFallingMarbleTrailTexture; break;
                case MarbleType.Joker: markill = jokerFallingMarbleTrailTexture; break;
                case MarbleType.Bomb: markill = bombFallingMarbleTrailTexture; break;
                case MarbleType.Stopper: markill = stopperFallingMarbleTrailTexture; break;
                case MarbleType.Lightning: markill = lightningFallingMarbleTrailTexture; break;
                case MarbleType.TectonicCharge: markill = tectonicFallingMarbleTrailTexture; break;
                case MarbleType.Drill: markill = drillFallingMarbleTrailTexture; break;
                case MarbleType.BlockerBreaker: markill = blockerBreakerFallingMarbleTrailTexture; break;
                // Other types have no trail.
                default: return;
            }
            Color c2 = c;
            Vector2 pos;
            // The origin is the texture's bottom center, so each copy hangs from its computed
            // point.
            Vector2 origin = new Vector2(markill.Width / 2, markill.Height);
            // With the loop variable at 0, the sine term below is 0, so the copy nearest the
            // marble does not sway.
            for (float i = 0; i < FallingMarbleTrailLen; i++)
            {
                // The copies fade from 20 / 255 of c at the marble to 1 / 255 at the far end.
                c2 = c * (MathHelper.SmoothStep(MinFallingMarbleTrailAlpha, MaxFallingMarbleTrailAlpha, ((float)i / (float)FallingMarbleTrailLen)) / 255.0f);
                pos = position;
                // Every copy starts from the same base point, 20 pixels right of position.
                pos.X += FallingMarbleTrailLen;
                // Sway width falls from 10 at i = 0 to about 5.04 at i = 19, where t = 0.95 gives
                // SmoothStep weight 0.99275.
                float sin = MathHelper.SmoothStep(MaxFallingMarbleTrailAmplitude, MinFallingMarbleTrailAmplitude, ((float)i / (float)FallingMarbleTrailLen));
                // The time is taken modulo pi and multiplied by i, so the phase repeats every pi
                // seconds and copies farther up swing at higher frequency.
                pos.X += sin * (float)Math.Sin((gameTime.TotalGameTime.TotalSeconds % 3.1415927f) * i);
                // Each copy is placed higher up the screen, moving away from the marble.
                pos.Y -= FallingMarbleTrailGap*  i;
                // Scale goes from 1 at the marble to about 0.3 at the far end; halfway, at t =
                // 0.5, it is 0.65.
                spriteBatch.Draw(markill, pos, MathHelper.SmoothStep(MaxFallingMarbleTrailScale, MinFallingMarbleTrailScale, ((float)i / (float)FallingMarbleTrailLen)), c2, 0, origin);
            }
        }
    }
}
