using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// Custom menu entry for Sound Volume and Game Music Volume
    /// options, draws a volume meter next to the entry
    /// </summary>
    public class SoundsMenuEntry : MenuEntry
    {        
        /// <summary>
        /// Sound volume meter value
        /// 0 - none
        /// 1 - full sound volume
        /// </summary>
        public float MeterValue
        {
            get { return meterValue; }
            // The setter doesn't clamp. The meter only draws correctly for values from 0 to 1,
            // because the value scales the width of the source rectangle directly.
            set { meterValue = value; }
        }
        
        //Member variables
        private float meterValue = 1;
        
        /// <summary>
        /// Offset for volume meter
        /// </summary>
        private readonly Vector2 MeterOffset = new Vector2(400, -8);        

        /// <summary>
        /// These textures are static and shared by all sound entries. LoadContent must run before
        /// any Draw.
        /// </summary>
        private static Texture2D meterBackgroundTexture;
        private static Texture2D meterTexture;    

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="text">Option text</param>        
        public SoundsMenuEntry(string text)
            : base(text, "")
        {            
            
        }

        /// <summary>
        /// Custom construction, same as the parent's texture constructor
        /// </summary>
        /// <param name="text">Menu option</param>
        /// <param name="rolloverText">Help text shown when scrolled over</param>
        /// <param name="regularStateTextureName">Regular state texture</param>
        /// <param name="selectedStateTextureName">Selected state texture</param>
        public SoundsMenuEntry(string text, string rolloverText, string regularStateTextureName, string selectedStateTextureName) :
            base(text, rolloverText, regularStateTextureName, selectedStateTextureName)
        {            
        }

        /// <summary>
        /// Loads volume meter textures
        /// </summary>
        public static new void LoadContent()
        {
            //Volume meter
            meterBackgroundTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/sound_meter_bg");
            meterTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/sound_meter");
        }       

        /// <summary>
        /// Draws the menu entry and its volume meter.
        /// </summary>
        public override void Draw(MenuScreen screen, Vector2 position, int entryIndex,
            bool isSelected, bool drawBackground,
            Vector2 menuBackgroundPosition,
            Texture2D menuBackgroundTexture,
            GameTime gameTime)
        {
            base.Draw(screen, position, entryIndex, isSelected, drawBackground, 
                menuBackgroundPosition, menuBackgroundTexture, gameTime);   

            RelativeSpriteBatch spriteBatch = screen.ScreenManager.SpriteBatch;            

            //Shift fonts to left or right during transition
            float flyingTransitionOffset =
                (float)Math.Pow(screen.TransitionPosition, 2);

            // The meter sits 400 pixels right of and 8 pixels above the entry. It uses the same
            // eased slide as the rollover panel.
            Vector2 position_background = position + MeterOffset;
            
            //Screen transition/shift offset
            if (screen.ScreenState == ScreenState.TransitionOn)
                position_background.X -= flyingTransitionOffset * 256;
            else
                position_background.X += flyingTransitionOffset * 718;            

            //Meter background
            Color volumeMeterColor = Color.White;
            // Only the alpha channel follows the transition, the same way as the rollover
            // background in MenuEntry.
            volumeMeterColor.A = screen.TransitionAlpha;
            spriteBatch.Draw(meterBackgroundTexture, position_background,
                            volumeMeterColor);

            //Meter
            Rectangle source = new Rectangle(0, 0,
                (int)(meterTexture.Width * meterValue), meterTexture.Height);
            spriteBatch.Draw(meterTexture, position_background, source, volumeMeterColor);
        }

   }

}
