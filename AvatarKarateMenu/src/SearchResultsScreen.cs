#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// This menu screen lists the sessions found by a search, one entry per
    /// session with its host and open slots. Selecting a session joins it and
    /// opens the lobby. The screen is added before the search completes and
    /// is filled by SessionsFound.
    /// </summary>
    class SearchResultsScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// The sessions found; the entry at index i joins the session at index i.
        /// </summary>
        AvailableNetworkSessionCollection availableSessions;

        MenuEntry backMenuEntry = new MenuEntry(Resources.MenuEntry_back, Resources.MenuEntry_back_comment);

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor, titled like the menu of the session type. Until the search completes
        /// only the back entry is shown.
        /// </summary>
        public SearchResultsScreen(NetworkSessionType sessionType)
            : base(sessionType == NetworkSessionType.SystemLink ? Resources.MenuEntry_SystemLink : Resources.MenuEntry_PlayerMatch)
        {
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Event handler for when the busy screen has finished searching: lists the sessions
        /// found, or "No Sessions Found", above the back entry.
        /// </summary>
        public void SessionsFound(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                availableSessions = NetworkSession.EndFind(e.AsyncResult);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
                return;
            }

            MenuEntries.Clear();

            foreach (AvailableNetworkSession availableSession in availableSessions)
            {
                MenuEntry sessionMenuEntry = new MenuEntry(availableSession.HostGamertag + " (" +
                    availableSession.OpenPublicGamerSlots + " open)", "Join this session");
                sessionMenuEntry.Selected += AvailableSessionMenuEntrySelected;
                MenuEntries.Add(sessionMenuEntry);
            }

            // Without a handler, selecting this entry plays the invalid-selection sound.
            if (availableSessions.Count == 0)
                MenuEntries.Add(new MenuEntry(Resources.NoSessionsFound));

            MenuEntries.Add(backMenuEntry);
            selectedEntry = 0;
        }

        /// <summary>
        /// Event handler for when a session entry is selected: joins that session while a busy
        /// screen waits.
        /// </summary>
        void AvailableSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                AvailableNetworkSession availableSession = availableSessions[MenuEntries.IndexOf((MenuEntry)sender)];

                IAsyncResult asyncResult = NetworkSession.BeginJoin(availableSession, null, null);

                NetworkBusyScreen networkBusyScreen = new NetworkBusyScreen(Resources.JoinSession, asyncResult);
                networkBusyScreen.OperationCompleted += JoinSessionOperationCompleted;
                ScreenManager.AddScreen(networkBusyScreen, ControllingPlayer);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        /// <summary>
        /// Event handler for when the busy screen has finished joining: the session gets its
        /// component and the lobby opens.
        /// </summary>
        void JoinSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                NetworkSession networkSession = NetworkSession.EndJoin(e.AsyncResult);

                NetworkSessionComponent.Create(ScreenManager, networkSession);

                ScreenManager.AddScreen(new LobbyScreen(networkSession), ControllingPlayer);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        #endregion
    }
}
