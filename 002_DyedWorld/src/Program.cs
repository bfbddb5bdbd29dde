/*
 * Entry point that creates the DyedWorld application and runs its game loop.
 */
namespace DyedWorld
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // The using block disposes the game once Run returns.
            using (var game = new DyedWorld())
            {
                game.Run();
            }
        }
    }
}
