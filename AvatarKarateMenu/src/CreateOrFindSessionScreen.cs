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
    /// The menu after System Link or Player Match in the multiplayer menu, titled with that entry: it creates a
    /// session of that type and opens its lobby, or looks for the sessions there are to join.
    /// </summary>
    class CreateOrFindSessionScreen : MenuScreen
    {
        #region Fields

        NetworkSessionType sessionType;

        #endregion

        #region Initialization

        /// <summary>
        /// The two entries, create and find.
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
        /// Creates the session for the local gamers that NetworkSessionComponent chooses, while a busy screen
        /// waits for it.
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
        /// The session is created: it gets its component, and the lobby opens.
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
        /// Looks for sessions of the type. The results screen goes below the busy screen, which hands it the
        /// sessions found.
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
