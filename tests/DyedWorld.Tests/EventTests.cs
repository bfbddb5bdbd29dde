/*
 * Plays Level1 through the Game harness to check its scripted events, the water flower and the
 * music blend. Each test builds a fresh Game, paints entities by filling their CMPPaintTrigger to
 * its limit, drops the player's water particles at chosen spots, steps the game, and asserts on
 * bodies, component fields, timers and cue volumes. Private fields are reached by name through
 * Game.Field. Their System.Timers intervals are cut short, and because those timers fire on pool
 * threads, the tests wait with SpinWait.SpinUntil under a time limit rather than stepping.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using FarseerGames.FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xen.Ex.Graphics2D;
using DyedWorld.Components;
using DyedWorld.Systems;
using Xunit;

namespace DyedWorld.Tests
{
    /// <summary>
    /// Level1's events, the water flower and the music blend.
    /// </summary>
    public class EventTests
    {
        [Fact]
        public void PaintedBucketCatchingWaterLiftsItsPlatform()
        {
            // Unpainted, the bucket lets 10 drops fall without moving the lift. Assert.Equal with
            // precision 1 compares after rounding to one decimal, so the lift must stay between
            // 2.95 and 3.05.
            Game game = new Game();
            Body lift = Game.Body("liftplatform1");
            Paint("liftplatform1");
            Water(game, () => Game.Body("bucket1", ComponentType.CMPTrigger).Position, 10);
            Assert.Equal(3, lift.Position.Y, 1);

            // Once painted, 40 drops raise the lift into 22..25.5, while the bucket's trigger body
            // ends at a Y of about 12.
            Paint("bucket1");
            Water(game, () => Game.Body("bucket1", ComponentType.CMPTrigger).Position, 40);
            Assert.InRange(lift.Position.Y, 22, 25.5);
            Assert.Equal(12, Game.Body("bucket1", ComponentType.CMPTrigger).Position.Y, 1);

            // It drains once the fill timer has run out after the last drop (both timers cut short
            // here); that timer fires once, not again on the empty bucket.
            CMPEventBucketLift bucket = Game.Comp<CMPEventBucketLift>("bucket1");
            // Both timers are private fields. The drain interval becomes 10 ms and the fill
            // interval 50 ms, so the drain starts soon after the last drop.
            System.Timers.Timer fill = Game.Field<System.Timers.Timer>(bucket, "m_FillTimer");
            Game.Field<System.Timers.Timer>(bucket, "m_DrainTimer").Interval = 10;
            fill.Interval = 50;
            // SpinUntil returns false after 3000 ms if the condition never holds, so the test
            // fails instead of hanging. Requiring !fill.Enabled as well as level 0 shows the fill
            // timer stopped rather than restarted on an empty bucket.
            Assert.True(SpinWait.SpinUntil(() => Game.Field<int>(bucket, "m_WaterLevel") == 0 && !fill.Enabled, 3000));

            // A new drop starts the fill timer again; unloading the level stops it.
            fill.Interval = 10000;
            Water(game, () => Game.Body("bucket1", ComponentType.CMPTrigger).Position, 2);
            Assert.True(fill.Enabled);
            GamePlaySys.Instance().SetGameState(GameState.GS_Lost);
            game.Step(2);
            Assert.False(fill.Enabled);
        }

        [Fact]
        public void PaintedCloudDriftsToItsTargetAndRains()
        {
            Game game = new Game();
            Body cloud = Game.Body("cloud1");
            Paint("cloud1");
            // After 60 steps the painted cloud is already raining: at least one of its water
            // particles is active.
            game.Step(60);
            Assert.Contains(Game.Comp<CMPWaterManager>("cloud1").m_Particles, p => p.m_Active);

            // It stops once nearer its target (560, 45) than its Speed of 5.
            game.Step(420);
            // The cloud has to end within its Speed of 5 short of X 560, and at rest.
            Assert.InRange(cloud.Position.X, 555, 560);
            Assert.Equal(45, cloud.Position.Y, 1);
            Assert.Equal(Vector2.Zero, cloud.LinearVelocity);

            // Without a SprayRate it rains a drop every 4 frames, not just once.
            Game.Load("cloud2", "C1 = \"CMPPosition\"\nC2 = \"CMPPhys\"\nC3 = \"CMPWaterManager\"\nC4 = \"CMPEventCloud\"\n[cloud2CMPPosition]\nPosition = 500, 45, 0\n[cloud2CMPPhys]\nCollisionCategory = \"CC_Background\"\nIgnoreGravity = true\n[cloud2CMPEventCloud]\nStartTriggered = true\nTargetPosition = 500, 45\n");
            game.Step(20);
            Assert.True(Game.Comp<CMPWaterManager>("cloud2").m_Particles.FindAll(p => p.m_Active).Count > 1);
        }

        [Fact]
        public void PaintedBridgeEndsThePitWindAndTurnsWhenTouched()
        {
            Game game = new Game();
            Paint("bridge1");
            game.Step(1);
            // Painting the bridge takes the CMPPitWind off pit1, so looking it up gives null after
            // one step.
            Assert.Null(Game.Comp<CMPPitWind>("pit1"));
            Assert.True(Game.Body("bridge1").Enabled && Game.Body("bridge1", ComponentType.CMPTrigger).Enabled);
            Assert.Equal(0, Game.Body("bridge1").Rotation);

            // The player is set down on the bridge, and within 30 steps the bridge turns by more
            // than 0.1 rad and at most 92°.
            Game.Body("Player").Position = new Vector2(600, 6);
            game.Step(30);
            Assert.InRange(Game.Body("bridge1").Rotation, 0.1f, MathHelper.ToRadians(92));
        }

        [Fact]
        public void PaintedLogRisesWithTheWaterItCatches()
        {
            Game game = new Game();
            Body log = Game.Body("log1");
            // Water poured at (470, 5) before the log is painted leaves it at Y 2; painting alone
            // doesn't lift it.
            Water(game, () => new Vector2(470, 5), 10);
            Paint("log1");
            game.Step(30);
            Assert.Equal(2, log.Position.Y, 1);

            Water(game, () => new Vector2(470, 5), 40);
            game.Step(30);
            Assert.InRange(log.Position.Y, 10, 20);

            // A log without a DrainSpeed drains too once its fill timer (cut short) has run out
            // after the last drop; that timer fires once.
            IComponent plain = Game.Load("log2", "C1 = \"CMPPosition\"\nC2 = \"CMPTrigger\"\nC3 = \"CMPPaintTrigger\"\nC4 = \"CMPEventLog\"\n[log2CMPPosition]\nPosition = -60, 10, 0\n[log2CMPTrigger]\nTriggeredBy = \"CC_Water\"\nScale = 10, 10\n").GetComponentByType(ComponentType.CMPEventLog);
            System.Timers.Timer fill = Game.Field<System.Timers.Timer>(plain, "m_FillTimer");
            fill.Interval = 50;
            Paint("log2");
            Water(game, () => new Vector2(-60, 10), 3);
            // A level above 0 here proves the drops were caught, so the 0 awaited next comes from
            // draining.
            Assert.True(Game.Field<int>(plain, "m_WaterLevel") > 0);
            Assert.True(SpinWait.SpinUntil(() => Game.Field<int>(plain, "m_WaterLevel") == 0 && !fill.Enabled, 3000));
        }

        [Fact]
        public void CameraZoneTakesTheCameraAndGivesItBack()
        {
            Game game = new Game();
            CMPGameStatePlayer player = Game.Comp<CMPGameStatePlayer>("Player");
            // (560, 6) lies in the camera zone: after 150 steps the player no longer drives the
            // camera, and the camera has moved toward the zone's (620, 40) at zoom 150.
            Game.Body("Player").Position = new Vector2(560, 6);
            game.Step(150);
            Vector3 camera = GraphicsSys.Instance().GetCamera().Position;
            Assert.False(player.CameraFollow);
            Assert.True(camera.X > 580 && camera.Y > 35 && camera.Z > 140, "camera heads for (620, 40), zoom 150");

            // Back at X 520, outside the zone, following resumes, and within 30 steps the camera Z
            // drops by more than 10 from the zone's view.
            Game.Body("Player").Position = new Vector2(520, 6);
            game.Step(30);
            Assert.True(player.CameraFollow);
            Assert.True(GraphicsSys.Instance().GetCamera().Position.Z < camera.Z - 10);
        }

        [Fact]
        public void RiverPushesThePlayerAwayFromItsMiddle()
        {
            Game game = new Game();
            Body player = Game.Body("Player");
            // The river's middle lies between X 165 and 175: starting at 175, the player is
            // carried past 181 in 20 steps, and starting at 165, below 159.
            player.Position = new Vector2(175, 5);
            game.Step(20);
            Assert.True(player.Position.X > 181);

            player.Position = new Vector2(165, 5);
            game.Step(20);
            Assert.True(player.Position.X < 159);
        }

        [Fact]
        public void PitWindPullsThePlayerInAndThePitSendsHimBack()
        {
            Game game = new Game();
            Body player = Game.Body("Player");
            // From (615, 30), three steps are enough for the pit wind to push the downward speed
            // below -25. The following 40 steps must leave the player near (570, 4..10.5).
            player.Position = new Vector2(615, 30);
            game.Step(3);
            Assert.True(player.LinearVelocity.Y < -25, "gravity alone gives -5");

            game.Step(40);
            Assert.InRange(player.Position.X, 569, 571);
            Assert.InRange(player.Position.Y, 4, 10.5f);
        }

        [Fact]
        public void TutorialShowsOnceForItsDisplayTime()
        {
            Game game = new Game();
            CMPEventTutDialogue tutorial = Game.Comp<CMPEventTutDialogue>("tutorial1");
            TexturedElement image = Game.Field<TexturedElement>(tutorial, "m_TextImage");
            System.Timers.Timer display = Game.Field<System.Timers.Timer>(tutorial, "m_DisplayTimer");
            // First confirms Level1's configured 5000 ms, then shortens it for the run.
            Assert.Equal(5000, display.Interval);
            // Level1's 5 s, cut short so the test needn't wait for it.
            display.Interval = 50;
            Assert.False(image.Visible);

            Game.Body("Player").Position = new Vector2(20, 5);
            game.Step(1);
            Assert.True(image.Visible);
            // The timer hides the image on its own thread, so this waits for it rather than
            // stepping.
            Assert.True(SpinWait.SpinUntil(() => !image.Visible, 2000));
            // The player still stands in the trigger, yet further steps don't show the image
            // again: it shows only once.
            game.Step(5);
            Assert.False(image.Visible);
        }

        [Fact]
        public void WindHoldsThePlayerToThirtyUnitsASecond()
        {
            Game game = new Game();
            Body player = Game.Body("Player");
            // Holds D for the steps that follow. The first step settles the player, and the start
            // X is read after it.
            Game.Input(null, null, Keys.D);
            player.Position = new Vector2(218, 5);
            game.Step(1);
            float start = player.Position.X;
            game.Step(12);
            // At 30 units a second, 12 steps of 1/60 s give 30 × 12 / 60 = 6 units, which the 6.05
            // ceiling allows with a little slack.
            Assert.InRange(player.Position.X - start, 4.5f, 6.05f);
        }

        [Fact]
        public void AnimateEventLatchesOnFirstTouch()
        {
            Game game = new Game();
            CMPEventAnimate bush = Game.Comp<CMPEventAnimate>("bush1");
            Assert.False(bush.m_Triggered);
            // One step at X 310 touches the bush. At 330 the trigger reads untouched, while
            // m_Triggered stays true.
            Game.Body("Player").Position = new Vector2(310, 5);
            game.Step(1);
            Game.Body("Player").Position = new Vector2(330, 5);
            game.Step(2);
            Assert.False(Game.Comp<CMPTrigger>("bush1").GetTriggered());
            Assert.True(bush.m_Triggered);
        }

        [Fact]
        public void WaterFlowerLiftsItsPlatformUntilItDeflates()
        {
            Game game = new Game();
            // Its fill sound is left out: it fills just the same.
            Game.Entity("flower1").RemoveComponentByType(ComponentType.CMPAudio);
            CMPGameStateWaterFlower flower = Game.Comp<CMPGameStateWaterFlower>("flower1");
            System.Timers.Timer deflate = Game.Field<System.Timers.Timer>(flower, "m_DeflateTimer");
            // First confirms Level1's configured 3000 ms, then shortens it for the run.
            Assert.Equal(3000, deflate.Interval);
            // Level1's 3 s, cut short so the test needn't wait for it.
            deflate.Interval = 50;
            Body platform = Game.Body("flowerplatform1");
            // The flower and its platform are both painted. Without water, the flower is still
            // idle after 60 steps.
            Paint("flower1", "flowerplatform1");
            game.Step(60);
            Assert.Equal(AnimState.ASC_Idle, flower.m_AnimState);

            // 40 drops at the flower's spot switch it to ASM_Working and raise the platform into
            // 15..20.
            Water(game, () => new Vector2(340, 8.5f), 40);
            Assert.Equal(AnimState.ASM_Working, flower.m_AnimState);
            Assert.InRange(platform.Position.Y, 15, 20);

            // The player is placed 6 units above the platform. The deflate state arrives from the
            // shortened timer's thread, and 90 more steps bring the flower back to idle and the
            // platform down to 3.
            Game.Body("Player").Position = platform.Position + new Vector2(0, 6);
            game.Step(2);
            Assert.True(SpinWait.SpinUntil(() => flower.m_AnimState == AnimState.ASWF_Deflate, 2000));
            game.Step(90);
            Assert.Equal(AnimState.ASC_Idle, flower.m_AnimState);
            Assert.Equal(3, platform.Position.Y, 1);
        }

        [Fact]
        public void MusicBlendFollowsTheColouredShareOnScreen()
        {
            Game game = new Game();
            game.Step(3);
            // The share is read after 3 steps. Painting platform1 must raise it, and the cue
            // volumes must follow the new value.
            float share = GamePlaySys.Instance().PercentColouredOnScreen();
            AssertBlend(share);

            Paint("platform1");
            game.Step(2);
            Assert.True(GamePlaySys.Instance().PercentColouredOnScreen() > share);
            AssertBlend(GamePlaySys.Instance().PercentColouredOnScreen());
        }

        /// <summary>
        /// For a share of 0.25, Wind must read 75 and Music 25, each matched to 3 decimals, on the
        /// RealVolume variable of the cues held in AudioSys's private cueList.
        /// </summary>
        static void AssertBlend(float share)
        {
            Dictionary<string, Cue> cues = Game.Field<Dictionary<string, Cue>>(AudioSys.Instance(), "cueList");
            Assert.Equal((1 - share) * 100, cues["Wind"].GetVariable("RealVolume"), 3);
            Assert.Equal(share * 100, cues["Music"].GetVariable("RealVolume"), 3);
        }

        /// <summary>
        /// Each entity gets its paint limit added in one call, which is what the tests count as
        /// fully painted.
        /// </summary>
        static void Paint(params string[] entities)
        {
            foreach (string entity in entities)
            {
                CMPPaintTrigger paint = Game.Comp<CMPPaintTrigger>(entity);
                paint.AddPaintNum(paint.GetPaintLimit());
            }
        }

        /// <summary>
        /// Drops one of the player's water particles at a spot each frame.
        /// </summary>
        static void Water(Game game, Func<Vector2> at, int frames)
        {
            // The spot is asked for again on each frame, so a moving target such as the bucket's
            // trigger body is followed. One particle is spawned and one step run per frame.
            CMPWaterManager water = Game.Comp<CMPWaterManager>("Player");
            for (int i = 0; i < frames; i++)
            {
                water.m_Position = at();
                water.SpawnParticles(1, Vector2.Zero, false);
                game.Step(1);
            }
        }
    }
}
