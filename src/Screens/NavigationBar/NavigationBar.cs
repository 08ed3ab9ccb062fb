using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens.NavigationBar
{
    public class NavigationBar
    {
        /// <summary>
        /// Indexed by (int)ButtonImage. LoadContent fills the A, B, X and Y slots, and it must run
        /// before any Draw.
        /// </summary>
        public static Texture2D[] buttonTextures = new Texture2D[4]; 
        public static SpriteFont navigationBarTextFont;
        
        /// <summary>
        /// The currently active navigation bar look.
        /// </summary>
        private NavigationBarLook look;

        public NavigationBar()
        {
            // Starting with the empty look means Draw never sees a null look.
            SetLook(NavigationBarLooks.EmptyLook);
        }

        /// <summary>
        /// Loads graphics content for the navigation bar
        /// </summary>
        public static void LoadContent() 
        {
            // Load the textures that will be used to draw buttons
            buttonTextures[(int)NavigationBarButtonImage.ImageA] = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/NavigationBar/ButtonImageA");
            buttonTextures[(int)NavigationBarButtonImage.ImageB] = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/NavigationBar/ButtonImageB");
            buttonTextures[(int)NavigationBarButtonImage.ImageX] = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/NavigationBar/ButtonImageX");
            buttonTextures[(int)NavigationBarButtonImage.ImageY] = SelnozoGame.Content.Load<Texture2D>("Textures/Screens/NavigationBar/ButtonImageY");

            // Load the textures that will be used to draw the eleemts of the navigation bar
            navigationBarTextFont = SelnozoGame.Content.Load<SpriteFont>("Textures/Fonts/NavigationBarTextFont");
        }

        /// <summary>
        /// Updates the state of the NavigationBar
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime) 
        {
        }

        /// <summary>
        /// Draws the Navigation Bar.
        /// </summary>
        /// <param name="spriteBatch">The Sprite Batch to draw the NavigationBar with.</param>
        public void Draw(RelativeSpriteBatch spriteBatch)
        {
            // If we are not active then DON'T draw
            if (!Program.Game.IsActive)
            {
                // Nothing is drawn while the game window is inactive.
                return;
            }

            // Begin and End are both called inside this method, so the caller must not have the
            // batch already open.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            Vector2 buttonPosition;

            // Draw all buttons.
            foreach (NavigationBarButton button in look.Buttons)
            {
                // For example, anchor (100,650), offset (20,0) and text offset (40,5) place the
                // icon at (120,650) and the text at (160,655).
                buttonPosition = look.Anchor + button.Offset;
                spriteBatch.Draw(buttonTextures[(int)button.Image], buttonPosition, Color.White);

                buttonPosition += look.ButtonTextOffset;
                spriteBatch.DrawString(NavigationBar.navigationBarTextFont, button.Text, buttonPosition,
                    Color.Gray, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Sets the Navigation Bar look.
        /// </summary>
        /// <param name="newLook">The look to set on the Navigation Bar.</param>
        public void SetLook(NavigationBarLook newLook)
        {
            look = newLook;
        }
    }
}
