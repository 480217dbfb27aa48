#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen()
            : base(Resources.title_HelpAndOptionsMenu)
        {
            // Play Menu sound
            MenuSoundSystem.PlaySound(MenuSettings.soundMenuEnter);
			// How to play menu entry.
            MenuEntry HowToPlayMenuEntry = new MenuEntry(Resources.MenuEntry_howtoPlay, Resources.MenuEntry_howtoPlay_comment);
            // Entries appear in the order they are added: how to play, controls, settings,
            // anaglyph stereo, then credits.
            HowToPlayMenuEntry.Selected += HowToPlayMenuEntrySelected;
            MenuEntries.Add(HowToPlayMenuEntry);

            // Controls menu entry.
            MenuEntry ControlsMenuEntry = new MenuEntry(Resources.MenuEntry_controls,Resources.MenuEntry_controls_comment);
            ControlsMenuEntry.Selected += ControlsMenuEntrySelected;
            MenuEntries.Add(ControlsMenuEntry);

            // Settings menu entry.
            MenuEntry outerSettingsMenuEntry = new MenuEntry(Resources.MenuEntry_settings, Resources.MenuEntry_settings_comment);
            outerSettingsMenuEntry.Selected += SettingsMenuEntrySelected;
            MenuEntries.Add(outerSettingsMenuEntry);

            // Anaglyph stereo settings menu entry.
            MenuEntry Stereo3DSettingsMenuEntry = new MenuEntry("Anaglyph Stereo", "Anaglyph Stereo Settings");
            Stereo3DSettingsMenuEntry.Selected += Stereo3DSettingsMenuEntrySelected;
            MenuEntries.Add(Stereo3DSettingsMenuEntry);

            // Credits is only available from main menu.
            if (!GlobalSettings.IsGamePaused && !GlobalSettings.IsNetworkGamePaused)
            {
                // Added only when neither the local nor the network game is paused, so the paused
                // menu has one entry fewer.
                MenuEntry CreditsMenuEntry = new MenuEntry(Resources.MenuEntry_credits, Resources.MenuEntry_credits_comment);
                CreditsMenuEntry.Selected += CreditsMenuEntrySelected;
                MenuEntries.Add(CreditsMenuEntry);
            }
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Event handler for when the howToPlay menu entry is selected.
        /// </summary>
        void HowToPlayMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Each sub-screen is added over this one and is controlled by the pad that made the
            // selection.
            ScreenManager.AddScreen(new InformationScreen("HowToPlay"), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the controlls menu entry is selected.
        /// </summary>
        void ControlsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new InformationScreen("Controller"), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the settings menu entry is selected.
        /// </summary>
        void SettingsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new SettingsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the stereo settings menu entry is selected.
        /// </summary>
        void Stereo3DSettingsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new Stereo3DSettingsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the credits menu entry is selected.
        /// </summary>
        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new InformationScreen("Credits"), e.PlayerIndex);
        }

        #endregion

        /// <summary>
        /// Overriden method to draw a pauseMenu specific screen
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // When in-game and if rendering menu to texture, then dont darken background.
            if (GlobalSettings.IsGamePaused || GlobalSettings.IsNetworkGamePaused)
            {
                // When the menu is rendered to a texture, the back buffer is left undarkened.
                if (!MenuSettings.IsMenuRenderingToTexture)
                {
                    // Darkening happens only while Active or TransitionOff, not during
                    // TransitionOn or while hidden. The fade amount is 255 *
                    // PauseMenuOneMinusAlphaValue, truncated, e.g. 0.5 gives 127.
                    if (ScreenState == ScreenState.Active
                        || ScreenState == ScreenState.TransitionOff)
                    {
                        // Darken background when in-game.
                        ScreenManager.FadeBackBufferToBlack(
                            (int)
                            (255 *
                            GlobalSettings.PauseMenuOneMinusAlphaValue));
                    }
                }
            }
            // Draw main screen.
            base.Draw(gameTime);
        }
    }
}
