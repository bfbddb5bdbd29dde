/*
 * Runs the paint mechanics on a live level through the Game helper. Each test builds a fresh Game,
 * which resets every singleton, so no state carries over between tests; the assembly turns off
 * parallel test runs for the same reason. A test then lands paint on triggers, moves bodies or
 * sets component fields, steps frames and asserts on component state. Paint steers the player's
 * paint manager so particles land on a trigger. Until polls a condition while System.Timers
 * callbacks on the thread pool change state that the frame loop does not. The tests depend on the
 * level's fixed entities and on the order of their Step calls.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using FarseerGames.FarseerPhysics.Dynamics;
using DyedWorld.Components;
using DyedWorld.Systems;
using Xunit;

namespace DyedWorld.Tests
{
    public class PaintTests
    {
        /// <summary>
        /// Fires paint particles from the player's paint manager onto the entity's paint trigger,
        /// as a spray landing there, and steps until they have hit it.
        /// </summary>
        static void Paint(Game game, string entity, int particles)
        {
            CMPPaintManager paint = Game.Comp<CMPPaintManager>("Player");
            // Spawning at the trigger body's own position starts the particles inside it, so they
            // hit it without having to travel there.
            paint.m_Position = Game.Comp<CMPPaintTrigger>(entity).GetBody().Position;
            // The particle count is what the paint-level assertions compare against: 10 particles
            // on platform1 read back as a paint level of 10.
            paint.SpawnParticles(particles, Vector2.Zero, true);
            // Two frames let the hits register before the caller asserts; tests that need a
            // trigger's follow-up effects step again themselves.
            game.Step(2);
        }

        /// <summary>
        /// Waits up to 2 s for a System.Timers tick to bring the condition about, without holding
        /// a pool thread the timer needs.
        /// </summary>
        static async Task<bool> Until(Func<bool> done)
        {
            // Checks every 10 ms, at most about 200 times, and stops early once done() holds. The
            // final call reports the state at the deadline, so a condition met on the last tick
            // still passes.
            for (int ms = 0; ms < 2000 && !done(); ms += 10)
            {
                await Task.Delay(10);
            }
            return done();
        }

        [Fact]
        public void PaintingTriggersColoursAndTransformsTheirObjects()
        {
            // At the start, the platform1 and crate1 bodies are disabled and pickup1 is hidden.
            Game game = new Game();
            Assert.False(Game.Body("platform1").Enabled);
            Assert.False(Game.Body("crate1").Enabled);
            Assert.False(Game.Comp<CMPChildObject>("pickup1").IsShow());

            Paint(game, "platform1", 10);
            CMPPaintTrigger platform = Game.Comp<CMPPaintTrigger>("platform1");
            // Ten particles give a paint level of 10, which is not enough to trigger the platform;
            // the checkpoint test shows that 20 is.
            Assert.Equal(10, platform.GetPaintLevel());
            Assert.False(platform.GetTriggered());
            // Halfway to triggering, the model's blend target reads 0.5, checked to two decimals.
            Assert.Equal(0.5f, Game.Comp<CMPModel>("platform1").GetWorldDraw().TargetAmount, 2);
            // The spray on platform1 also raised background hills1 to 25, although no paint was
            // aimed at it.
            Assert.Equal(25, Game.Comp<CMPPaintTrigger>("background hills1").GetPaintLevel());

            // Each entity gets 20 more particles; platform1 then holds 30, past the 20 that
            // trigger it.
            foreach (string name in new[] { "platform1", "crate1", "leaf1", "background tree1", "puzzle1", "flowerplatform1" })
            {
                Paint(game, name, 20);
            }
            // Two more frames let the triggered objects finish transforming before the checks.
            game.Step(2);

            Assert.True(platform.GetTriggered());
            Assert.Equal(1f, Game.Comp<CMPModel>("platform1").GetWorldDraw().TargetAmount);
            Assert.True(Game.Comp<CMPGameStatePlatform>("platform1").m_Transformed);
            Assert.True(Game.Body("platform1").Enabled);
            Assert.True(Game.Comp<CMPGameStateBGObject>("background tree1").m_Transformed);
            Assert.True(Game.Body("crate1").Enabled);
            // The enabled crate is expected to be pushed sideways, not just switched on.
            Assert.NotEqual(0f, Game.Body("crate1").LinearVelocity.X);
            Assert.True(Game.Body("leaf1").Enabled);
            Assert.True(Game.Comp<CMPGameStatePuzzle>("puzzle1").m_Transformed);
            Assert.True(Game.Body("flowerplatform1").Enabled);
            // Only once its platform is painted does pickup1 show.
            Assert.True(Game.Comp<CMPChildObject>("pickup1").IsShow());
            Assert.True(Game.Comp<CMPPaintTrigger>("background hills1").GetTriggered());

            // Water landing square on the painted crate's middle pushes it neither way.
            CMPWaterManager water = Game.Comp<CMPWaterManager>("Player");
            water.m_Position = new Vector2(Game.Comp<CMPPosition>("crate1").Position.X, Game.Body("crate1").Position.Y);
            // The test only requires that the crate's X does not become NaN after this hit.
            water.SpawnParticles(1, Vector2.Zero, false);
            game.Step(2);
            Assert.False(float.IsNaN(Game.Body("crate1").Position.X));
        }

        [Fact]
        public void CheckpointProgressGrowsAsItsObjectsArePainted()
        {
            Game game = new Game();
            // Index 1 is the checkpoint whose one object is platform1.
            CheckpointData checkpoint = GamePlaySys.Instance().CheckpointList[1];
            Assert.Equal(0f, checkpoint.m_Progress);

            // platform1 is checkpoint 1's only object.
            Paint(game, "platform1", 10);
            // Half the paint still leaves progress at 0; with a single object, progress goes from
            // 0 straight to 1 when that object triggers.
            Assert.Equal(0f, checkpoint.m_Progress);
            Paint(game, "platform1", 10);
            Assert.Equal(1f, checkpoint.m_Progress);
        }

        [Fact]
        public async Task EnemyPatrolsThenChasesAndChargesThePlayer()
        {
            Game game = new Game();
            CMPAI ai = Game.Comp<CMPAI>("enemy1");
            Body enemy = Game.Body("enemy1");
            // The enemy's starting X velocity is its patrol speed, and it is positive.
            float walk = enemy.LinearVelocity.X;
            Assert.Equal(AIState.AI_Patrol, ai.GetAIState());
            Assert.True(walk > 0);

            // The player comes within its ChaseRadius, left of it; the AI decides on its timer.
            Game.Body("Player").Position = new Vector2(268, 5);
            // One frame lets the game see the moved player; the state change itself waits for the
            // AI timer, hence Until.
            game.Step(1);
            Assert.True(await Until(() => ai.GetAIState() == AIState.AI_Chase));
            float x = enemy.Position.X;
            game.Step(10);
            // Chasing is both leftward and faster than the patrol walk: its X velocity is below
            // -walk.
            Assert.True(enemy.LinearVelocity.X < -walk);
            Assert.True(enemy.Position.X < x);

            // Being painted makes it charge.
            Game.Comp<CMPGameStateEnemy>("enemy1").m_PaintState = PaintState.PS_InProgress;
            Assert.True(await Until(() => ai.GetAIState() == AIState.AI_Charge));

            // Removed from the level, it stops its AI timer and its running paint timer.
            System.Timers.Timer paintTimer = Game.Comp<CMPGameStateEnemy>("enemy1").m_PaintTimer;
            // One frame starts the enemy's paint timer, so the check below has a running timer to
            // see stopped.
            game.Step(1);
            Assert.True(paintTimer.Enabled);
            // Both timers are expected to stop on destruction alone, with no further frame.
            EntityManager.Instance().DestroyEntity(Game.Entity("enemy1").GetEntityID());
            Assert.False(paintTimer.Enabled);
            Assert.False(Game.Field<System.Timers.Timer>(ai, "m_AITimer").Enabled);
        }

        [Fact]
        public async Task PaintingTheOrbBringsItsMonstersThenWinsTheGame()
        {
            Game game = new Game();
            CMPAI monster = Game.Comp<CMPAI>("enemy2");
            Assert.False(monster.GetIsActive());

            // Fourteen particles on orb1 are enough to wake enemy2 and set it moving.
            Paint(game, "orb1", 14);
            Assert.True(monster.GetIsActive());
            Assert.NotEqual(0f, Game.Body("enemy2").LinearVelocity.X);

            // Sixteen more (30 in all) leave enemy2 unpainted and kill its AI on a timer. They
            // also stop the camera following the player, remove the player's paint meter and
            // trigger cloud1.
            Paint(game, "orb1", 16);
            Assert.Equal(PaintState.PS_Unpainted, Game.Comp<CMPGameStateEnemy>("enemy2").m_PaintState);
            Assert.True(await Until(() => monster.GetAIState() == AIState.AI_Dead));
            Assert.False(Game.Comp<CMPGameStatePlayer>("Player").CameraFollow);
            Assert.Null(Game.Entity("Player").GetComponentByType(ComponentType.CMPPaintMeter));
            Assert.True(Game.Comp<CMPPaintTrigger>("cloud1").GetTriggered());

            // The camera visits the three stops; WaitTimeUp stands for the 2 s waits between them.
            CMPEventGameWin win = Game.Comp<CMPEventGameWin>("orb1");
            game.Step(60);
            // Sixty frames carry the camera past X 620 before the first wait is ended.
            Assert.True(GraphicsSys.Instance().GetCamera().Position.X > 620);
            // Calling the handler directly ends the wait at once instead of waiting for the real
            // timer.
            win.WaitTimeUp(null, null);
            game.Step(60);
            win.WaitTimeUp(null, null);
            // The game is not complete right after the last wait; it completes on a later frame,
            // with the camera back between X 0 and 200.
            Assert.False(GamePlaySys.Instance().gameCompleted);
            int frames = 0;
            // The cap of 60 frames keeps a failing run from looping forever.
            while (!GamePlaySys.Instance().gameCompleted && frames++ < 60)
            {
                game.Step(1);
            }
            Assert.True(GamePlaySys.Instance().gameCompleted);
            Assert.InRange(GraphicsSys.Instance().GetCamera().Position.X, 0, 200);
        }

        [Fact]
        public void OrbWithMoreWaitsThanStopsWinsAtItsLastStop()
        {
            Game game = new Game();
            // Unpaused, as the level's start does for its own entities.
            Game.Load("orb2", "C1 = \"CMPPosition\"\nC2 = \"CMPModel\"\nC3 = \"CMPPaintTrigger\"\nC4 = \"CMPGameStateOrb\"\nC5 = \"CMPEventOrb\"\nC6 = \"CMPEventGameWin\"\n[orb2CMPPosition]\nPosition = 100, 20, 0\n[orb2CMPModel]\nModelName = \"level1/orb\"\n[orb2CMPPaintTrigger]\nScale = 10, 12\nPaintLimit = 10\n[orb2CMPGameStateOrb]\nAnimated = true\n[orb2CMPEventOrb]\nMonsterEntities = \"enemy2\"\n[orb2CMPEventGameWin]\nTargetXList = 100\nTargetYList = 40\nCamSpeeds = 0.05\nCamWaits = 2, 2\n").Components.ForEach(c => c.Activate());
            // One frame runs the newly activated components before paint lands on them.
            game.Step(1);
            Paint(game, "orb2", 10);
            // One stop and two waits: the game is won at that stop.
            int frames = 0;
            while (!GamePlaySys.Instance().gameCompleted && frames++ < 60)
            {
                game.Step(1);
            }
            Assert.True(GamePlaySys.Instance().gameCompleted);
        }

        [Fact]
        public async Task GameOverZoneAndLifeTimerLeaveThePlayerUnpainted()
        {
            Game game = new Game();
            CMPGameStatePlayer player = Game.Comp<CMPGameStatePlayer>("Player");
            // The player runs off the right end of ground2 into Level1's game-over zone.
            Game.Body("Player").Position = new Vector2(825, 5);
            // Holding D keeps the player running right, past X 830.
            Game.Input(null, null, Keys.D);
            game.Step(10);
            Assert.Equal(PaintState.PS_Painted, player.GetPaintState());
            Assert.True(Game.Body("Player").Position.X > 830);

            // Gives the zone up to 120 frames to unpaint the player.
            for (int frames = 0; frames < 120 && player.GetPaintState() != PaintState.PS_Unpainted; frames++)
            {
                game.Step(1);
            }
            Assert.Equal(PaintState.PS_Unpainted, player.GetPaintState());
            Game.Input();

            // Not refilled before the life timer runs out: the game is lost.
            player.SetPaintState(PaintState.PS_InProgress);
            // A 50 ms interval lets the life timer run out well inside Until's 2 s window.
            player.m_PaintTimer.Interval = 50;
            game.Step(1);
            Assert.True(await Until(() => GamePlaySys.Instance().GetGameState() == GameState.GS_Lost));
            Assert.Equal(PaintState.PS_Unpainted, player.GetPaintState());
            // The player's next update stops its timer.
            game.Step(1);
        }
    }
}
