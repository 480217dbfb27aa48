#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// This menu screen lets the user choose whether to create a new
    /// network session, or search for an existing session to join.
    /// It is titled with the session type's entry of the multiplayer menu.
    /// </summary>
    class CreateOrFindSessionScreen : MenuScreen
    {
        #region Fields

        NetworkSessionType sessionType;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public CreateOrFindSessionScreen(NetworkSessionType sessionType)
            : base(sessionType == NetworkSessionType.SystemLink ? Resources.MenuEntry_SystemLink : Resources.MenuEntry_PlayerMatch)
        {
            this.sessionType = sessionType;

            MenuSoundSystem.PlaySound(MenuSettings.soundMenuEnter);

            MenuEntry createSessionMenuEntry = new MenuEntry(Resources.MenuEntry_CreateSession, Resources.MenuEntry_CreateSession_Comment);
            createSessionMenuEntry.Selected += CreateSessionMenuEntrySelected;
            MenuEntries.Add(createSessionMenuEntry);

            MenuEntry findSessionsMenuEntry = new MenuEntry(Resources.MenuEntry_FindSessions, Resources.MenuEntry_FindSessions_Comment);
            findSessionsMenuEntry.Selected += FindSessionsMenuEntrySelected;
            MenuEntries.Add(findSessionsMenuEntry);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Event handler for when the Create Session menu entry is selected. The session is
        /// created for the chosen local gamers while a busy screen waits for it.
        /// </summary>
        void CreateSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                IEnumerable<SignedInGamer> localGamers = NetworkSessionComponent.ChooseGamers(sessionType, e.PlayerIndex);

                IAsyncResult asyncResult = NetworkSession.BeginCreate(sessionType, localGamers, NetworkSettings.maxGamers, 0, null, null, null);

                NetworkBusyScreen networkBusyScreen = new NetworkBusyScreen(asyncResult);
                networkBusyScreen.OperationCompleted += CreateSessionOperationCompleted;
                ScreenManager.AddScreen(networkBusyScreen, ControllingPlayer);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        /// <summary>
        /// Event handler for when the busy screen has finished waiting for the session to be
        /// created: the session gets its component and the lobby opens.
        /// </summary>
        void CreateSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                NetworkSession networkSession = NetworkSession.EndCreate(e.AsyncResult);

                NetworkSessionComponent.Create(ScreenManager, networkSession);

                ScreenManager.AddScreen(new LobbyScreen(networkSession), ControllingPlayer);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        /// <summary>
        /// Event handler for when the Find Sessions menu entry is selected. The results screen
        /// goes below the busy screen, which hands it the sessions found.
        /// </summary>
        void FindSessionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                IEnumerable<SignedInGamer> localGamers = NetworkSessionComponent.ChooseGamers(sessionType, e.PlayerIndex);

                IAsyncResult asyncResult = NetworkSession.BeginFind(sessionType, localGamers, null, null, null);

                SearchResultsScreen searchResultsScreen = new SearchResultsScreen(sessionType);
                ScreenManager.AddScreen(searchResultsScreen, ControllingPlayer);

                NetworkBusyScreen networkBusyScreen = new NetworkBusyScreen(asyncResult);
                networkBusyScreen.OperationCompleted += searchResultsScreen.SessionsFound;
                ScreenManager.AddScreen(networkBusyScreen, ControllingPlayer);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        #endregion
    }
}
