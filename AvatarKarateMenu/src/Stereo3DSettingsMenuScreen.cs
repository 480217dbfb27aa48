/*
 * A settings menu that edits four stereo-3D and bloom options held in AvatarKarateGame.Settings.
 * The constructor builds the entries in a fixed order, and HandleInput relies on that order: index
 * 0 is stereo, 1 is glasses, 2 is eye distance and 3 is bloom. Left and right change the option
 * under the cursor, Select raises the entry's Selected event, and X restores defaults. After each
 * change, SetMenuEntryText rewrites every label from the settings, so the labels never keep their
 * own state. Draw darkens the game behind the menu only while the game is paused.
 */
#region using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using AvatarKarateGame;
using UtilityLib;
#endregion // using Statements

namespace AvatarKarateMenu
{
  /// <summary>
  /// The stereo settings menu
  /// </summary>
  internal class Stereo3DSettingsMenuScreen : MenuScreen
  {

    #region Fields
    MenuEntry EnableStereo3DMenuEntry;
    MenuEntry EyeglassesTypeMenuEntry;
    MenuEntry DiagonalMenuEntry;
    MenuEntry EnableBloomMenuEntry;

    #endregion // Fields

    #region Initialization

    /// <summary>
    /// The Stereo3D settings Menu
    /// </summary>
    public Stereo3DSettingsMenuScreen()
      : base(Resources.title_Stereo3D)
    {
      // The enter sound plays as soon as the screen object is built, before any entry exists.
      MenuSoundSystem.PlaySound(MenuSettings.soundMenuEnter);

      // Create our menu entries.
      EnableStereo3DMenuEntry = new MenuEntry(string.Empty, "Play in real 3D with glasses");
      // Only the stereo and bloom entries get Selected handlers, so pressing Select on the glasses
      // or screen-size entries changes nothing; those two react only to left and right.
      EnableStereo3DMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(EnableStereo3EntrySelected);

      EyeglassesTypeMenuEntry = new MenuEntry(string.Empty, "Use left/right to adjust");
      DiagonalMenuEntry = new MenuEntry(string.Empty, "Use left/right to adjust");

      EnableBloomMenuEntry = new MenuEntry(string.Empty, "Bright objects glow");
      EnableBloomMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(EnableBloomEntrySelected);

      MenuEntries.Add(EnableStereo3DMenuEntry);
      MenuEntries.Add(EyeglassesTypeMenuEntry);
      MenuEntries.Add(DiagonalMenuEntry);
      MenuEntries.Add(EnableBloomMenuEntry);

      // Labels start out empty and are filled here from the current settings.
      SetMenuEntryText();
    } // Stereo3DSettingsMenuScreen()

    #endregion


    #region Handle Input

    /// <summary>
    /// Responds to user input, changing the selected entry and accepting
    /// or cancelling the menu.
    /// </summary>
    public override void HandleInput(InputState input)
    {
      if (input.IsMenuUp(ControllingPlayer))
      {
        // Move to the previous menu entry?
        selectedEntry--;

        // The cursor wraps: with four entries, moving up from index 0 lands on index 3.
        if (selectedEntry < 0)
          selectedEntry = menuEntries.Count - 1;

        MenuSoundSystem.PlaySound(MenuSettings.soundMenuMovePrevious);
      }

      if (input.IsMenuDown(ControllingPlayer))
      {
        // Move to the next menu entry?
        selectedEntry++;

        // Moving down from index 3 returns to index 0.
        if (selectedEntry >= menuEntries.Count)
          selectedEntry = 0;

        MenuSoundSystem.PlaySound(MenuSettings.soundMenuMoveNext);
      }
      if (input.IsMenuLeft(ControllingPlayer))
      {
        // No scroll sound plays while the cursor is on the last entry, index 3 (bloom), although
        // its value still toggles below.
        if (selectedEntry != MenuEntries.Count - 1)
          MenuSoundSystem.PlaySound(MenuSettings.soundMenuScroll);
        switch (selectedEntry)
        {
          // A boolean has only two states, so left and right both just flip it.
          case 0 : AvatarKarateGame.Settings.WithStereo3D = !AvatarKarateGame.Settings.WithStereo3D;
            break;
          // Stepping down is clamped at RedCyan, so it stops at that end instead of wrapping.
          case 1 :
            AvatarKarateGame.Settings.GlassType = AvatarKarateGame.Settings.GlassType - 1;
            if (AvatarKarateGame.Settings.GlassType < Stereo3DGlassTypeEnum.RedCyan)
            AvatarKarateGame.Settings.GlassType = Stereo3DGlassTypeEnum.RedCyan;
            break;
          // EyeDistance is clamped at Small when stepping down and at Huge when stepping up, so
          // enum order sets the direction.
          case 2 :
            // This steps to the previous enum value; for example Medium becomes the value before
            // it, and at Small the clamp below keeps it at Small.
            AvatarKarateGame.Settings.EyeDistance = AvatarKarateGame.Settings.EyeDistance - 1;
            if (AvatarKarateGame.Settings.EyeDistance < Stereo3EyeDistanceEnum.Small)
              AvatarKarateGame.Settings.EyeDistance = Stereo3EyeDistanceEnum.Small;
            break;
          case 3 : AvatarKarateGame.Settings.WithBloom = !AvatarKarateGame.Settings.WithBloom; 
            break;
          default :
            break;
        }
        SetMenuEntryText();
      }
      if (input.IsMenuRight(ControllingPlayer))
      {
        if (selectedEntry != MenuEntries.Count - 1)
          MenuSoundSystem.PlaySound(MenuSettings.soundMenuScroll);
        switch (selectedEntry)
        {
          // The same flip as on the left press, so either direction toggles stereo.
          case 0: AvatarKarateGame.Settings.WithStereo3D = !AvatarKarateGame.Settings.WithStereo3D;
            break;
          case 1 :
            // Stepping up is clamped at GreenMagenta.
            AvatarKarateGame.Settings.GlassType = AvatarKarateGame.Settings.GlassType + 1;
            if (AvatarKarateGame.Settings.GlassType > Stereo3DGlassTypeEnum.GreenMagenta)
              AvatarKarateGame.Settings.GlassType = Stereo3DGlassTypeEnum.GreenMagenta;
            break;
          case 2 :
            AvatarKarateGame.Settings.EyeDistance = AvatarKarateGame.Settings.EyeDistance + 1;
            if (AvatarKarateGame.Settings.EyeDistance > Stereo3EyeDistanceEnum.Huge)
              AvatarKarateGame.Settings.EyeDistance = Stereo3EyeDistanceEnum.Huge;
            break;
          case 3 :AvatarKarateGame.Settings.WithBloom = !AvatarKarateGame.Settings.WithBloom;
            break;
          default :
            break;
        }
        SetMenuEntryText();
      }

      if (input.IsMenuSelect(ControllingPlayer))
      {
        // The index passes to the base menu, which reaches the Selected handlers wired in the
        // constructor.
        OnSelectEntry(selectedEntry, ControllingPlayer.Value);
      }
      else if (input.IsMenuCancel(ControllingPlayer))
      {
        OnCancel();
      }

      // This reads the pad in GlobalSettings.controllingPlayerIndex rather than ControllingPlayer,
      // and it can fire in the same frame as Select or Cancel.
      if (input.IsNewButtonPress(Buttons.X, GlobalSettings.controllingPlayerIndex))
      {
        // put defaults back in
        AvatarKarateGame.Settings.WithStereo3D = false;
        // The defaults are stereo off, RedCyan glasses, Medium eye distance and bloom on.
        AvatarKarateGame.Settings.GlassType = Stereo3DGlassTypeEnum.RedCyan;
        AvatarKarateGame.Settings.EyeDistance = Stereo3EyeDistanceEnum.Medium;
        AvatarKarateGame.Settings.WithBloom = true;
        SetMenuEntryText();
      }
    } // HandleInput()

    /// <summary>
    /// Event handler for when the Enable Stereo 3D ? menu entry is selected.
    /// </summary>
    void EnableStereo3EntrySelected(object sender, PlayerIndexEventArgs e)
    {
      // This is the same flip that left and right perform on entry 0.
      AvatarKarateGame.Settings.WithStereo3D = !AvatarKarateGame.Settings.WithStereo3D;
      SetMenuEntryText();
    } // EnableStereo3EntrySelected()

    /// <summary>
    /// Event handler for when the Boom ? menu entry is selected.
    /// </summary>
    void EnableBloomEntrySelected(object sender, PlayerIndexEventArgs e)
    {
      AvatarKarateGame.Settings.WithBloom = !AvatarKarateGame.Settings.WithBloom;
      SetMenuEntryText();
    } // EnableBloomEntrySelected()

    #endregion // Handle Input

    private void SetMenuEntryText()
    {
      // Concatenating a bool gives "True" or "False", so the label reads like "Enable Stereo:
      // True".
      EnableStereo3DMenuEntry.Text = "Enable Stereo: " + AvatarKarateGame.Settings.WithStereo3D;
      // Enum ToString gives the member name, for example "Glasses: RedCyan".
      EyeglassesTypeMenuEntry.Text = "Glasses: " + AvatarKarateGame.Settings.GlassType.ToString();
      // The "Screen Size" label shows the EyeDistance setting, not a separate value.
      DiagonalMenuEntry.Text = "Screen Size: " + AvatarKarateGame.Settings.EyeDistance.ToString();
      EnableBloomMenuEntry.Text = "Enable Bloom: " + AvatarKarateGame.Settings.WithBloom;
    }

    #region Draw

    /// <summary>
    /// Tints the background screen appropriatedly in the Stereo3D SettingsMenuScreen.
    /// </summary>
    public override void Draw(GameTime gameTime)
    {
      if ((GlobalSettings.IsGamePaused == true) || 
          (GlobalSettings.IsNetworkGamePaused == true))
      {
        // When the menu draws into a render target, the fade is skipped, so only the back buffer
        // is darkened.
        if (MenuSettings.IsMenuRenderingToTexture == false)
        {
          // The fade applies while the screen is active or leaving, but not while it transitions
          // on.
          if ((this.ScreenState == ScreenState.Active) ||
              (this.ScreenState == ScreenState.TransitionOff))
          {
            // The fade amount is 255 times the pause value, cast to int; a value of 0.5 gives
            // 127.5, which truncates to 127.
            this.ScreenManager.FadeBackBufferToBlack((int)(255 *
                          GlobalSettings.PauseMenuOneMinusAlphaValue));
          } // if
        } // if
      } // if

      // The menu entries are drawn after the fade, so they stay at full brightness on top of it.
      base.Draw(gameTime);
    } // Draw()

    #endregion

  }// Stereo3DSettingsMenuScreen 
}
