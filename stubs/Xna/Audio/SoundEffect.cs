// Stand-in for XNA Framework 3.1: SoundEffect and SoundEffectInstance keep their state and play nothing; a sound that starts prints "sound <name>".
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum SoundState { Playing, Paused, Stopped }

    public enum AudioStopOptions { AsAuthored, Immediate }

    public sealed class SoundEffect : IDisposable
    {
        /// <summary>
        /// A blank placeholder named after its asset.
        /// </summary>
        internal SoundEffect(string assetName)
        {
            Name = assetName;
        }

        public static float MasterVolume { get; set; } = 1.0f;

        public string Name { get; set; }

        public TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(1); }
        }

        public bool IsDisposed { get; private set; }

        public bool Play()
        {
            return Play(1.0f, 0.0f, 0.0f);
        }

        public bool Play(float volume, float pitch, float pan)
        {
            HostOutput.WriteLine("sound " + Name);
            return true;
        }

        public SoundEffectInstance CreateInstance()
        {
            return new SoundEffectInstance(this);
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>
    /// Stays Playing once played until paused or stopped.
    /// </summary>
    public sealed class SoundEffectInstance : IDisposable
    {
        readonly SoundEffect soundEffect;

        internal SoundEffectInstance(SoundEffect soundEffect)
        {
            this.soundEffect = soundEffect;
            State = SoundState.Stopped;
            Volume = 1.0f;
        }

        public SoundState State { get; private set; }

        public float Volume { get; set; }

        public float Pitch { get; set; }

        public float Pan { get; set; }

        public bool IsLooped { get; set; }

        public bool IsDisposed { get; private set; }

        public void Play()
        {
            if (State == SoundState.Playing)
                return;
            if (State == SoundState.Stopped)
                HostOutput.WriteLine("sound " + soundEffect.Name);
            State = SoundState.Playing;
        }

        public void Pause()
        {
            if (State == SoundState.Playing)
                State = SoundState.Paused;
        }

        public void Resume()
        {
            if (State == SoundState.Paused)
                State = SoundState.Playing;
        }

        public void Stop()
        {
            State = SoundState.Stopped;
        }

        public void Stop(bool immediate)
        {
            State = SoundState.Stopped;
        }

        public void Apply3D(AudioListener listener, AudioEmitter emitter)
        {
        }

        public void Dispose()
        {
            State = SoundState.Stopped;
            IsDisposed = true;
        }
    }

    public class AudioListener
    {
        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; } = Vector3.Forward;
        public Vector3 Up { get; set; } = Vector3.Up;
        public Vector3 Velocity { get; set; }
    }

    public class AudioEmitter
    {
        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; } = Vector3.Forward;
        public Vector3 Up { get; set; } = Vector3.Up;
        public Vector3 Velocity { get; set; }
        public float DopplerScale { get; set; } = 1.0f;
    }
}
