// Stand-in for XNA Framework 3.1: SoundEffect keeps its state and plays nothing; a sound that starts prints "sound <name>".
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum SoundState { Playing, Paused, Stopped }

    public enum AudioStopOptions { Immediate }

    public sealed class SoundEffect : IDisposable
    {
        /// <summary>
        /// A blank placeholder named after its asset.
        /// </summary>
        internal SoundEffect(string assetName)
        {
            Name = assetName;
        }

        public string Name { get; set; }

        public bool Play(float volume, float pitch, float pan)
        {
            HostOutput.WriteLine("sound " + Name);
            return true;
        }

        public void Dispose()
        {
        }
    }

    public class AudioListener
    {
        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; } = Vector3.Forward;
        public Vector3 Up { get; set; } = Vector3.Up;
        public Vector3 Velocity { get; set; }
    }
}
