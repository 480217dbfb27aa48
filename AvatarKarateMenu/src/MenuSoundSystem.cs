#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// Plays the menu sounds and the music. Sounds are sound effects loaded once by their asset
    /// name; music is a song played by the media player.
    /// </summary>
    static class MenuSoundSystem
    {
        #region Fields

        static ContentManager contentManager;
        /// <summary>
        /// The loaded sounds by asset name. A sound that was never loaded is not played.
        /// </summary>
        static Dictionary<string, SoundEffect> sounds = new Dictionary<string, SoundEffect>();
        /// <summary>
        /// Volume of the menu sounds, 0 to 1.
        /// </summary>
        static float soundFXVolume = 1.0f;

        #endregion

        #region Initialization

        /// <summary>
        /// Sounds and songs are loaded through the game's content manager.
        /// </summary>
        public static void Initialize(Game game)
        {
            contentManager = game.Content;
        }

        /// <summary>
        /// Loads a menu sound, for example "Sound\\menu_move".
        /// </summary>
        public static void LoadSound(string assetName)
        {
            sounds[assetName] = contentManager.Load<SoundEffect>(assetName);
        }

        #endregion

        #region Sound and music

        public static void PlaySound(string assetName)
        {
            SoundEffect sound;
            if (sounds.TryGetValue(assetName, out sound))
                sound.Play(soundFXVolume, 0.0f, 0.0f);
        }

        /// <summary>
        /// Plays a song instead of the one playing, repeating it when isRepeating is set.
        /// </summary>
        public static void PlayMusic(string assetName, bool isRepeating)
        {
            Song song = contentManager.Load<Song>(assetName);
            MediaPlayer.IsRepeating = isRepeating;
            MediaPlayer.Play(song);
        }

        public static void StopMusic()
        {
            MediaPlayer.Stop();
        }

        /// <summary>
        /// Sets the volume of the menu sounds, 0 to 1.
        /// </summary>
        public static void SetSoundFXVolume(float volume)
        {
            soundFXVolume = volume;
        }

        /// <summary>
        /// Sets the volume of the music, 0 to 1.
        /// </summary>
        public static void SetMusicVolume(float volume)
        {
            MediaPlayer.Volume = volume;
        }

        #endregion
    }
}
