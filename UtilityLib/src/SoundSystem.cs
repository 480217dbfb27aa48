using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace UtilityLib
{
    /// <summary>
    /// Game component that owns the XACT engine and banks named in Utility and plays cues by name.
    /// The engine, the banks and the cue list are static and set by the constructor, so every
    /// static call needs Utility.SoundSystem to have been read once before.
    /// </summary>
    public class SoundSystem : GameComponent
    {
        #region Fields

        static AudioEngine audioEngine;
        static WaveBank waveBank;
        static SoundBank soundBank;
        static AudioCategory defaultCategory;
        static AudioCategory musicCategory;
        static AudioListener audioListener = new AudioListener();

        /// <summary>
        /// Cues started with Play2DCue, kept so they can be paused, resumed and disposed.
        /// </summary>
        static List<Cue> ingameCues = new List<Cue>();

        #endregion

        /// <summary>
        /// Loads the engine, wave bank and sound bank and looks up the "Default" and "Music"
        /// categories.
        /// </summary>
        public SoundSystem(Game game)
            : base(game)
        {
            audioEngine = new AudioEngine(Utility.audioEngineFile);
            waveBank = new WaveBank(audioEngine, Utility.waveBankFile);
            soundBank = new SoundBank(audioEngine, Utility.soundBankFile);
            defaultCategory = audioEngine.GetCategory("Default");
            musicCategory = audioEngine.GetCategory("Music");
        }

        /// <summary>
        /// XACT needs its engine updated once per frame.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            audioEngine.Update();

            base.Update(gameTime);
        }

        #region Cues

        /// <summary>
        /// Plays a cue that nobody keeps; the sound bank frees it when it ends.
        /// </summary>
        public static void Play2DCueAndForget(string cueName)
        {
            soundBank.PlayCue(cueName);
        }

        /// <summary>
        /// Plays a cue and keeps it with the ingame cues until DisposeAll2DCues.
        /// </summary>
        public static Cue Play2DCue(string cueName)
        {
            Cue cue = soundBank.GetCue(cueName);
            cue.Play();
            ingameCues.Add(cue);
            return cue;
        }

        public static void PauseAllIngameCues()
        {
            foreach (Cue cue in ingameCues)
            {
                if (cue.IsPlaying)
                {
                    cue.Pause();
                }
            }
        }

        public static void ResumeAllIngameCues()
        {
            foreach (Cue cue in ingameCues)
            {
                if (cue.IsPaused)
                {
                    cue.Resume();
                }
            }
        }

        /// <summary>
        /// Stops and frees every cue started with Play2DCue.
        /// </summary>
        public static void DisposeAll2DCues()
        {
            foreach (Cue cue in ingameCues)
            {
                cue.Stop(AudioStopOptions.Immediate);
                cue.Dispose();
            }
            ingameCues.Clear();
        }

        #endregion

        #region Listener and volume

        /// <summary>
        /// Moves the listener to the camera.
        /// </summary>
        public static void SetCameraPosition(Vector3 position, Vector3 forward, Vector3 up, Vector3 velocity)
        {
            audioListener.Position = position;
            audioListener.Forward = forward;
            audioListener.Up = up;
            audioListener.Velocity = velocity;
        }

        /// <summary>
        /// Sets the "Default" category from a level of 0 to 5; each step is 20 % of full volume.
        /// </summary>
        public static void SetDefaultVolume(int level)
        {
            defaultCategory.SetVolume(level * 0.2f);
        }

        /// <summary>
        /// Sets the "Music" category from a level of 0 to 5; each step is 20 % of full volume.
        /// </summary>
        public static void SetMusicVolume(int level)
        {
            musicCategory.SetVolume(level * 0.2f);
        }

        #endregion
    }
}
