/*
 * Shows two menu entries, music volume and sound-effect volume, each a level from 0 to 5 drawn as
 * a row with a marker. Left and right change the level of the selected entry, clamp it, refresh
 * the text and push it to both UtilityLib.SoundSystem, which takes the raw level, and the menu
 * sound system, which takes it scaled to 0..1. The levels at construction are kept so that leaving
 * the screen asks for a save only when a volume changed; X restores all defaults, and Draw dims
 * the game behind the menu while paused.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using AvatarKarateGame;
using UtilityLib;

namespace AvatarKarateMenu
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    class SettingsMenuScreen : MenuScreen
    {
        #region Fields

        MenuEntry MusicVolumeMenuEntry;
        MenuEntry SFXMenuEntry;
        /// <summary>
        /// Indexed directly by a volume level, so the level must stay within 0 to 5; the marker
        /// moves one place right per step.
        /// </summary>
        static string[] graduationSettings = { "|_____", "_|____", "__|___", "___|__", "____|_", "_____|" };
        /// <summary>
        /// Snapshots taken in the constructor and compared in storePlayerSettings; the -1 starting
        /// values are always overwritten.
        /// </summary>
        int previousMusicVolume = -1;
        int previousSFXVolume = -1;
        /// <summary>
        /// Static, so it outlives the screen; X sets it to the default gamma times ten, e.g. a
        /// default of 1.0 gives 10.
        /// </summary>
        public static int currentGamma = 1;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public SettingsMenuScreen()
            : base(Resources.title_Settings)
        {
            previousMusicVolume = GlobalSettings.PlayerSettings.MusicVolume;
            previousSFXVolume = GlobalSettings.PlayerSettings.SFXVolume;
            MenuSoundSystem.PlaySound(MenuSettings.soundMenuEnter);

            // Create our menu entries.
            MusicVolumeMenuEntry = new MenuEntry(string.Empty, "Use left/right to adjust");
            SFXMenuEntry = new MenuEntry(string.Empty, "Use left/right to adjust");

            // The entries are created with empty text, so the text is filled in before they are
            // shown.
            SetMenuEntryText();

            MenuEntries.Add(MusicVolumeMenuEntry);
            MenuEntries.Add(SFXMenuEntry);
        }


        /// <summary>
        /// Fills in the latest values for the options screen menu text.
        /// </summary>
        void SetMenuEntryText()
        {
            MusicVolumeMenuEntry.Text = "Music Volume: " + graduationSettings[GlobalSettings.PlayerSettings.MusicVolume];
            SFXMenuEntry.Text = "SFX Volume: " + graduationSettings[GlobalSettings.PlayerSettings.SFXVolume];
        }


        #endregion
        
        #region Handle Input
        
        /// <summary>
        /// Handles input for the options screen.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuUp(ControllingPlayer))
            {
                // Moving up from the first entry wraps: 0 becomes -1, then the last index, 1 with
                // two entries.
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
                
                MenuSoundSystem.PlaySound(MenuSettings.soundMenuMovePrevious);
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;

                MenuSoundSystem.PlaySound(MenuSettings.soundMenuMoveNext);
            }

            if (input.IsMenuLeft(ControllingPlayer))
            {
                // The scroll sound plays unless the last entry, sound effects, is selected; that
                // entry plays the move-next sound in its own case instead.
                if (selectedEntry != menuEntries.Count - 1)
                    MenuSoundSystem.PlaySound(MenuSettings.soundMenuScroll);
                switch (selectedEntry)
                {
                    case 0:
                        GlobalSettings.PlayerSettings.MusicVolume--;
                        // Clamps at 0 so graduationSettings is never indexed below its first
                        // entry.
                        if (GlobalSettings.PlayerSettings.MusicVolume < 0)
                            GlobalSettings.PlayerSettings.MusicVolume = 0;
                        UtilityLib.SoundSystem.SetMusicVolume(GlobalSettings.PlayerSettings.MusicVolume);
                        // The menu system takes a 0..1 volume: level 3 times 0.2 gives 0.6.
                        MenuSoundSystem.SetMusicVolume(GlobalSettings.PlayerSettings.MusicVolume * 0.2f);
                        break;

                    case 1:
                        GlobalSettings.PlayerSettings.SFXVolume--;
                        if (GlobalSettings.PlayerSettings.SFXVolume < 0)
                            GlobalSettings.PlayerSettings.SFXVolume = 0;
                        MenuSoundSystem.PlaySound(MenuSettings.soundMenuMoveNext);
                        UtilityLib.SoundSystem.SetDefaultVolume(GlobalSettings.PlayerSettings.SFXVolume);
                        MenuSoundSystem.SetSoundFXVolume( GlobalSettings.PlayerSettings.SFXVolume * 0.2f );
                        break;
                }
                SetMenuEntryText();
            }

            if (input.IsMenuRight(ControllingPlayer))
            {
                if (selectedEntry != menuEntries.Count - 1)
                    MenuSoundSystem.PlaySound(MenuSettings.soundMenuScroll);
                switch (selectedEntry)
                {
                    case 0:
                        GlobalSettings.PlayerSettings.MusicVolume++;
                        // Clamps at 5, the last index of graduationSettings.
                        if (GlobalSettings.PlayerSettings.MusicVolume > 5)
                            GlobalSettings.PlayerSettings.MusicVolume = 5;
                        UtilityLib.SoundSystem.SetMusicVolume(GlobalSettings.PlayerSettings.MusicVolume);
                        MenuSoundSystem.SetMusicVolume(GlobalSettings.PlayerSettings.MusicVolume * 0.2f);
                        break;

                    case 1:
                        GlobalSettings.PlayerSettings.SFXVolume++;
                        if (GlobalSettings.PlayerSettings.SFXVolume > 5)
                            GlobalSettings.PlayerSettings.SFXVolume = 5;
                        MenuSoundSystem.PlaySound(MenuSettings.soundMenuMoveNext);
                        UtilityLib.SoundSystem.SetDefaultVolume(GlobalSettings.PlayerSettings.SFXVolume);
                        MenuSoundSystem.SetSoundFXVolume( GlobalSettings.PlayerSettings.SFXVolume * 0.2f );
                        break;
                }
                SetMenuEntryText();
            }

            if (input.IsMenuSelect(ControllingPlayer))
            {
                // OnSelectEntry raises the entry's selected event; only selecting the last entry
                // also checks whether a save is needed.
                OnSelectEntry(selectedEntry, ControllingPlayer.Value);

                if (selectedEntry == menuEntries.Count - 1)
                    storePlayerSettings();
            }
            else if (input.IsMenuCancel(ControllingPlayer))
            {
                // Settings are checked before OnCancel closes the screen.
                storePlayerSettings();
                OnCancel();
            }

            // Reads X for GlobalSettings.controllingPlayerIndex rather than ControllingPlayer. The
            // reset volumes are caught as a change when the screen is left, but a gamma-only reset
            // is not compared by storePlayerSettings.
            if ( input.IsNewButtonPress( Buttons.X, GlobalSettings.controllingPlayerIndex ) ) {
                GlobalSettings.PlayerSettings.SFXVolume = GlobalSettings.DefaultSoundVolume;
                GlobalSettings.PlayerSettings.MusicVolume = GlobalSettings.DefaultMusicVolume;
                currentGamma = ( int ) ( GlobalSettings.DefaultGamma * 10 );
                UtilityLib.SoundSystem.SetDefaultVolume(GlobalSettings.DefaultSoundVolume);
                UtilityLib.SoundSystem.SetMusicVolume(GlobalSettings.DefaultMusicVolume);
                MenuSoundSystem.SetSoundFXVolume(GlobalSettings.DefaultSoundVolume * 0.2f);
                MenuSoundSystem.SetMusicVolume(GlobalSettings.DefaultMusicVolume * 0.2f);

                GlobalSettings.PlayerSettings.Gamma = GlobalSettings.DefaultGamma;

                SetMenuEntryText();
            }
        }

        /// <summary>
        /// Only raises GlobalSettings.SavePlayerSettingsRequested when either volume differs from
        /// its snapshot; nothing is written here, and gamma is not compared.
        /// </summary>
        void storePlayerSettings() {
            if ( previousMusicVolume != GlobalSettings.PlayerSettings.MusicVolume || previousSFXVolume != GlobalSettings.PlayerSettings.SFXVolume ) {
                GlobalSettings.SavePlayerSettingsRequested = true;
            }
        }

        #endregion

        #region Draw


        /// <summary>
        /// Draws the options screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Dims the back buffer only while a pause is shown, not while the menu renders to a
            // texture, and only when the screen is active or leaving. A
            // PauseMenuOneMinusAlphaValue of 0.5 gives 255 times 0.5 = 127.5, truncated to 127.
            if ( GlobalSettings.IsGamePaused || GlobalSettings.IsNetworkGamePaused ) {
                if ( !MenuSettings.IsMenuRenderingToTexture ) {
                    if ( ScreenState == ScreenState.Active || ScreenState == ScreenState.TransitionOff ) {
                        this.ScreenManager.FadeBackBufferToBlack( ( int ) ( 255f * GlobalSettings.PauseMenuOneMinusAlphaValue ) );
                    }
                }
            }
            
            // The entries are drawn after the fade, so they are not dimmed by it.
            base.Draw(gameTime);
        }


        #endregion
    }
}
