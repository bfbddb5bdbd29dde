using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerGames.FarseerPhysics.Dynamics;
using Dyed_World_Game_Library.Shaders.PainterMeter;
using DyedWorld.CharStates;
using DyedWorld.Components;
using DyedWorld.Systems;
using Xen.Ex.Graphics2D;
using Xunit;

namespace DyedWorld.Tests
{
    public class PlayerTests
    {
        static GamePadState Pad(Vector2 left, Vector2 right, float rightTrigger, params Buttons[] buttons)
        {
            // The left trigger is always 0; only the sticks, the right trigger and the listed
            // buttons vary.
            return new GamePadState(left, right, 0, rightTrigger, buttons);
        }

        static MouseState MouseAt(int x, ButtonState left, ButtonState right)
        {
            // Only X and the two buttons matter to these tests, so Y is fixed at 0.
            return new MouseState(x, 0, left, right);
        }

        static CMPGameStatePlayer Player()
        {
            return Game.Comp<CMPGameStatePlayer>("Player");
        }

        [Fact]
        public void KeyTypedReachesThePlayersInputAsHitThenHeldThenReleased()
        {
            Game game = new Game();
            CMPInput input = Game.Comp<CMPInput>("Player");

            // With no pad connected, Space reads as pad button A.
            Game.Input(null, null, Keys.Space);
            game.Step(1);
            // On the first frame down the button reads Hit, on the next Held, on the first frame
            // up Released, and after that Up.
            Assert.Equal(ButtonStatus.Hit, input.GetButton(Buttons.A));
            game.Step(1);
            Assert.Equal(ButtonStatus.Held, input.GetButton(Buttons.A));
            Game.Input();
            game.Step(1);
            Assert.Equal(ButtonStatus.Released, input.GetButton(Buttons.A));
            game.Step(1);
            Assert.Equal(ButtonStatus.Up, input.GetButton(Buttons.A));
        }

        [Fact]
        public void RunsRightAndLeftAndTurnsToFaceTheWay()
        {
            Game game = new Game(8);
            CMPPosition position = Game.Comp<CMPPosition>("Player");

            Game.Input(null, null, Keys.D);
            game.Step(20);
            // Running speed is exactly 40 to the right.
            Assert.Equal(40f, Game.Body("Player").LinearVelocity.X);
            Assert.True(Game.Body("Player").Position.X > 10);
            // The model turns over several frames; a rotation above 45 means it has turned toward
            // the right.
            Assert.True(position.Rotation > 45);
            // The character states read the same input.
            CharacterState idle = new Idle(), running = new Running();
            idle.Init(Player());
            running.Init(Player());
            // A fresh Idle state switches to Running, and a fresh Running state stays Running,
            // while D is held.
            Assert.Equal(CState.Running, idle.Update());
            Assert.Equal(CState.Running, running.Update());

            Game.Input(null, null, Keys.A);
            game.Step(40);
            Assert.Equal(-40f, Game.Body("Player").LinearVelocity.X);
            Assert.True(position.Rotation < -45);

            Game.Input();
            game.Step(2);
            // Two frames after release the X speed is back to exactly 0.
            Assert.Equal(0f, Game.Body("Player").LinearVelocity.X);
        }

        [Fact]
        public void JumpsFallsAndLandsOnPadA()
        {
            Game game = new Game(10, Pad(Vector2.Zero, Vector2.Zero, 0));
            CMPJumpSensor feet = Game.Comp<CMPJumpSensor>("Player");
            // Y grows upward, so the top of the jump must be above ground + 5.
            float ground = Game.Body("Player").Position.Y;
            Assert.True(feet.CanJump());

            Game.Input(Pad(Vector2.Zero, Vector2.Zero, 0, Buttons.A));
            game.Step(10);
            float top = Game.Body("Player").Position.Y;
            Assert.True(top > ground + 5);
            Assert.False(feet.CanJump());

            Game.Input(Pad(Vector2.Zero, Vector2.Zero, 0));
            // Gives the feet sensor up to 120 frames to report ground contact again.
            for (int i = 0; i < 120 && !feet.CanJump(); i++)
            {
                game.Step(1);
            }
            Assert.True(feet.CanJump());
            // The player lands back within 0.5 of its starting height.
            Assert.Equal(ground, Game.Body("Player").Position.Y, 0.5);

            // Landed: the player can jump again.
            Game.Input(Pad(Vector2.Zero, Vector2.Zero, 0, Buttons.A));
            game.Step(5);
            Assert.True(Game.Body("Player").Position.Y > ground + 2);
        }

        [Fact]
        public void RightStickAimsTheWandAndTheSpray()
        {
            Game game = new Game(8, Pad(Vector2.Zero, Vector2.Zero, 0));
            CMPPosition position = Game.Comp<CMPPosition>("Player");

            // Right stick (-0.6, 0.8) aims up and to the left with full right trigger, so the
            // shot's velocity has X below -20 and Y above 20.
            Game.Input(Pad(Vector2.Zero, new Vector2(-0.6f, 0.8f), 1f));
            game.Step(6);
            Vector2 shot = Game.Comp<CMPPaintManager>("Player").m_Particles[0].m_Body.LinearVelocity;
            Assert.True(shot.X < -20 && shot.Y > 20);
            // The model turns to face the aim.
            game.Step(14);
            // Fourteen more frames let the model turn toward the left-hand aim.
            Assert.True(position.Rotation < -30);
        }

        [Fact]
        public void RightMouseSpraysPaintThatDropsTheLevelAndRechargesAfterRelease()
        {
            Game game = new Game(8);
            CMPPaintManager paint = Game.Comp<CMPPaintManager>("Player");

            // Aim right with the mouse, then hold the right button.
            Game.Input(null, MouseAt(10, ButtonState.Released, ButtonState.Released));
            game.Step(1);
            Game.Input(null, MouseAt(10, ButtonState.Released, ButtonState.Pressed));
            game.Step(4);
            // The paint level is sampled 4 frames into the spray.
            int level = Player().GetPaintLevel();
            game.Step(16);
            // The next 16 frames fire 4 shots and cost 4 paint; counting the shot fired before the
            // sample, that makes 5 shots.
            Assert.Equal(level - 4, Player().GetPaintLevel());
            Assert.Equal(5, paint.m_counter);

            // The refill waits 0.25 s after the last shot.
            Game.Input();
            game.Step(10);
            // After 10 frames released the level has not moved yet; 20 more take it above the
            // sampled level.
            Assert.Equal(level - 4, Player().GetPaintLevel());
            game.Step(20);
            Assert.True(Player().GetPaintLevel() > level);
        }

        [Fact]
        public void LeftMouseSpraysWaterWithoutUsingPaint()
        {
            Game game = new Game(8);
            CMPWaterManager water = Game.Comp<CMPWaterManager>("Player");
            int level = Player().GetPaintLevel();

            Game.Input(null, MouseAt(0, ButtonState.Pressed, ButtonState.Released));
            game.Step(16);

            // Four water shots in 16 frames and no paint shots, while the paint level keeps
            // refilling because water costs none.
            Assert.Equal(4, water.m_counter);
            Assert.Equal(0, Game.Comp<CMPPaintManager>("Player").m_counter);
            Assert.True(Player().GetPaintLevel() > level);
        }

        [Fact]
        public void PickupIsCollectedOnceItsPlatformIsPainted()
        {
            Game game = new Game(8);

            // At (80, 23), pickup1's spot, nothing is collected while platform1 is unpainted.
            Game.Body("Player").Position = new Vector2(80, 23);
            game.Step(2);
            Assert.Equal(0, GamePlaySys.Instance().PickupsPickuped());

            // A paint level of 20 is the amount that triggers platform1.
            Game.Comp<CMPPaintTrigger>("platform1").SetPaintLevel(20);
            Game.Body("Player").Position = new Vector2(80, 23);
            game.Step(3);
            Assert.Equal(1, GamePlaySys.Instance().PickupsPickuped());
            // A collected pickup loses all of its components.
            Assert.Empty(Game.Entity("pickup1").Components);
        }

        [Fact]
        public void PaintPotFillsThePaintUpToItsLimit()
        {
            Game game = new Game(8);
            Assert.True(Player().GetPaintLevel() < 400);

            // (40, 5) is paintpot1's spot; one frame fills the paint to 400 and empties the pot of
            // components.
            Game.Body("Player").Position = new Vector2(40, 5);
            game.Step(1);

            Assert.Equal(400, Player().GetPaintLevel());
            Assert.Empty(Game.Entity("paintpot1").Components);
        }

        [Fact]
        public void TouchingAnEnemySpillsThePaintAndKnocksThePlayerBack()
        {
            Game game = new Game(8);
            Body p = Game.Body("Player");
            Assert.True(Player().GetPaintLevel() > 0);

            // Three units left of enemy1 at height 6 puts the player in contact within one frame.
            p.Position = new Vector2(Game.Comp<CMPPhys>("enemy1").GetBody().Position.X - 3, 6);
            game.Step(1);

            // All the paint is spilled as over 100 active particles, and the player is knocked up
            // and to the left, away from the enemy.
            Assert.Equal(0, Player().GetPaintLevel());
            Assert.True(Game.Comp<CMPPaintManager>("Player").m_Particles.Count(x => x.m_Active) > 100);
            Assert.True(p.LinearVelocity.X < 0 && p.LinearVelocity.Y > 0);
        }

        [Fact]
        public void HudFollowsThePaintLevelAndThePickupCount()
        {
            Game game = new Game(1);
            Texture2D[] digits = new Texture2D[10];
            for (int i = 0; i < 10; i++)
            {
                // One 1x1 texture per digit, stored under the names the HUD looks up, so the
                // assertions can compare textures by reference.
                ContentSys.Instance().textures["HUD Numbers/" + i] = digits[i] = new Texture2D(null, 1, 1);
            }
            // A frame after registering lets the meter pick up the new textures.
            game.Step(1);
            CMPPaintMeter meter = Game.Comp<CMPPaintMeter>("Player");
            PaintMeter gauge = Game.Field<PaintMeter>(meter, "pmShader");

            Player().SetPaintLevel(400);
            game.Step(1);
            // The gauge reads 1.5π at 400 paint and 0 at 100.
            Assert.Equal(1.5 * Math.PI, gauge.Angle, 0.001);
            Player().SetPaintLevel(100);
            game.Step(1);
            Assert.Equal(0, gauge.Angle, 0.02);

            // With 12 pickups collected, pickupNoA shows the tens digit (1) and pickupNoB the
            // units digit (2).
            for (int i = 0; i < 12; i++)
            {
                GamePlaySys.Instance().PickupCollected();
            }
            game.Step(1);
            Assert.Same(digits[1], Game.Field<TexturedElement>(meter, "pickupNoA").Texture);
            Assert.Same(digits[2], Game.Field<TexturedElement>(meter, "pickupNoB").Texture);
        }

        [Fact]
        public void InputSysEdgesKeyboardAndMouseFallbackAndDevices()
        {
            Game game = new Game(2, Pad(Vector2.Zero, Vector2.Zero, 0));
            InputSys input = InputSys.Instance();
            // A pad given at start makes the player's CMPInput use device 1.
            Assert.Equal(1, Game.Comp<CMPInput>("Player").Device);

            // Pad 1: edges of a button.
            ButtonStatus[] seen = new ButtonStatus[4];
            // B held for two frames and then released for two gives one frame of each edge state,
            // in order.
            Buttons[][] held = { new[] { Buttons.B }, new[] { Buttons.B }, new Buttons[0], new Buttons[0] };
            for (int i = 0; i < 4; i++)
            {
                Game.Input(Pad(Vector2.Zero, Vector2.Zero, 0, held[i]));
                game.Step(1);
                seen[i] = input.GetButton(1, Buttons.B);
            }
            Assert.Equal(new[] { ButtonStatus.Hit, ButtonStatus.Held, ButtonStatus.Released, ButtonStatus.Up }, seen);

            // Without a pad (device 0, or a pad number that is not connected) keys and mouse stand in.
            Game.Input(Pad(new Vector2(0.5f, 0), Vector2.Zero, 0), MouseAt(10, ButtonState.Pressed, ButtonState.Released), Keys.W, Keys.D, Keys.Space);
            game.Step(1);
            Game.Input(Pad(new Vector2(0.5f, 0), Vector2.Zero, 0), MouseAt(4, ButtonState.Pressed, ButtonState.Released), Keys.W, Keys.D, Keys.Space);
            game.Step(1);
            // Device 1 reads the pad's stick unchanged.
            Assert.Equal(new Vector2(0.5f, 0), input.GetStick(1, PadSide.Left));
            // W plus D gives a diagonal scaled to about 0.707 on each axis; device -1 falls back
            // to the keyboard the same way device 0 does.
            Assert.Equal(0.707f, input.GetStick(0, PadSide.Left).X, 0.001);
            Assert.Equal(0.707f, input.GetStick(-1, PadSide.Left).Y, 0.001);
            // The mouse moving left reads as right stick (-1, 0).
            Assert.Equal(new Vector2(-1, 0), input.GetStick(0, PadSide.Right));
            // The pressed left mouse button reads as a full left trigger, and the released right
            // button as 0.
            Assert.Equal(1f, input.GetTrigger(0, PadSide.Left));
            Assert.Equal(0f, input.GetTrigger(0, PadSide.Right));
            // Device 2 is not connected, so it falls back too; Space was down the frame before as
            // well, so A reads Held.
            Assert.Equal(ButtonStatus.Held, input.GetButton(2, Buttons.A));
            Assert.Equal(0.707f, input.GetStick(2, PadSide.Left).X, 0.001);
            Assert.Equal(1f, input.GetTrigger(2, PadSide.Left));
            // No key held here stands in for B, so B reads Up.
            Assert.Equal(ButtonStatus.Up, input.GetButton(0, Buttons.B));

            // Pad 1 dropping out for a frame falls back to the keyboard, then is taken up again.
            Game.Input();
            // With pad 1 gone, the player's input switches to device 0 for that frame.
            game.Step(1);
            Assert.Equal(0, Game.Comp<CMPInput>("Player").Device);
            // Serialize still writes device 1, the pad the player goes back to.
            Assert.Equal(1, Game.Entity("Player").Serialize()["PlayerCMPInput"].Settings["Device"].GetValueAsInt());
            Game.Input(Pad(Vector2.Zero, Vector2.Zero, 0));
            // Reconnecting pad 1 brings device 1 back on the next frame.
            game.Step(1);
            Assert.Equal(1, Game.Comp<CMPInput>("Player").Device);
        }
    }
}
