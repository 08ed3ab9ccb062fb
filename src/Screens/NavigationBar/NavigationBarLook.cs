/*
 * Holds where a navigation bar sits, how far button text is shifted and which buttons it shows.
 * The parameterless constructor gives zero vectors and an empty button array rather than null.
 */
using Microsoft.Xna.Framework;

namespace Selnozo.Source.Screens.NavigationBar
{
    public class NavigationBarLook
    {
        public Vector2 Anchor;
        public Vector2 ButtonTextOffset;
        public NavigationBarButton[] Buttons;

        public NavigationBarLook()
        {
            Anchor = new Vector2();
            ButtonTextOffset = new Vector2();
            Buttons = new NavigationBarButton[0];
        }

        public NavigationBarLook(Vector2 anchor, Vector2 buttonTextOffset, params NavigationBarButton[] buttons)
        {
            Anchor = anchor;
            ButtonTextOffset = buttonTextOffset;
            Buttons = buttons;
        }
    }
}
