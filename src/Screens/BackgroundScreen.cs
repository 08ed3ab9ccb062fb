/*
 * A screen with transitions of a hundredth of a second that draws nothing itself and always
 * updates as if nothing covers it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Selnozo.Source.Screens
{
    public class BackgroundScreen : GameScreen
    {
        #region Initialization

        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(.01);
            TransitionOffTime = TimeSpan.FromSeconds(.01);
        }

        public static void LoadContent()
        {
        }

        #endregion

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false rather than coveredByOtherScreen means the base update is never told
            // this screen is covered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
        }
    }
}
