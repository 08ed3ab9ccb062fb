/*
 * Holds one award slot's screen position and four integers, one per direction, which the
 * constructor stores unchanged; nothing here reads or follows them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
    public class AwardsScreenEntry
    {
        #region Fields

        public Vector2 Position;

        /// <summary>
        /// No range is enforced, so any int, including a negative one, is kept as given.
        /// </summary>
        public int LeftNavigation;
        public int RightNavigation;
        public int UpNavigation;
        public int DownNavigation;

        #endregion

        #region @Structors

        public AwardsScreenEntry(Vector2 position, int leftNavigation, int rightNavigation, int upNavigation, int downNavigation)
        {
            Position = position;

            LeftNavigation = leftNavigation;
            RightNavigation = rightNavigation;
            UpNavigation = upNavigation;
            DownNavigation = downNavigation;
        }

        #endregion
    }
}
