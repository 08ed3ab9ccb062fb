using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    public class MenuEntry
    {
        //Static members
        private static Texture2D selectedMenuItemBackgroundTexture;
        /// <summary>
        /// Shifts the highlight bar 28 pixels left of the entry position. Draw then adds half of
        /// selectedTexture's height to Y, so the bar is centred on texture-based entries.
        /// </summary>
        private static readonly Vector2 SelectedItemBackgroundOffset = new Vector2(-28, 1);

        private static Texture2D rolloverBackgroundTexture;
        private static readonly Vector2 RolloverTextBackgroundOffset = new Vector2(660, 180);
        private static readonly Vector2 RolloverTextOffset = new Vector2(712, 222);
        

        private static readonly Vector2 RolloverLinkOffset = new Vector2(390, 17);
        /// <summary>
        /// Two link textures that alternate between entries by index: even entries use the first,
        /// odd entries the second.
        /// </summary>
        private static Texture2D[] rolloverLinkTextures = new Texture2D[2];

        /// <summary>
        /// -1 means the menu font's original spacing hasn't been recorded yet. The font object is
        /// shared and its Spacing gets overwritten on selection, so the first value read is kept as
        /// the baseline to restore.
        /// </summary>
        private static float DefaultFontSpacing = -1;

        //Members       
        private string text;
        private string rolloverText;
        private float selectionFade;

        private Color regularColor = new Color(255, 132, 74);
        private Color selectedColor = Color.Fuchsia;

        //Members
        private string regularTextureName;
        private string selectedTextureName;


        private Texture2D regularTexture;
        private Texture2D selectedTexture;

        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;
        
        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // Resetting the fade on selection drops the pulse to zero. The highlight then builds
            // up again over about a quarter second in Update.
            selectionFade = 0f;
            
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }
        

        /// <summary>
        /// Constructor for test menu entries
        /// </summary>
        /// <param name="text">Menu option</param>
        /// <param name="rolloverText">Help text describes what option does when scrolled over</param>
        public MenuEntry(string text, string rolloverText)
        {
            this.text = text;
            this.rolloverText = rolloverText;
        }

        /// <summary>
        /// Constructor for texture menu entries, where texture name parameters
        /// specify asset names for textures that should be used for regular and focused
        /// states of the menu entry
        /// </summary>
        /// <param name="text">Menu option</param>
        /// <param name="rolloverText">Help text describes what option does when scrolled over</param>
        /// <param name="regularStateTextureName">Regular state texture</param>
        /// <param name="selectedStateTextureName">When entry is active (focused, selected) draw this</param>
        public MenuEntry(string text, string rolloverText, string regularStateTextureName, string selectedStateTextureName)
        {
            this.text = text;
            this.rolloverText = rolloverText;
            this.regularTextureName = regularStateTextureName;
            this.selectedTextureName = selectedStateTextureName;
        }

        /// <summary>
        /// Loads graphics content for menu entry
        /// </summary>
        public void LoadItemContent()
        {
            //Load textures
            if (regularTexture == null) 
                if (regularTextureName != null && regularTextureName != string.Empty)                                   
                    regularTexture = SelnozoGame.Content.Load<Texture2D>(regularTextureName);            

            if (selectedTexture == null)
                if (selectedTextureName != null && selectedTextureName != string.Empty)                   
                    selectedTexture = SelnozoGame.Content.Load<Texture2D>(selectedTextureName);            

        }

        /// <summary>
        /// Loads graphics content this menu entry. Since all menu entries
        /// share one background texture for rollover state, so we can
        /// download it through static code...
        /// </summary>
        public static void LoadContent()
        {
            selectedMenuItemBackgroundTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Backgrounds/selected_menu_item_bg");
            rolloverBackgroundTexture = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Backgrounds/menu_rollover_bg");

            // Asset names are numbered from 1, so index 0 loads "menu_rollover_link_1".
            for (int i = 0; i < rolloverLinkTextures.Length; ++i)
                rolloverLinkTextures[i] = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/Backgrounds/menu_rollover_link_" + (i + 1).ToString());
        }
        
        /// <summary>
        /// Updates state of the menu entry
        /// </summary>
        /// <param name="screen">Owning screen</param>
        /// <param name="isSelected">If entry is selected</param>
        /// <param name="gameTime">Game time</param>
        public virtual void Update(MenuScreen screen, bool isSelected,
                                   GameTime gameTime)
        {
            // At 4 units per second the selection fade goes from 0 to 1, or back, in 0.25 s, and
            // is clamped to that range.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position, int entryIndex,
                                 bool isSelected, bool drawBackground,
                                 Vector2 menuBackgroundPosition,
                                 Texture2D menuBackgroundTexture,
                                 GameTime gameTime)
        {
            RelativeSpriteBatch spriteBatch = screen.ScreenManager.SpriteBatch;

            //Shift fonts to left or right during transition
            float flyingTransitionOffset = (float)Math.Pow(screen.TransitionPosition, 2);
            
            //Pulsate if selected
            double time = gameTime.TotalGameTime.TotalSeconds;
            // Sine plus one gives a value from 0 to 2. With the 0.05 factor below, the selected
            // entry's scale swings between 1.0 and 1.1, and it stays at 1 while selectionFade is
            // 0.
            float pulsate = (float)Math.Sin(time * 6) + 1;

            // Scale only pulsates in proportion to selectionFade, so entries that aren't selected
            // stay at 1.
            float scale = 1 + pulsate * 0.05f * selectionFade;

            //Scale for overlap animation
            float scaleOverlap = MathHelper.Clamp((1.0f - screen.TransitionPosition) * 1.3f, 0.0f, 1.0f);

            //Draw main menu background
            if (drawBackground)
            {
                Color backgroundColor = Color.White * ((float)screen.TransitionAlpha / 255f);
                Vector2 backgroundPosition = menuBackgroundPosition;

                // Squaring TransitionPosition eases the slide. Entries come in from up to 256
                // pixels to the right and leave up to 718 pixels to the left. The rollover panel
                // and sound meter mirror this, moving in the opposite direction.
                if (screen.ScreenState == ScreenState.TransitionOn)
                    backgroundPosition.X += flyingTransitionOffset * 256;
                else
                    backgroundPosition.X -= flyingTransitionOffset * 718;

                if (menuBackgroundTexture != null)
                    spriteBatch.Draw(menuBackgroundTexture, backgroundPosition, backgroundColor);
            }
            
            //Draw main menu items (marbles, bullets)
            Color color = isSelected ? selectedColor : regularColor;

            Vector2 currentEntryPosition = position;

            if (screen.ScreenState == ScreenState.TransitionOn)
                currentEntryPosition.X += flyingTransitionOffset * 256;
            else
                currentEntryPosition.X -= flyingTransitionOffset * 718;

            //Draw selected item's background
            Vector2 origin = new Vector2(selectedMenuItemBackgroundTexture.Width / 2, selectedMenuItemBackgroundTexture.Height / 2);
            // A texture entry centres the bar on its selected-state texture; a text-only entry,
            // whose text is centred on position.Y, adds nothing. It is only drawn while the screen
            // is Active.
            if (isSelected && screen.ScreenState == ScreenState.Active)
            {
                spriteBatch.Draw(selectedMenuItemBackgroundTexture, currentEntryPosition + new Vector2(SelectedItemBackgroundOffset.X, SelectedItemBackgroundOffset.Y + (selectedTexture == null ? 0 : selectedTexture.Height / 2)), scale, Color.White, 0, origin);
            }
            
            //Draw text, centered on the middle of each line, add flash to text when active
            color *= (float)screen.TransitionAlpha / 255;

            // The menu font is shared by every entry. Its Spacing is changed here on each draw, so
            // every entry must set it, not just the selected one.
            SpriteFont font = screen.ScreenManager.MenuItemFont;            

            //Store default font spacing for next use
            if (DefaultFontSpacing == -1)
                DefaultFontSpacing = font.Spacing;

            //If selected, apply font kerning effect
            if (isSelected == true)
                font.Spacing = (1.2f) * DefaultFontSpacing * scale;
            else
                font.Spacing = DefaultFontSpacing;            

            // A vertical origin of half the line spacing centres text entries on position.Y.
            origin = new Vector2(0, font.LineSpacing / 2);
            //If text only entry draw
            //else draw only texture states
            if ((regularTexture != null) && (selectedTexture != null))
            {
                Texture2D tex = (isSelected) ? selectedTexture : regularTexture;
                spriteBatch.Draw(tex, currentEntryPosition, 1 * scaleOverlap, 
                    Color.White * ((float)screen.TransitionAlpha / 255f)); 
            }
            else                            
                spriteBatch.DrawString(font, text, currentEntryPosition, color, 0,
                    origin, scale * scaleOverlap, SpriteEffects.None, 0);
            

            //Draw rollover help text
            if (isSelected == true && rolloverText != null && rolloverText != string.Empty)
            {
                //Draw bg
                Vector2 pos = RolloverTextBackgroundOffset;

                //Screen transition/shift offset
                if (screen.ScreenState == ScreenState.TransitionOn)
                    pos.X -= flyingTransitionOffset * 256;
                else
                    pos.X += flyingTransitionOffset * 718;

                pos.Y += rolloverBackgroundTexture.Height / 2;
                origin.X = 0;
                origin.Y = rolloverBackgroundTexture.Height / 2;

                Color c = Color.White;
                // Only the alpha channel fades here, while the RGB stays at full white, unlike the
                // premultiplied fading used elsewhere.
                c.A = screen.TransitionAlpha;
                spriteBatch.Draw(rolloverBackgroundTexture, pos, 1, c, 0, origin);

                //Draw text
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    Vector2 p = RolloverTextOffset;

                    //Screen transition/shift offset
                    if (screen.ScreenState == ScreenState.TransitionOn)
                        p.X -= flyingTransitionOffset * 256;
                    else
                        p.X += flyingTransitionOffset * 718;

                    c = Color.Gray;
                    c.A = screen.TransitionAlpha;

                    spriteBatch.DrawString(screen.ScreenManager.MenuRolloverFont, rolloverText,
                                           p, c, 0, Vector2.Zero,
                                           screen.ScreenState == ScreenState.TransitionOff ? 1 : scaleOverlap,
                                           SpriteEffects.None, 0);
                }

                //Draw left-side link
                if (screen.ScreenState == ScreenState.Active)
                {
                    Vector2 p = position + RolloverLinkOffset;
                    // entryIndex must not be negative. A negative index would make the modulo
                    // negative and index outside the array.
                    Texture2D texture = rolloverLinkTextures[entryIndex % rolloverLinkTextures.Length];

                    // An origin at the texture's right edge and vertical middle anchors the link
                    // by that edge to position + RolloverLinkOffset.
                    origin.X = texture.Width;
                    origin.Y = texture.Height / 2;                    

                    spriteBatch.Draw(texture, p, 1, Color.White, 0, origin);
                }
            }
        }

        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // The two extra pixels leave a small gap between stacked entries.
            return screen.ScreenManager.MenuItemFont.LineSpacing + 2;
        }
    }
}
