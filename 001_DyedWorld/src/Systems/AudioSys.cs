/*
 * Shared XACT audio system reached through Instance. Init loads the engine from the given settings
 * file plus fixed sound and wave banks, faces the listener down negative Z with Y up, and sets the
 * Default, Music and SFX categories to full volume. Update then has to run each frame so the
 * listener follows the camera and the engine is pumped. Plain sounds are kept by cue name so they
 * can later be stopped or have their volume changed, while 3D cues are returned to the caller.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;


namespace DyedWorld.Systems
{
    public class AudioSys
    {
        public AudioEngine audioEngine;
        SoundBank soundBank;
        WaveBank waveBank;
        public AudioListener listener;

        public static AudioSys Instance()
        {
            return _instance;
        }


        public void Init( string xgs_file )
        {
            audioEngine = new AudioEngine(xgs_file);
            soundBank = new SoundBank( audioEngine, "Content/Audio/Test Sound Bank.xsb");
            waveBank = new WaveBank(audioEngine, "Content/Audio/Test Wave Bank.xwb");
            cueList = new Dictionary<string,Cue>();

            listener = new AudioListener();
            listener.Up = new Vector3(0.0f, 1.0f, 0.0f);
            listener.Forward = new Vector3(0.0f, 0.0f, -1.0f);

            m_defaultvol = m_musicvol = m_sfxvol = 1.0f;
            SetVolume("Default", m_defaultvol);
            SetVolume("Music", m_musicvol);
            SetVolume("SFX", m_sfxvol);

            audioEngine.Update();

            Logger.Instance().Log(ErrorLevel.Default, "Audio System Initialised");
        }


        public void Shutdown()
        {
            soundBank.Dispose();
            waveBank.Dispose();
            audioEngine.Dispose();
            Logger.Instance().Log(ErrorLevel.Default, "Audio System Shut Down");
        }


        public void Update()
        {
            listener.Position = GraphicsSys.Instance().GetCamera().Position;
            audioEngine.Update();
        }

        public void PlaySound( string cue )
        {
            // Each call fetches a new cue and replaces any earlier one under the same name, so
            // StopClip and SetClipVolume reach only the latest play.
            cueList[cue] = soundBank.GetCue(cue);
            cueList[cue].Play();
        }


        public Cue Play3DSound( string cue, AudioEmitter em )
        {
            // The 3D settings are applied before Play so the sound starts at the emitter's
            // position relative to the listener.
            t_cue = soundBank.GetCue(cue);
            t_cue.Apply3D(listener, em);
            
            t_cue.Play();
            return t_cue;
        }

        float m_musicvol;
        float m_sfxvol;

        float m_defaultvol;

        public float GetVolume(string cat)
        {
            switch (cat)
            {
                case "Music":
                    return m_musicvol;
                case "SFX":
                    return m_sfxvol;
            }

            // Any category other than Music or SFX reads the default volume.
            return m_defaultvol;
        }

        public void SetVolume(string cat, float vol )
        {
            switch( cat )
            {
                case "Music":
                    m_musicvol = vol;
                    break;
                case "SFX":
                    m_sfxvol = vol;
                    break;
                default:
                    m_defaultvol = vol;
                    break;
            }
            // The category name goes to the engine unchanged, so it must match a category in the
            // loaded settings file.
            AudioCategory category = audioEngine.GetCategory(cat);

            category.SetVolume(vol);
        }

        Cue t_cue;

        Dictionary<string, Cue> cueList;

        public void SetClipVolume(string clip, float vol)
        {
            Cue clipCue;
            // An unknown clip name leaves clipCue null, and the call does nothing.
            cueList.TryGetValue(clip, out clipCue);
            if (null != clipCue)
            {
                // Sets this cue's RealVolume variable rather than a category volume, so only this
                // clip is affected.
                clipCue.SetVariable("RealVolume", vol);
            }
        }

        public void StopClip( string clip )
        {
            Cue clipCue;
            cueList.TryGetValue(clip, out clipCue);
            if(null != clipCue )
            {
                clipCue.Stop(AudioStopOptions.AsAuthored);
            }
        }

        public AudioListener GetListener()
        {
            return listener;
        }


        static AudioSys _instance = new AudioSys();
    }
}
