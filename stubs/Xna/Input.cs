// Stand-in for XNA 3.1 (no real framework available): input devices; keys typed in the terminal, no mouse, no game pads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Key codes (the values match ConsoleKey).
    /// </summary>
    public enum Keys
    {
        None = 0,
        Enter = 13,
        Escape = 27,
        Space = 32,
        Left = 37, Up, Right, Down,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public enum ButtonState
    {
        Released,
        Pressed
    }

    [Flags]
    public enum Buttons
    {
        Start = 0x10,
        Back = 0x20,
        A = 0x1000,
        B = 0x2000,
        X = 0x4000,
        Y = 0x8000
    }

    /// <summary>
    /// Snapshot of the keys held down.
    /// </summary>
    public struct KeyboardState
    {
        private readonly Keys[] m_Keys;

        public KeyboardState(params Keys[] keys) { m_Keys = (Keys[])keys?.Clone(); }

        public bool IsKeyDown(Keys key) => m_Keys != null && Array.IndexOf(m_Keys, key) >= 0;
    }

    /// <summary>
    /// Keyboard of the terminal the game runs in: each typed key counts as held for a short moment.
    /// </summary>
    public static class Keyboard
    {
        private const long HoldMilliseconds = 500;
        private static readonly Dictionary<Keys, long> s_Typed = new Dictionary<Keys, long>();
        private static KeyboardState? s_Override;
        private static bool s_Started;

        /// <summary>
        /// Test hook: a non-null state overrides GetState, null goes back to the terminal.
        /// </summary>
        public static void SetState(KeyboardState? state) { s_Override = state; }

        public static KeyboardState GetState()
        {
            if (s_Override.HasValue)
            {
                return s_Override.Value;
            }
            lock (s_Typed)
            {
                if (!s_Started)
                {
                    s_Started = true;
                    StartReader();
                }
                long now = Environment.TickCount64;
                return new KeyboardState(s_Typed.Where(k => now - k.Value < HoldMilliseconds).Select(k => k.Key).ToArray());
            }
        }

        private static void StartReader()
        {
            try
            {
                if (!Console.IsInputRedirected)
                {
                    new Thread(ReadKeys) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // no console: no keys
            }
        }

        private static void ReadKeys()
        {
            try
            {
                while (true)
                {
                    Keys key = (Keys)Console.ReadKey(true).Key;
                    if (Enum.IsDefined(key))
                    {
                        lock (s_Typed)
                        {
                            s_Typed[key] = Environment.TickCount64;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // the console went away: no more keys
            }
        }
    }

    /// <summary>
    /// Snapshot of the mouse.
    /// </summary>
    public struct MouseState
    {
        public MouseState(int x, int y, ButtonState leftButton, ButtonState rightButton)
        {
            X = x;
            Y = y;
            LeftButton = leftButton;
            RightButton = rightButton;
        }

        public int X { get; }
        public int Y { get; }
        public ButtonState LeftButton { get; }
        public ButtonState RightButton { get; }
    }

    /// <summary>
    /// No mouse here: reports no movement and no buttons unless a test sets a state.
    /// </summary>
    public static class Mouse
    {
        private static MouseState? s_Override;

        /// <summary>
        /// Test hook: a non-null state overrides GetState, null goes back to the (idle) device.
        /// </summary>
        public static void SetState(MouseState? state) { s_Override = state; }

        public static MouseState GetState() => s_Override ?? default(MouseState);
    }

    public struct GamePadThumbSticks
    {
        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
        {
            Left = leftThumbstick;
            Right = rightThumbstick;
        }

        public Vector2 Left { get; }
        public Vector2 Right { get; }
    }

    public struct GamePadTriggers
    {
        public GamePadTriggers(float leftTrigger, float rightTrigger)
        {
            Left = leftTrigger;
            Right = rightTrigger;
        }

        public float Left { get; }
        public float Right { get; }
    }

    /// <summary>
    /// Snapshot of a game pad; default is disconnected.
    /// </summary>
    public struct GamePadState
    {
        private readonly Buttons m_Buttons;

        /// <summary>
        /// A connected pad with these sticks, triggers and buttons held.
        /// </summary>
        public GamePadState(Vector2 leftThumbStick, Vector2 rightThumbStick, float leftTrigger, float rightTrigger, params Buttons[] buttons)
        {
            ThumbSticks = new GamePadThumbSticks(leftThumbStick, rightThumbStick);
            Triggers = new GamePadTriggers(leftTrigger, rightTrigger);
            m_Buttons = 0;
            foreach (Buttons button in buttons ?? Array.Empty<Buttons>())
            {
                m_Buttons |= button;
            }
            IsConnected = true;
        }

        public bool IsConnected { get; }
        public GamePadThumbSticks ThumbSticks { get; }
        public GamePadTriggers Triggers { get; }

        public bool IsButtonDown(Buttons button) => (m_Buttons & button) == button;
    }

    /// <summary>
    /// No game pads here: all report disconnected unless a test sets a state.
    /// </summary>
    public static class GamePad
    {
        private static readonly GamePadState?[] s_Override = new GamePadState?[4];

        /// <summary>
        /// Test hook: a non-null state overrides GetState for that player, null goes back to disconnected.
        /// </summary>
        public static void SetState(PlayerIndex index, GamePadState? state) { s_Override[(int)index] = state; }

        public static GamePadState GetState(PlayerIndex playerIndex) => s_Override[(int)playerIndex] ?? default(GamePadState);

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) => GetState(playerIndex).IsConnected;
    }
}
