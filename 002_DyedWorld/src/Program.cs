namespace DyedWorld
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // The game is disposed when the using block ends, even when Run ends by throwing.
            using (var game = new DyedWorld())
            {
                try
                {
                    game.Run();
                }
                catch
                {
                    // Passed on, so the runtime reports it and the process exits with an error code.
                    throw;
                }
            }
        }
    }
}
