#region Using Statements
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using AvatarKarateGame;
using UtilityLib;


#endregion

namespace AvatarKarateMenu
{
    #region Pause Menu Screen
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Fields
        MenuEntry purchaseMenuEntry;
        NetworkSession networkSession;
        PlayerIndex playerIndex;
        bool isFirstTransitionOn = true;
        #endregion
        #region Pause Menu Screen Construct
        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public PauseMenuScreen(NetworkSession networkSession, PlayerIndex playerIndex)
            : base(Resources.Paused)
        {
            this.networkSession = networkSession;
            this.playerIndex = playerIndex;
            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            IsPopup = true;

            // Main Menu Entry's
            MenuEntry resumeGameMenuEntry = new MenuEntry(Resources.MenuEntry_ResumeGame, Resources.MenuEntry_ResumeGame_Comment);
            // Resume reuses OnCancel so it behaves the same as backing out of the menu.
            resumeGameMenuEntry.Selected += OnCancel;
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntry menuEntryHelp = new MenuEntry(Resources.MenuEntry_helpAndOptions, Resources.MenuEntry_helpAndOptions_comment);
            menuEntryHelp.Selected += OptionsMenuEntrySelected;
            MenuEntries.Add(menuEntryHelp);
            // The purchase entry exists only in trial mode; otherwise the field stays null.
            // Entries after it shift position by one.
            if (Guide.IsTrialMode)
            {
                purchaseMenuEntry = new MenuEntry(Resources.MenuEntry_purchase, Resources.MenuEntry_purchase_comment);
                purchaseMenuEntry.Selected += PurchaseMenuEntrySelected;
                MenuEntries.Add(purchaseMenuEntry);
            }

            // Offline, Quit is the last entry. In a network session, Quit is never offered.
            if (networkSession == null)
            {
                // If there is no network session, we just add the
                // "Quit Game" menu entry.
                MenuEntry quitGameMenuEntry = new MenuEntry(Resources.MenuEntry_Exit, Resources.MenuEntry_Exit_Comment);
                quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
                MenuEntries.Add(quitGameMenuEntry);
            }
            else
            {
                // The return to lobby option is only meaningful to the host.
                if (networkSession.IsHost && playerIndex == GlobalSettings.gamestartPlayerIndex)
                {
                    // Only the host's player who started the game gets this entry.
                    MenuEntry returnToLobbyMenuEntry = new MenuEntry(Resources.MenuEntry_ReturnToLobby, Resources.MenuEntry_ReturnToLobby_Comment);
                    returnToLobbyMenuEntry.Selected += ReturnToLobbyMenuEntrySelected;
                    MenuEntries.Add(returnToLobbyMenuEntry);
                }

                // For both host and client, the label at the bottom
                // of the menu says either "End Session" or "Leave Session".

                if (playerIndex == GlobalSettings.gamestartPlayerIndex)
                {
                    // Other local players in a network session get no lobby or leave entry, only
                    // resume, options and purchase.
                    string leaveSessionLabel = networkSession.IsHost ?
                                          Resources.MenuEntry_EndSession :
                                          Resources.MenuEntry_LeaveSession;
                    string leaveSessionComment = networkSession.IsHost ?
                                                Resources.MenuEntry_EndSession_Comment :
                                                Resources.MenuEntry_LeaveSession_Comment;
                    MenuEntry leaveSessionMenuEntry = new MenuEntry(leaveSessionLabel, leaveSessionComment);
                    leaveSessionMenuEntry.Selected += LeaveSessionMenuEntrySelected;
                    MenuEntries.Add(leaveSessionMenuEntry);
                }
            }
        }
        #endregion
        #region Handle Input

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen
                ("Do you really want to quit this fight?");

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;
            ScreenManager.AddScreen(confirmQuitMessageBox, e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Marketplace menu entry is selected.
        /// </summary>
        void PurchaseMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Opens for the controlling player, not the player who made the selection.
            XboxManger.ShowMarketPlace(GlobalSettings.controllingPlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }


        /// <summary>
        /// Event handler for when the Return To Lobby menu entry is selected.
        /// </summary>
        void ReturnToLobbyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // EndGame runs only while playing; in any other state this entry does nothing.
            if (networkSession.SessionState == NetworkSessionState.Playing)
            {
                networkSession.EndGame();
            }
        }


        /// <summary>
        /// Event handler for when the Leave/End Session menu entry is selected.
        /// </summary>
        void LeaveSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            NetworkSessionComponent.LeaveSession(ScreenManager, e.PlayerIndex);

        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // AI and avatar count are reset before loading so the next game from the main menu
            // starts from the original settings.
            AvatarKarateGame.Settings.useArtificialIntelligence = false;
            AvatarKarateGame.Settings.AvatarAmount = AvatarKarateGame.Settings.AvatarAmountOriginal;
            // The background screen is listed before the menu screen that goes over it.
            GameplayLoadingScreen.Load(ScreenManager, false, e.PlayerIndex,
                               new GameScreen[] { new MainMenuBackgroundScreen(), new MainMenuScreen() });
        }

        #endregion
        #region Draw
        /// <summary>
        /// Draws the pause menu screen. This darkens down the gameplay screen
        /// that is underneath us, and then chains to the base MenuScreen.Draw.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were not already covered over.
            if (GlobalSettings.IsGamePaused || GlobalSettings.IsNetworkGamePaused)
            {
                // No darkening while the menu is rendering to a texture.
                if (!MenuSettings.IsMenuRenderingToTexture)
                {
                    // Cleared once fully opaque, so later transitions on, such as returning from
                    // options, use full darkening at once instead of fading again.
                    if (TransitionAlpha == 255)
                    {
                        // no longer the first transition on, set variable to false for the rest of the paused menu
                        isFirstTransitionOn = false;
                    }

                    // && binds tighter than ||, so each pair needs the first-transition flag. With
                    // alpha 128 and a value of 0.5, the darkness is 64.
                    if (
                        ScreenState == ScreenState.TransitionOn && isFirstTransitionOn ||
                        ScreenState == ScreenState.Hidden && isFirstTransitionOn
                        )
                    {
                        // Darkens the paused menu gradually during the first transition on
                        ScreenManager.FadeBackBufferToBlack((int)(TransitionAlpha * GlobalSettings.PauseMenuOneMinusAlphaValue));
                    }
                    else if (ScreenState == ScreenState.Active)
                    {
                        // Darkens the paused menu after the first transition on
                        ScreenManager.FadeBackBufferToBlack((int)(255 * GlobalSettings.PauseMenuOneMinusAlphaValue));
                    }
                    else if (ScreenState == ScreenState.TransitionOff)
                    {
                        // Keeps the pause menu darken during a transition off
                        ScreenManager.FadeBackBufferToBlack((int)(255 * GlobalSettings.PauseMenuOneMinusAlphaValue));
                    }

                }
            }


            // Called after darkening so the menu entries draw above the dark layer.
            base.Draw(gameTime);
        }
        #endregion
    }
    #endregion
}
