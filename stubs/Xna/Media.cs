// Stand-in for XNA 3.1 (no real framework available): video without a decoder; a video has no frames and ends at once.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState
    {
        Stopped,
        Playing,
        Paused
    }

    /// <summary>
    /// Placeholder video (no file): zero duration.
    /// </summary>
    public class Video
    {
        public TimeSpan Duration { get; }
    }

    /// <summary>
    /// Keeps its state; reports Stopped once the video's duration has elapsed.
    /// </summary>
    public class VideoPlayer
    {
        private static readonly Texture2D s_Frame = new Texture2D(null, 1, 1);
        private Video m_Video;
        private DateTime m_Started;
        private MediaState m_State;

        public bool IsLooped { get; set; }

        public MediaState State
        {
            get
            {
                if (m_State == MediaState.Playing && DateTime.UtcNow - m_Started >= m_Video.Duration)
                {
                    m_State = MediaState.Stopped;
                }
                return m_State;
            }
        }

        public void Play(Video video)
        {
            m_Video = video;
            m_Started = DateTime.UtcNow;
            m_State = MediaState.Playing;
        }

        public void Stop() { m_State = MediaState.Stopped; }

        /// <summary>
        /// The current frame: always blank.
        /// </summary>
        public Texture2D GetTexture() => s_Frame;
    }
}
