// Stand-in for XNA Framework 3.1: MediaPlayer/Song and VideoPlayer/Video keep their state and play nothing; starting prints "music <name>" or "video <name>".
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing, Paused }

    public sealed class Song : IDisposable
    {
        /// <summary>
        /// A blank placeholder named after its asset.
        /// </summary>
        internal Song(string assetName)
        {
            Name = assetName;
        }

        public string Name { get; private set; }

        public TimeSpan Duration
        {
            get { return TimeSpan.FromMinutes(3); }
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>
    /// Once played a song stays playing until paused or stopped.
    /// </summary>
    public static class MediaPlayer
    {
        static MediaState state = MediaState.Stopped;

        public static event EventHandler MediaStateChanged;

        public static MediaState State
        {
            get { return state; }
        }

        public static Song ActiveSong { get; private set; }

        public static bool GameHasControl
        {
            get { return true; }
        }

        public static float Volume { get; set; } = 1.0f;

        public static bool IsMuted { get; set; }

        public static bool IsRepeating { get; set; }

        public static bool IsShuffled { get; set; }

        public static TimeSpan PlayPosition
        {
            get { return TimeSpan.Zero; }
        }

        public static void Play(Song song)
        {
            ActiveSong = song;
            HostOutput.WriteLine("music " + song.Name);
            SetState(MediaState.Playing);
        }

        public static void Pause()
        {
            if (state == MediaState.Playing)
                SetState(MediaState.Paused);
        }

        public static void Resume()
        {
            if (state == MediaState.Paused)
                SetState(MediaState.Playing);
        }

        public static void Stop()
        {
            SetState(MediaState.Stopped);
        }

        static void SetState(MediaState newState)
        {
            if (state == newState)
                return;
            state = newState;
            if (MediaStateChanged != null)
                MediaStateChanged(null, EventArgs.Empty);
        }

        internal static void ResetHost()
        {
            state = MediaState.Stopped;
            ActiveSong = null;
            Volume = 1.0f;
            IsMuted = false;
            IsRepeating = false;
            IsShuffled = false;
        }
    }

    public sealed class Video
    {
        /// <summary>
        /// A blank placeholder named after its asset.
        /// </summary>
        internal Video(string assetName)
        {
            Name = assetName;
        }

        /// <summary>
        /// The asset name of the placeholder.
        /// </summary>
        internal string Name { get; private set; }

        public TimeSpan Duration
        {
            get { return TimeSpan.FromMinutes(1); }
        }

        public float FramesPerSecond
        {
            get { return 30.0f; }
        }

        public int Width
        {
            get { return Texture2D.PlaceholderSize; }
        }

        public int Height
        {
            get { return Texture2D.PlaceholderSize; }
        }
    }

    /// <summary>
    /// Once played a video stays playing until paused or stopped; GetTexture gives a texture named after the video.
    /// </summary>
    public sealed class VideoPlayer : IDisposable
    {
        Texture2D texture;

        public VideoPlayer()
        {
            State = MediaState.Stopped;
            Volume = 1.0f;
        }

        public Video Video { get; private set; }

        public MediaState State { get; private set; }

        public bool IsLooped { get; set; }

        public bool IsMuted { get; set; }

        public float Volume { get; set; }

        public TimeSpan PlayPosition
        {
            get { return TimeSpan.Zero; }
        }

        public bool IsDisposed { get; private set; }

        public void Play(Video video)
        {
            Video = video;
            texture = new Texture2D(null, video.Width, video.Height);
            texture.Name = video.Name;
            State = MediaState.Playing;
            HostOutput.WriteLine("video " + video.Name);
        }

        public void Pause()
        {
            if (State == MediaState.Playing)
                State = MediaState.Paused;
        }

        public void Resume()
        {
            if (State == MediaState.Paused)
                State = MediaState.Playing;
        }

        public void Stop()
        {
            State = MediaState.Stopped;
        }

        /// <summary>
        /// Null until a video is played.
        /// </summary>
        public Texture2D GetTexture()
        {
            return texture;
        }

        public void Dispose()
        {
            State = MediaState.Stopped;
            IsDisposed = true;
        }
    }
}
