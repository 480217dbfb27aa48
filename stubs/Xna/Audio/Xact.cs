// Stand-in for XNA Framework 3.1: XACT (AudioEngine, WaveBank, SoundBank, Cue, AudioCategory) keeps its state and plays nothing; a cue that starts prints "sound <cue name>".
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// The settings file is not read: every category name resolves.
    /// </summary>
    public class AudioEngine : IDisposable
    {
        readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

        public AudioEngine(string settingsFile)
        {
        }

        public void Update()
        {
        }

        public AudioCategory GetCategory(string name)
        {
            return new AudioCategory(this, name);
        }

        #region Category state
        internal float GetCategoryVolume(string name)
        {
            lock (categoryVolumes)
            {
                float volume;
                return categoryVolumes.TryGetValue(name, out volume) ? volume : 1.0f;
            }
        }

        internal void SetCategoryVolume(string name, float volume)
        {
            lock (categoryVolumes)
                categoryVolumes[name] = volume;
        }
        #endregion

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A handle on the engine's category state (volume), as XNA's struct is.
    /// </summary>
    public struct AudioCategory
    {
        readonly AudioEngine engine;
        readonly string name;

        internal AudioCategory(AudioEngine engine, string name)
        {
            this.engine = engine;
            this.name = name;
        }

        internal float Volume
        {
            get { return engine.GetCategoryVolume(name); }
        }

        public void SetVolume(float volume)
        {
            engine.SetCategoryVolume(name, volume);
        }
    }

    /// <summary>
    /// The file is not read; the bank is prepared at once.
    /// </summary>
    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The file is not read: every cue name resolves.
    /// </summary>
    public class SoundBank : IDisposable
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }

        public void PlayCue(string name)
        {
            new Cue(name).Play();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Prepared when created; once played it stays playing until paused or stopped.
    /// </summary>
    public sealed class Cue : IDisposable
    {
        SoundState state = SoundState.Stopped;

        internal Cue(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool IsPlaying
        {
            get { return state == SoundState.Playing; }
        }

        public bool IsPaused
        {
            get { return state == SoundState.Paused; }
        }

        public void Play()
        {
            if (state != SoundState.Stopped)
                return;
            state = SoundState.Playing;
            HostOutput.WriteLine("sound " + Name);
        }

        public void Pause()
        {
            if (state == SoundState.Playing)
                state = SoundState.Paused;
        }

        public void Resume()
        {
            if (state == SoundState.Paused)
                state = SoundState.Playing;
        }

        public void Stop(AudioStopOptions options)
        {
            state = SoundState.Stopped;
        }

        public void Dispose()
        {
            state = SoundState.Stopped;
        }
    }
}
