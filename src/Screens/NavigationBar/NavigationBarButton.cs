/*
 * Carries the data for one navigation bar button (which image to show, its label and a position
 * offset) and has no behaviour of its own.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Dx = Selnozo.SelnozoGame;

namespace Selnozo.Source.Screens.NavigationBar {
    // Defines a single navigation bar button entry
    public class NavigationBarButton
    {
        public NavigationBarButtonImage Image;
        public string Text;

        // Used to offset each button to space them apart
        public Vector2 Offset;

        /// <summary>
        /// The defaults are ImageA, an empty label rather than null, and a zero offset.
        /// </summary>
        public NavigationBarButton()
        {
            Image = NavigationBarButtonImage.ImageA;
            Text = string.Empty;
            Offset = Vector2.Zero;
        }

        /// <summary>
        /// Assigns the arguments as given; the text is not checked for null.
        /// </summary>
        public NavigationBarButton(NavigationBarButtonImage image, String text,
            Vector2 offset)
        {
            Image = image;
            Text = text;
            Offset = offset;
        }
    }
}
