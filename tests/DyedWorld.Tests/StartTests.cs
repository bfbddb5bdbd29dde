/*
 * Checks that creating a Game initialises every system and writes the start-up lines to the three
 * logs. It also checks that Escape shuts the game down and closes the logger.
 */
using Microsoft.Xna.Framework.Input;
using DyedWorld.Systems;
using Xunit;

namespace DyedWorld.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartRunsEverySystemAndWritesTheLogs()
        {
            Game game = new Game();

            string log = Game.Log("DyedWorld.log");
            // Each line only has to appear somewhere in the log; their order is not checked.
            foreach (string line in new[] { "Logging Started", "Level Loader Initialised", "Audio System Initialised", "Component Manager Initialised", "Entity Manager Initialised", "Component System Initialised" })
            {
                Assert.Contains(line, log);
            }
            Assert.Contains("Error Logging Started", Game.Log("Errors.log"));
            Assert.Contains("Level master file loaded", Game.Log("Loading.log"));
        }

        [Fact]
        public void EscapeQuits()
        {
            Game game = new Game();
            Game.Input(null, null, Keys.Escape);

            // The Escape frame still returns true; the next step returns false once shut down.
            Assert.True(game.Step(1));
            Assert.False(game.Step(1));
            Assert.Equal(GameState.GS_ShutDown, GamePlaySys.Instance().GetGameState());
            Assert.Contains("Logger Closed", Game.Log("DyedWorld.log"));
        }
    }
}
