// Stand-in for XNA Framework 3.1: XACT (AudioEngine, WaveBank, SoundBank, Cue, AudioCategory) keeps its state and plays nothing; a cue that starts prints "sound <cue name>".
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// The settings file is not read: every category and variable name resolves.
    /// </summary>
    public class AudioEngine : IDisposable
    {
        readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
        readonly Dictionary<string, bool> categoryPaused = new Dictionary<string, bool>();
        readonly Dictionary<string, float> globalVariables = new Dictionary<string, float>();

        public AudioEngine(string settingsFile)
        {
            SettingsFile = settingsFile;
        }

        public AudioEngine(string settingsFile, TimeSpan lookAheadTime, string rendererId)
            : this(settingsFile)
        {
        }

        internal string SettingsFile { get; private set; }

        public bool IsDisposed { get; private set; }

        public void Update()
        {
        }

        public AudioCategory GetCategory(string name)
        {
            return new AudioCategory(this, name);
        }

        public float GetGlobalVariable(string name)
        {
            lock (globalVariables)
            {
                float value;
                globalVariables.TryGetValue(name, out value);
                return value;
            }
        }

        public void SetGlobalVariable(string name, float value)
        {
            lock (globalVariables)
                globalVariables[name] = value;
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

        internal bool IsCategoryPaused(string name)
        {
            lock (categoryVolumes)
            {
                bool paused;
                return categoryPaused.TryGetValue(name, out paused) && paused;
            }
        }

        internal void SetCategoryPaused(string name, bool paused)
        {
            lock (categoryVolumes)
                categoryPaused[name] = paused;
        }
        #endregion

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>
    /// A handle on the engine's category state (volume, paused), as XNA's struct is.
    /// </summary>
    public struct AudioCategory : IEquatable<AudioCategory>
    {
        readonly AudioEngine engine;
        readonly string name;

        internal AudioCategory(AudioEngine engine, string name)
        {
            this.engine = engine;
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        internal float Volume
        {
            get { return engine.GetCategoryVolume(name); }
        }

        internal bool IsPaused
        {
            get { return engine.IsCategoryPaused(name); }
        }

        public void SetVolume(float volume)
        {
            engine.SetCategoryVolume(name, volume);
        }

        public void Pause()
        {
            engine.SetCategoryPaused(name, true);
        }

        public void Resume()
        {
            engine.SetCategoryPaused(name, false);
        }

        public void Stop(AudioStopOptions options)
        {
            engine.SetCategoryPaused(name, false);
        }

        public bool Equals(AudioCategory other)
        {
            return engine == other.engine && name == other.name;
        }

        public override bool Equals(object obj)
        {
            return obj is AudioCategory && Equals((AudioCategory)obj);
        }

        public override int GetHashCode()
        {
            return name == null ? 0 : name.GetHashCode();
        }

        public static bool operator ==(AudioCategory value1, AudioCategory value2)
        {
            return value1.Equals(value2);
        }

        public static bool operator !=(AudioCategory value1, AudioCategory value2)
        {
            return !value1.Equals(value2);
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

        public WaveBank(AudioEngine audioEngine, string streamingWaveBankFilename, int offset, short packetsize)
        {
        }

        public bool IsPrepared
        {
            get { return true; }
        }

        public bool IsInUse
        {
            get { return false; }
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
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

        public bool IsInUse
        {
            get { return false; }
        }

        public bool IsDisposed { get; private set; }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }

        public void PlayCue(string name)
        {
            new Cue(name).Play();
        }

        public void PlayCue(string name, AudioListener listener, AudioEmitter emitter)
        {
            new Cue(name).Play();
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>
    /// Prepared when created; once played it stays playing until paused or stopped.
    /// </summary>
    public sealed class Cue : IDisposable
    {
        readonly Dictionary<string, float> variables = new Dictionary<string, float>();
        SoundState state = SoundState.Stopped;
        bool played;

        internal Cue(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool IsCreated
        {
            get { return !IsDisposed; }
        }

        public bool IsPrepared
        {
            get { return !played && !IsDisposed; }
        }

        public bool IsPreparing
        {
            get { return false; }
        }

        public bool IsPlaying
        {
            get { return state == SoundState.Playing; }
        }

        public bool IsPaused
        {
            get { return state == SoundState.Paused; }
        }

        public bool IsStopping
        {
            get { return false; }
        }

        public bool IsStopped
        {
            get { return played && state == SoundState.Stopped; }
        }

        public bool IsDisposed { get; private set; }

        public void Play()
        {
            if (state != SoundState.Stopped)
                return;
            played = true;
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

        public void Apply3D(AudioListener listener, AudioEmitter emitter)
        {
        }

        public float GetVariable(string name)
        {
            float value;
            variables.TryGetValue(name, out value);
            return value;
        }

        public void SetVariable(string name, float value)
        {
            variables[name] = value;
        }

        public void Dispose()
        {
            state = SoundState.Stopped;
            IsDisposed = true;
        }
    }
}
