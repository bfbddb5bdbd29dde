// Stand-in for XNA 3.1 (no real framework available): XACT audio without a device; cues keep their state, nothing sounds.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate
    }

    /// <summary>
    /// Audio engine; no settings file is read. Keeps the category volumes.
    /// </summary>
    public class AudioEngine : IDisposable
    {
        internal readonly Dictionary<string, float> m_Volumes = new Dictionary<string, float>();
        internal readonly List<Cue> m_Playing = new List<Cue>();

        public AudioEngine(string settingsFile) { }

        public AudioCategory GetCategory(string name) => new AudioCategory(this, name);
        /// <summary>
        /// No sound data gives a cue any length: what was playing has ended by the next update.
        /// </summary>
        public void Update()
        {
            m_Playing.ForEach(cue => cue.Stop(AudioStopOptions.Immediate));
            m_Playing.Clear();
        }

        public void Dispose() { }
    }

    /// <summary>
    /// Handle to a category of the engine.
    /// </summary>
    public struct AudioCategory
    {
        private readonly AudioEngine m_Engine;
        private readonly string m_Name;

        internal AudioCategory(AudioEngine engine, string name)
        {
            m_Engine = engine;
            m_Name = name;
        }

        public void SetVolume(float volume) { m_Engine.m_Volumes[m_Name] = volume; }
    }

    /// <summary>
    /// Sound bank; no file is read, any cue name gives a cue.
    /// </summary>
    public class SoundBank : IDisposable
    {
        private readonly AudioEngine m_Engine;

        public SoundBank(AudioEngine audioEngine, string filename) { m_Engine = audioEngine; }

        public Cue GetCue(string name) => new Cue(m_Engine);
        public void Dispose() { }
    }

    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { }

        public void Dispose() { }
    }

    /// <summary>
    /// Cue that plays until stopped or the engine's next update, and keeps its variables.
    /// </summary>
    public class Cue
    {
        private readonly Dictionary<string, float> m_Variables = new Dictionary<string, float>();

        private readonly AudioEngine m_Engine;

        internal Cue(AudioEngine engine) { m_Engine = engine; }

        public bool IsPlaying { get; private set; }

        public void Play()
        {
            IsPlaying = true;
            m_Engine.m_Playing.Add(this);
        }
        public void Stop(AudioStopOptions options) { IsPlaying = false; }
        public void SetVariable(string name, float value) { m_Variables[name] = value; }
        public float GetVariable(string name) => m_Variables.TryGetValue(name, out float value) ? value : 0;

        /// <summary>
        /// Sets the "Distance" variable from the listener to the emitter.
        /// </summary>
        public void Apply3D(AudioListener listener, AudioEmitter emitter)
        {
            Vector3 d = emitter.Position - listener.Position;
            SetVariable("Distance", MathF.Sqrt(d.X * d.X + d.Y * d.Y + d.Z * d.Z));
        }
    }

    public class AudioListener
    {
        public Vector3 Position { get; set; }
        public Vector3 Up { get; set; } = Vector3.Up;
        public Vector3 Forward { get; set; } = new Vector3(0, 0, -1);
    }

    public class AudioEmitter
    {
        public Vector3 Position { get; set; }
        public Vector3 Up { get; set; } = Vector3.Up;
        public Vector3 Forward { get; set; } = new Vector3(0, 0, -1);
    }
}
