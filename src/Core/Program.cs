namespace RenroZo.Core
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (RenroZoMain xnaTest = new RenroZoMain())
            {
                xnaTest.Run();
            }
        }
    }
#endif
}
