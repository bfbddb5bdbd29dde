// Stand-in for Xen 1.x (no real library available): the application loop, updates and the draw interfaces.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xen.Graphics;

namespace Xen
{
    public delegate T Callback<T, A, B>(A a, B b);

    public enum UpdateFrequency : byte
    {
        OncePerFrame = 0,
        OncePerFrameAsync = 1,
        FullUpdate60hz = 2,
        FullUpdate60hzAsync = 3,
        HalfUpdate30hz = 4,
        HalfUpdate30hzAsync = 5,
        PartialUpdate15hz = 6,
        PartialUpdate10hz = 7,
        PartialUpdate5hz = 8,
        PartialUpdate1hz = 9,
        Terminate = 255
    }

    public interface IUpdate
    {
        UpdateFrequency Update(UpdateState state);
    }

    public interface ICuller
    {
        bool TestBox(Vector3 min, Vector3 max);
        bool TestBox(Vector3 min, Vector3 max, ref Matrix world);
        bool TestBox(ref Vector3 min, ref Vector3 max, ref Matrix world);
        bool TestWorldBox(ref Vector3 min, ref Vector3 max, ref Matrix world);
        bool TestSphere(float radius, Vector3 position);
    }

    public interface ICullable
    {
        bool CullTest(ICuller culler);
    }

    public interface IDraw : ICullable
    {
        void Draw(DrawState state);
    }

    public interface IDrawBatch : IDraw
    {
        void DrawBatch(DrawState state, Callback<bool, int, ICuller> CanDrawItemIndex, Matrix[] instances, int instanceCount);
    }

    public interface IBeginEndDrawBatch : IDraw
    {
        InstanceBuffer BeginDrawBatch(DrawState state, int maxInstances);
        void EndDrawBatch(DrawState state, InstanceBuffer buffer);
    }

    /// <summary>
    /// The state of one update frame: a fixed 1/60 s step and the input devices read at its start.
    /// </summary>
    public sealed class UpdateState
    {
        private readonly GamePadState[] m_GamePads = new GamePadState[4];

        internal UpdateState() { }

        public float DeltaTimeSeconds => 1 / 60f;
        public KeyboardState KeyboardState { get; private set; }

        public void GetGamePadState(int index, out GamePadState state)
        {
            state = m_GamePads[index];
        }

        internal void ReadInput()
        {
            KeyboardState = Keyboard.GetState();
            for (int i = 0; i < m_GamePads.Length; i++)
            {
                m_GamePads[i] = GamePad.GetState((PlayerIndex)i);
            }
        }
    }

    /// <summary>
    /// Calls each added item as often as the frequency it last returned asks (every frame at first).
    /// </summary>
    public sealed class UpdateManager
    {
        private sealed class Entry
        {
            public IUpdate Item;
            public long Next;
        }

        private static readonly int[] s_Intervals = { 1, 1, 1, 1, 2, 2, 4, 6, 12, 60 };
        private readonly List<Entry> m_Entries = new List<Entry>();
        private long m_Frame;

        internal UpdateManager() { Current = this; }

        /// <summary>The manager of the application that last started a frame (or was made).</summary>
        internal static UpdateManager Current { get; private set; }

        /// <summary>Set by Application.Shutdown: the rest of the frame's items are skipped.</summary>
        internal bool Stopped { get; set; }

        public void Add(IUpdate updatable)
        {
            m_Entries.Add(new Entry { Item = updatable, Next = m_Frame + 1 });
        }

        internal void Update(UpdateState state)
        {
            Current = this;
            m_Frame++;
            foreach (Entry entry in m_Entries.ToArray())
            {
                if (Stopped)
                {
                    return;
                }
                if (entry.Next > m_Frame)
                {
                    continue;
                }
                UpdateFrequency frequency = entry.Item.Update(state);
                if (frequency == UpdateFrequency.Terminate)
                {
                    m_Entries.Remove(entry);
                }
                else
                {
                    entry.Next = m_Frame + s_Intervals[Math.Min((int)frequency, s_Intervals.Length - 1)];
                }
            }
        }
    }

    /// <summary>
    /// Runs the game: start-up, then update and draw frames at 60 Hz until Shutdown.
    /// </summary>
    public abstract class Application : IDisposable, IUpdate
    {
        private readonly DrawState m_DrawState = new DrawState();
        private readonly UpdateState m_UpdateState = new UpdateState();
        private bool m_Started;
        private bool m_Shutdown;

        protected Application()
        {
            UpdateManager = new UpdateManager();
            UpdateManager.Add(this);
        }

        public UpdateManager UpdateManager { get; }

        protected abstract void Initialise();
        protected abstract void Update(UpdateState state);
        protected abstract void Draw(DrawState state);

        protected virtual void LoadContent(DrawState state, ContentManager manager) { }
        protected virtual void SetupGraphicsDeviceManager(GraphicsDeviceManager graphics, ref RenderTargetUsage presentation) { }

        /// <summary>Ends the frame loop after the current update.</summary>
        public virtual void Shutdown()
        {
            m_Shutdown = true;
            UpdateManager.Stopped = true;
        }

        public void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            for (long frame = 1; Step(1); frame++)
            {
                long wait = frame * 1000 / 60 - clock.ElapsedMilliseconds;
                if (wait > 0)
                {
                    Thread.Sleep((int)wait);
                }
            }
        }

        /// <summary>
        /// Test hook: starts up on the first call, then runs up to <paramref name="frames"/> frames without waiting.
        /// Returns false once Shutdown has been called.
        /// </summary>
        public bool Step(int frames)
        {
            if (!m_Started)
            {
                m_Started = true;
                RenderTargetUsage usage = RenderTargetUsage.PlatformContents;
                SetupGraphicsDeviceManager(new GraphicsDeviceManager(), ref usage);
                Initialise();
                LoadContent(m_DrawState, new ContentManager(null, "Content"));
            }
            for (int i = 0; i < frames && !m_Shutdown; i++)
            {
                m_UpdateState.ReadInput();
                UpdateManager.Update(m_UpdateState);
                if (!m_Shutdown)
                {
                    Draw(m_DrawState);
                }
            }
            return !m_Shutdown;
        }

        UpdateFrequency IUpdate.Update(UpdateState state)
        {
            Update(state);
            return UpdateFrequency.FullUpdate60hz;
        }

        public void Dispose()
        {
            m_Shutdown = true;
        }
    }
}

// Namespaces the game only imports: each holds a placeholder type so its using compiles.
namespace Xen.Input
{
    internal static class InputStandIn { }
}
