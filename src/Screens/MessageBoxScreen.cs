/*
 * A popup dialog that draws a caption and a message on a shared background over a darkened view of
 * the screens beneath it, fading everything with the base class's transition position. The
 * constructor marks it as a popup, so screens underneath do not transition off, and gives it 0.2
 * second transitions both ways. The background texture and both fonts are static and shared by
 * every instance, so the static LoadContent must run before any box is drawn.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    public class MessageBoxScreen : GameScreen
    {
        protected static readonly Vector2 DialogBackgroundAnchor = new Vector2( 318f, 125f );
        protected static readonly Vector2 DefaultDialogCaptionOffset = new Vector2( 40f, 13f );
        protected static readonly Vector2 DefaultDialogTextOffset = new Vector2( 50f, 150f );

        protected static readonly Color DefaultDialogCaptionColor = Color.White;
        protected static readonly Color DefaultDialogTextColor = Color.White;

        protected string caption;
        protected string message;
        /// <summary>
        /// Per-instance text offset so a derived box can move its message, while the caption offset
        /// stays fixed.
        /// </summary>
        protected Vector2 messageBoxTextOffset = DefaultDialogTextOffset;

        /// <summary>
        /// Shared by every message box and null until the static LoadContent runs.
        /// </summary>
        protected static Texture2D messageBoxBackgroundTexture;
        protected static SpriteFont messageBoxCaptionFont;
        protected static SpriteFont messageBoxTextFont;

        public MessageBoxScreen( string caption, string message ) {
            this.caption = caption;
            this.message = message;

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds( 0.2 );
            TransitionOffTime = TimeSpan.FromSeconds( 0.2 );
        }

        /// <summary>
        /// Loads static background, caption and text textures (not the title)
        /// </summary>
        public static void LoadContent() {
            // These assets load here, not in LoadScreenContent, so loading once covers every box.
            messageBoxBackgroundTexture = SelnozoGame.Content.Load<Texture2D>( "Textures/Screens/Backgrounds/message_box_bg" );
            messageBoxCaptionFont = SelnozoGame.Content.Load<SpriteFont>( "Textures/Fonts/MessageBoxCaptionFont" );
            messageBoxTextFont = SelnozoGame.Content.Load<SpriteFont>( "Textures/Fonts/MessageBoxTextFont" );
        }

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw( GameTime gameTime ) {
            RelativeSpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Darkens the screens below in step with the transition, e.g. fully active alpha 255
            // times 0.707 gives 180 after the int cast, and fully off gives 0.
            ScreenManager.FadeBackBufferToBlack( (int)( TransitionAlpha * PopupBackgroundFadeFactor ) );

            spriteBatch.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
            // Opacity runs from 0.2 at TransitionPosition 1 to 1.0 at position 0, so the panel
            // never fades out fully while the text does.
            spriteBatch.Draw( messageBoxBackgroundTexture, DialogBackgroundAnchor, 1f, Color.White * 
                             ( 0.2f + 0.8f * ( 1f - TransitionPosition ) ), 0f, Vector2.Zero );

            // A null caption or message simply skips that line of text.
            if( caption != null )
                spriteBatch.DrawString( messageBoxCaptionFont, caption, DialogBackgroundAnchor + DefaultDialogCaptionOffset, 
                                 DefaultDialogCaptionColor * ( 1f - TransitionPosition ), 0f, Vector2.Zero, 1f, SpriteEffects.None, 0 );

            if( message != null )
                spriteBatch.DrawString( messageBoxTextFont, message, DialogBackgroundAnchor + messageBoxTextOffset,
                                 DefaultDialogTextColor * ( 1f - TransitionPosition ), 0f, Vector2.Zero, 1f, SpriteEffects.None, 0 );

            spriteBatch.End();
        }
    }
}
