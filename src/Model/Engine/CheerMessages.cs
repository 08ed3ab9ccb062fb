/*
 * Maps a combo count to a random praise string. LoadContent fills three sets keyed by exact combo
 * counts 4, 7 and 9. GetMessage returns a random message from the first set whose count equals the
 * combo, or null otherwise. LoadContent must run first, or the foreach over a null array throws.
 */
namespace Selnozo.Source.Model.Engine
{
    public class CheerMessageSet
    {
        public int RequiredCombo;
        public string[] Messages;

        public CheerMessageSet(int requiredCombo, string[] messages)
        {
            RequiredCombo = requiredCombo;
            Messages = messages;
        }
    }

    public static class CheerMessages
    {
        private static CheerMessageSet[] cheerMessages;

        public static void LoadContent()
        {
            cheerMessages = new CheerMessageSet[3]
            {
                new CheerMessageSet(4, new string[]{ "Good!", "Nice!", "Well done!", "Way to go!" }),
                new CheerMessageSet(7, new string[]{ "Great!", "Very Good!", "Amazing!", "Remarkable!", "Combo Blast!" }),
                new CheerMessageSet(9, new string[]{ "Magnificent!", "Excellent!", "Unbelievable!", "Awesome!" })
            };
        }

        /// <summary>
        /// Gets a combo message.
        /// If no message found returns null.
        /// </summary>
        /// <param name="combo"></param>
        /// <returns></returns>
        public static string GetMessage(int combo)
        {
            foreach (CheerMessageSet messageSet in cheerMessages)
            {
                // Only an exact match counts, so a combo of 5 or 10 returns null, while 7 returns
                // one of five strings.
                if (messageSet.RequiredCombo == combo)
                {
                    // Next(Length) yields an index from 0 to Length - 1, so any entry of the
                    // matched set can be chosen.
                    return messageSet.Messages[SelnozoGame.Rand.Next(messageSet.Messages.Length)];
                }
            }
            return null;
        }
    }
}
