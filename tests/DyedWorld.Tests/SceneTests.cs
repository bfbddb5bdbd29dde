/*
 * Drives the game frame by frame through its scenes: from the logo into Level1, back to the main
 * menu after a win or a loss, into the Test level, and out through a pad quit, along with the
 * checkpoint and on-screen paint rules. Each test creates a Game, feeds input through Game.Input
 * and advances with game.Step. It reads state through the GamePlaySys, EntityManager and
 * GraphicsSys singletons. The tests expect Step to return true while running and on the frame that
 * shuts down, then false afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xen;
using Xen.Ex.Graphics;
using DyedWorld.Components;
using DyedWorld.Systems;
using Xunit;

namespace DyedWorld.Tests
{
    public class SceneTests
    {
        /// <summary>
        /// Both sticks are centred, both triggers are at zero and only the given buttons are held;
        /// Pad() with no arguments is a fully released pad.
        /// </summary>
        internal static GamePadState Pad(params Buttons[] buttons)
        {
            return new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons);
        }

        /// <summary>
        /// Names come in the order EntityList.Values enumerates them; the exact-array check after
        /// Start depends on that order.
        /// </summary>
        static string[] Entities()
        {
            return EntityManager.Instance().EntityList.Values.Select(e => e.GetEntityName()).ToArray();
        }

        [Fact]
        public void StartPassesTheLogoLoadsLevel1AndLetsThePlayerMove()
        {
            Game game = new Game(1);
            Assert.Empty(Entities());

            // D stays held from the first frame. One step is expected to leave the logo and load
            // Level1, and ten more to carry the player past x = 3.
            Game.Input(null, null, Keys.D);
            game.Step(1);
            Assert.Contains("Level Level1 loaded.", Game.Log("Loading.log"));
            game.Step(10);
            Assert.True(Game.Comp<CMPPhys>("Player").GetBody().Position.X > 3);
        }

        [Fact]
        public void WonOrLostGameGoesToGameOverThenTheMenuWhereStartLoadsTest()
        {
            // Starts with a released pad, so the first Start press is seen as a fresh press.
            Game game = new Game(2, Pad());
            GamePlaySys gameplay = GamePlaySys.Instance();
            // Level1's UI items, particles and the player's running life timer go with it.
            List<IDraw> ui = Game.Field<List<IDraw>>(GraphicsSys.Instance(), "UILayer");
            CMPDisplayBox box = Game.Comp<CMPDisplayBox>("displaybox1");
            CMPVideoDisp video = Game.Comp<CMPVideoDisp>("videodisp1");
            ParticleSystem particles = Game.Field<ParticleSystem>(Game.Comp<CMPParticleEmitter>("emitter1"), "particles");
            CMPGameStatePlayer player = Game.Comp<CMPGameStatePlayer>("Player");
            // Putting painting in progress should start the player's paint timer within one step.
            player.SetPaintState(PaintState.PS_InProgress);
            game.Step(1);
            Assert.True(player.m_PaintTimer.Enabled);

            // A completed game takes two steps to pass through game over to the main menu. The
            // teardown must clear entities, UI items, particles and the running timer.
            gameplay.gameCompleted = true;
            game.Step(2);
            Assert.Equal(GameState.GS_MenuMain, gameplay.GetGameState());
            Assert.Empty(Entities());
            Assert.DoesNotContain(box, ui);
            Assert.DoesNotContain(video, ui);
            Assert.False(particles.Enabled);
            Assert.False(player.m_PaintTimer.Enabled);
            // Level1's water and paint pools are no longer drawn.
            CustomSorter layers = Game.Field<CustomSorter>(GraphicsSys.Instance(), "opaqueGeometry");
            // The Hue layer is where the level's water and paint pools were queued.
            Assert.Empty(Game.Field<List<DrawItem>[]>(layers, "drawLists")[(int)DrawOrders.Hue]);

            // Start counts when released.
            Game.Input(Pad(Buttons.Start));
            // Holding Start alone changes nothing.
            game.Step(1);
            Assert.Empty(Entities());
            // Only the release frame starts the Test level, which holds just Player and ground1.
            Game.Input(Pad());
            game.Step(1);
            Assert.Equal(GameState.GS_Running, gameplay.GetGameState());
            Assert.Equal(new[] { "Player", "ground1" }, Entities());

            // The Test level runs: the player moves.
            Game.Input(new GamePadState(Vector2.UnitX, Vector2.Zero, 0, 0));
            game.Step(10);
            Assert.True(Game.Comp<CMPPhys>("Player").GetBody().Position.X > 3);

            // A loss takes the same two-step path to the menu as a win.
            gameplay.SetGameState(GameState.GS_Lost);
            game.Step(2);
            Assert.Equal(GameState.GS_MenuMain, gameplay.GetGameState());
            Assert.Empty(Entities());
            // Reaching the menu does not end the game, so Step still returns true.
            Assert.True(game.Step(1));
        }

        [Fact]
        public void PadBackReleasedQuits()
        {
            Game game = new Game(2, Pad());

            // Back is ignored while held; the state stays running.
            Game.Input(Pad(Buttons.Back));
            game.Step(1);
            Assert.Equal(GameState.GS_Running, GamePlaySys.Instance().GetGameState());
            Game.Input(Pad());
            // The release frame shuts the game down yet returns true; only the following step
            // returns false.
            Assert.True(game.Step(1));
            Assert.Equal(GameState.GS_ShutDown, GamePlaySys.Instance().GetGameState());
            Assert.False(game.Step(1));
        }

        [Fact]
        public void GamePlayRules()
        {
            Game game = new Game();
            GamePlaySys gameplay = GamePlaySys.Instance();

            // Painting every object of a checkpoint completes it; paint on an unknown checkpoint is ignored.
            Game.Comp<CMPPaintTrigger>("platform1").SetPaintLevel(20);
            Assert.Equal(1f, gameplay.CheckpointList[1].m_Progress);
            // An unknown checkpoint id must not add an entry.
            gameplay.ObjectPainted(99);
            Assert.False(gameplay.CheckpointList.ContainsKey(99));

            // The on-screen share keeps the last totals through a frame with no reports.
            gameplay.ClearScreenCount();
            // One painted and one unpainted report give 1 of 2 = 0.5.
            gameplay.SetObjectOnScreen(true);
            gameplay.SetObjectOnScreen(false);
            Assert.Equal(0.5f, gameplay.PercentColouredOnScreen());
            // Two clears with no reports in between keep the last share of 0.5.
            gameplay.ClearScreenCount();
            gameplay.ClearScreenCount();
            Assert.Equal(0.5f, gameplay.PercentColouredOnScreen());
            // After a clear, a single painted report gives 1 of 1 = 1.
            gameplay.SetObjectOnScreen(true);
            Assert.Equal(1f, gameplay.PercentColouredOnScreen());

            // A state that is not a running one ends the game.
            gameplay.SetGameState(GameState.GS_Paused);
            Assert.True(game.Step(1));
            Assert.Equal(GameState.GS_ShutDown, gameplay.GetGameState());
            Assert.False(game.Step(1));
        }
    }
}
