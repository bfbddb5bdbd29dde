/*
 * Keeps input state for up to four gamepads, the keyboard and the mouse, and turns it into button
 * edges, stick vectors and trigger values. A single instance, created eagerly, is reached through
 * Instance(); Init must run first to find which pads are connected, and Update must run once per
 * frame so each query compares this frame with the last. Queries take a 1-based device number; a
 * number outside 1 to 4 or a pad not connected at Init makes GetButton, GetStick and GetTrigger
 * fall back to keyboard and mouse. SetVibrate drives pad motors.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DyedWorld.Systems;
using Xen;

namespace DyedWorld.Systems
{
    public class InputSys
    {
        //--Singleton--
        private static InputSys _instance = new InputSys();
        /// <summary>
        /// The constructor does no setup, so Init still has to be called on this instance.
        /// </summary>
        public static InputSys Instance() { return _instance; }

        //Array of gamepads to check..
        private gamepad[] GamePads = new gamepad[4];

        //Keyboard/mouse states..
        private KeyboardState kboard;
        /// <summary>
        /// Previous and current keyboard and mouse states, shifted by Update; edges and mouse
        /// motion come from comparing each pair.
        /// </summary>
        private KeyboardState kboardOld;
        private MouseState mouse;
        private MouseState mouseOld;

        public InputSys()
        {

        }
        public void Init()
        {
            // Pads are read directly here; later reads in Update come from the UpdateState.
            GamePads[0].padstate = GamePad.GetState(PlayerIndex.One);
            GamePads[1].padstate = GamePad.GetState(PlayerIndex.Two);
            GamePads[2].padstate = GamePad.GetState(PlayerIndex.Three);
            GamePads[3].padstate = GamePad.GetState(PlayerIndex.Four);

            // Only pads connected now are marked used, and Update polls only those, so a pad
            // plugged in later stays unused until Init runs again; seeding the old state with the
            // current one means a button held before the first Update reads as Held, not Hit.
            for (int i = 0; i < 4; ++i)
            {
                GamePads[i].padnum = i + 1;
                GamePads[i].used = false;
                if (GamePads[i].padstate.IsConnected)
                {
                    GamePads[i].used = true;
                    GamePads[i].padstateold = GamePads[i].padstate;
                }
            }
        }
        public void Shutdown()
        {

        }
        //Udpate.. Just get 
        public void Update(UpdateState state)
        {
            for (int i = 0; i < 4; ++i)
            {
                if (GamePads[i].used)
                {
                    // The old state is saved before the new read, so afterwards padstate is this
                    // frame and padstateold the last; calling Update twice in one frame would make
                    // both equal.
                    GamePads[i].padstateold = GamePads[i].padstate;
                    state.GetGamePadState(i, out GamePads[i].padstate);
                }
            }

            kboardOld = kboard;
            kboard = Keyboard.GetState();
            
            mouseOld = mouse;
            mouse = Mouse.GetState();
        }

        /// <summary>
        /// padnum is 1-based, so 1 reads element 0; there is no fallback, and a pad not in use
        /// returns the state read at Init.
        /// </summary>
        public GamePadState GetPadState(int padnum)
        {
            return GamePads[padnum - 1].padstate;
        }

        //GetButton
        public ButtonStatus GetButton(int devicenum, Buttons button)
        {
            // Four-way edge state from two samples: down now but not before is Hit, down in both
            // is Held, down only before is Released, and up in both is Up.
            ButtonStatus bs = ButtonStatus.Up;
            bool curState = false;
            bool oldState = false;
            {
                if (devicenum > 0 && devicenum <= 4 && GamePads[devicenum - 1].used)
                {
                    curState = GamePads[devicenum - 1].padstate.IsButtonDown(button);
                    oldState = GamePads[devicenum - 1].padstateold.IsButtonDown(button);

                    if (curState && !oldState)
                    {
                        bs = ButtonStatus.Hit;
                    }
                    else if (curState && oldState == true)
                    {
                        bs = ButtonStatus.Held;
                    }
                    else if (!curState && oldState == true)
                    {
                        bs = ButtonStatus.Released;
                    }
                    else
                    {
                        bs = ButtonStatus.Up;
                    }
                }
                else
                {
                    // The keyboard fallback maps only A to Space and Y to Enter; any other button
                    // leaves both samples false and so reports Up.
                    switch (button)
                    {
                        case Buttons.A:
                            curState = kboard.IsKeyDown(Keys.Space);
                            oldState = kboardOld.IsKeyDown(Keys.Space);
                            break;
                        case Buttons.Y:
                            curState = kboard.IsKeyDown(Keys.Enter);
                            oldState = kboardOld.IsKeyDown(Keys.Enter);
                            break;
                    }
                    if (curState && !oldState)
                    {
                        bs = ButtonStatus.Hit;
                    }
                    else if (curState && oldState == true)
                    {
                        bs = ButtonStatus.Held;
                    }
                    else if (!curState && oldState == true)
                    {
                        bs = ButtonStatus.Released;
                    }
                    else
                    {
                        bs = ButtonStatus.Up;
                    }
                }
                  
            }
            return bs;
        }
        //GetSTick
        public Vector2 GetStick(int devicenum, PadSide side)
        {
            Vector2 vec = Vector2.Zero;
            // Falls back to keys and mouse for a device number out of 1-4 or a pad not in use.
            if (devicenum > 0 && devicenum <= 4 && GamePads[devicenum - 1].used)
            {
                if (side == PadSide.Left)
                {
                    vec = GamePads[devicenum - 1].padstate.ThumbSticks.Left;
                }
                else
                {
                    vec = GamePads[devicenum - 1].padstate.ThumbSticks.Right;
                }
               
            }
            else    //No gamepad found..
            {
                // WASD adds a unit step per axis with up as +Y like the stick; opposite keys
                // cancel, so W with S gives 0 on Y.
                if (side == PadSide.Left)   //WASD input..
                {
                    if (kboard.IsKeyDown(Keys.W))
                    {
                        vec.Y += 1.0f;
                    }
                    if (kboard.IsKeyDown(Keys.S))
                    {
                        vec.Y -= 1.0f;
                    }
                    if (kboard.IsKeyDown(Keys.D))
                    {
                        vec.X += 1.0f;
                    }
                    if (kboard.IsKeyDown(Keys.A))
                    {
                        vec.X -= 1.0f;
                    }
                    // Normalising keeps diagonals at length 1: W with D gives (1, 1), which
                    // becomes about (0.707, 0.707).
                    if (vec.Length() > 0.0f)
                    {
                        vec.Normalize();
                    }
                }
                else
                {
                    // Mouse movement since last frame, normalised, so it gives direction only, not
                    // speed. Screen Y grows downward, so it is flipped to point up like the stick.
                    vec.X = mouse.X - mouseOld.X;
                    vec.Y = mouseOld.Y - mouse.Y;
                    // Any movement of at least one pixel gives a unit vector; no movement gives
                    // zero.
                    if (vec.Length() > 0.0f)
                    {
                        vec.Normalize();
                    }
                }
            }
            return vec;
        }
        //GetTrigger
        public float GetTrigger(int devicenum, PadSide side)
        {
            float trigVal = 0.0f;
            // Pad triggers give their analogue value; the mouse fallback gives only 0 or 1, the
            // left button for the left side and the right button for the right.
            if (devicenum > 0 && devicenum <= 4 && GamePads[devicenum - 1].used)
            {
                if (side == PadSide.Left)
                {
                    trigVal = GamePads[devicenum - 1].padstate.Triggers.Left;
                }
                else
                {
                    trigVal = GamePads[devicenum - 1].padstate.Triggers.Right;
                }
                
            }
            else    //No gamepad found..
            {
                if (side == PadSide.Left)
                {
                    if (mouse.LeftButton == ButtonState.Pressed)
                    {
                        trigVal = 1.0f;
                    }
                }
                else
                {
                    if (mouse.RightButton == ButtonState.Pressed)
                    {
                        trigVal = 1.0f;
                    }
                }
            }
            return trigVal;
        }
        
        //Will set vibration values on controller
        public void SetVibrate(int devicenum, float big, float small)
        {
            // Device 1 maps to PlayerIndex.One; unlike the queries, this does not check that the
            // pad was marked used at Init.
            if (devicenum > 0 && devicenum <= 4)
            {
                // Vibrates the pad of the device number; Abs keeps the motor values from going
                // negative.
                GamePad.SetVibration(
                    (PlayerIndex)(devicenum - 1),
                    Math.Abs(big),
                    Math.Abs(small));
            }
        }
    }
}
