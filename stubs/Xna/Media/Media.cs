// Stand-in for XNA Framework 3.1: MediaPlayer/Song and VideoPlayer/Video play nothing; starting prints "music <name>" or "video <name>".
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

        public void Dispose()
        {
        }
    }

    public static class MediaPlayer
    {
        public static float Volume { get; set; } = 1.0f;

        public static bool IsRepeating { get; set; }

        public static void Play(Song song)
        {
            HostOutput.WriteLine("music " + song.Name);
        }

        public static void Stop()
        {
        }

        internal static void ResetHost()
        {
            Volume = 1.0f;
            IsRepeating = false;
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
        }

        public MediaState State { get; private set; }

        public bool IsLooped { get; set; }

        public bool IsMuted { get; set; }

        public void Play(Video video)
        {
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
        }
    }
}
