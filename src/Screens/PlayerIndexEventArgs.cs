using System;

using Microsoft.Xna.Framework;

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// Custom eventargs which includs the player that issued the input
    /// </summary>
    public class PlayerIndexEventArgs : EventArgs
    {
        /// <summary>
        /// Fixed at construction, so handlers cannot change which player raised the event.
        /// </summary>
        private PlayerIndex playerIndex;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="playerIndex">player who issued input</param>
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        /// <summary>
        /// Gets the player index
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
