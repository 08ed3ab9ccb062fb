namespace Selnozo
{
#if WINDOWS || XBOX
    static class Program
    {
        public static SelnozoGame Game;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            using (Game = new SelnozoGame())
            {
                Game.Run();
            }
        }
    }
#endif
}
