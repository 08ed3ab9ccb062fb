using System;

namespace Selnozo.Source.Model.Awards
{
    /// <summary>
    /// Event arguments for the OnAwardUnlocked event.
    /// </summary>
    public class AwardUnlockedEventArgs : EventArgs
    {
        /// <summary>
        /// A Award object containing all the details of a Award including
        /// its description, name, type and GamerScore value (for achievements)
        /// and points value (for awards).
        /// </summary>
        public Award Award { get; private set; }

        /// <summary>
        /// The Gamertag of the player who unlocked the Award.
        /// </summary>
        public string Gamertag { get; private set; }


        /// <summary>
        /// Constructs an AwardUnlockedEventArgs with the specified award and gamertag.
        /// </summary>
        /// <param name="award">A Award object with the details of the unlocked award.</param>
        /// <param name="gamertag">The Gamertag of the player who unlocked the award.</param>
        public AwardUnlockedEventArgs(Award award, string gamertag)
        {
            // Both values are set only here; handlers see them read-only.
            this.Award = award;
            Gamertag = gamertag;
        }
    }
}
