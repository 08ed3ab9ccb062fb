using System.Xml.Serialization;

namespace Selnozo.Source.Model.Awards
{
    /// <summary>
    /// Encapsules an achievement object and the progress made towards unlocking the achievement
    /// by a gamertag
    /// </summary>
    public class AwardProgress
    {
        /// <summary>
        /// Achievement object.
        /// </summary>
        public Award Award { get; set; }

        /// <summary>
        /// Gamertag of the player whose achievement progress is captured in an instance of this class.
        /// </summary>
        public string Gamertag { get; set; }

        /// <summary>
        /// How much progress has been made towards unlocking the achievement.
        /// </summary>
        public int Progress { get; set; }

        /// <summary>
        /// The achievement is considered to be unlocked only after a certain progress amount (ProgressNeeded)
        /// is reached. The ProgressNeeded field is a field in the achievement object. This property evaluates to
        /// true id the current progress amount (Progress) is greater than or equal to the ProgressNeeded.
        /// </summary>
        [XmlIgnore]
        public bool IsUnlocked
        {
            get
            {
                // Award must be set before this is read. Reaching ProgressNeeded exactly counts,
                // so 5 of 5 is unlocked. The value is derived, which is why it is not serialized.
                return this.Progress >= Award.ProgressNeeded;
            }
        }
    }
}
