/*
 * Holds one captioned block of help text as a pair of strings, set by the constructor and
 * changeable afterwards.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Selnozo.Source.Screens
{
    public class HelpTextParagraph {
        public string Caption
        {
            get;
            set;
        }

        public string Text
        {
            get;
            set;
        }

        /// <summary>
        /// Stores both arguments as given, with no check for null or empty values.
        /// </summary>
        public HelpTextParagraph(string caption, string text)
        {
            Caption = caption;
            Text = text;
        }
    }
}
