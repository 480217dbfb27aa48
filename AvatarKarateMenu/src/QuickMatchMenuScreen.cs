/*
 * Drives the networking menu: each frame it checks the signed-in gamers, picks one of three menu
 * layouts, and maps the selected entry to quick match, session creation, session search, sign-in
 * or backing out. Every session operation follows one pattern: a NetworkSession Begin* call starts
 * it, a NetworkBusyScreen is pushed with the returned IAsyncResult, and that screen's
 * OperationCompleted event calls a handler that finishes with the matching End* call. A
 * NetworkException or GamerPrivilegeException, whether thrown on start or on finish, becomes a
 * MessageBoxScreen. A created or joined session goes to LoadLobbyScreen, which pushes the lobby.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Input;

namespace AvatarKarateMenu
{
    /// <summary>
    /// The quick match menu.
    /// </summary>
    class QuickMatchMenuScreen : MenuScreen
    {
        #region Variables and properties
        /// <summary>
        /// Selects which set of entries the menu shows; the setter of State keeps MenuEntries in
        /// step with it.
        /// </summary>
        enum MainMenuState
        {
            /// <summary>
            /// Default value of the state field, so the first assignment from Update always counts
            /// as a change and fills the menu; the setter has no case for it, so it never produces
            /// entries itself.
            /// </summary>
            Empty,
            SignedOut,
            SignedInLocal,
            SignedInLive,
        }

        MainMenuState state;
        MainMenuState State
        {
            get { return state; }
            set
            {
                // Rebuilds only on a real change; Update assigns the state every frame, and
                // without this check the list would be cleared and refilled every frame.
                if (state != value)
                {
                    state = value;
                    // If MenuEntries is null, the new state is still stored, so assigning the same
                    // value again later will not trigger a rebuild.
                    if (MenuEntries != null)
                    {
                        switch (state)
                        {
                            // The order added here is the index order OnSelectEntry switches on: 0
                            // quick match, 1 create Live, 2 join Live, 3 create System Link, 4
                            // join System Link, 5 back. Reordering one without the other sends
                            // selections to the wrong action.
                            case MainMenuState.SignedInLive:
                                MenuEntries.Clear();
                                MenuEntries.Add(quickMatchMenuEntry);
                                MenuEntries.Add(createXboxLiveMenuEntry);
                                MenuEntries.Add(joinXboxLiveMenuEntry);
                                MenuEntries.Add(createSystemLinkMenuEntry);
                                MenuEntries.Add(joinSystemLinkMenuEntry);
                                MenuEntries.Add(backMenuEntry);
                                break;
                            // Without Live access only System Link sessions are offered: index 0
                            // creates, 1 joins, 2 goes back.
                            case MainMenuState.SignedInLocal:
                                MenuEntries.Clear();
                                MenuEntries.Add(createSystemLinkMenuEntry);
                                MenuEntries.Add(joinSystemLinkMenuEntry);
                                MenuEntries.Add(backMenuEntry);
                                break;
                            // No one is signed in: index 0 opens the sign-in Guide, 1 goes back.
                            case MainMenuState.SignedOut:
                                MenuEntries.Clear();
                                MenuEntries.Add(signInMenuEntry);
                                MenuEntries.Add(backMenuEntry);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The entries are built once per screen instance and re-added on every state change, so
        /// the same objects move between layouts.
        /// </summary>
        MenuEntry quickMatchMenuEntry = new MenuEntry("Quick Match", "Search for Xbox LIVE Session");
        MenuEntry createXboxLiveMenuEntry = new MenuEntry("Create Xbox LIVE Session");
        MenuEntry joinXboxLiveMenuEntry = new MenuEntry("Join Xbox LIVE Session");
        MenuEntry createSystemLinkMenuEntry = new MenuEntry("Create System Link Session", "Create a system link session");
        MenuEntry joinSystemLinkMenuEntry = new MenuEntry("Join System Link Session", "Join a system link session");
        MenuEntry signInMenuEntry = new MenuEntry("Sign In", "Sign in a profile");
        MenuEntry backMenuEntry = new MenuEntry(Resources.MenuEntry_back, Resources.MenuEntry_back_comment);

        #endregion

        #region Constructor
        public QuickMatchMenuScreen()
            : base("Networking")
        {
            // The enter sound plays as soon as the screen object is constructed.
            MenuSoundSystem.PlaySound(MenuSettings.soundMenuEnter);
        }
        #endregion

        #region Methods
        void QuickMatchSession()
        {
            // BeginFind asks for PlayerMatch sessions with at most one local gamer joining and no
            // search properties. Only the synchronous start can throw here; failures during the
            // search itself surface in QuickMatchSearchCompleted through EndFind.
            try
            {
                // Search for Live-dedicatede sessions.
                IAsyncResult asyncResult = NetworkSession.BeginFind(NetworkSessionType.PlayerMatch, 1, null, null, null);
                NetworkBusyScreen networkBusyScreen = new NetworkBusyScreen("Searching for a session...", asyncResult);
                // The busy screen raises this with the IAsyncResult once the search completes; the
                // handler continues the chain by joining a result.
                networkBusyScreen.OperationCompleted += new EventHandler<OperationCompletedEventArgs>(QuickMatchSearchCompleted);
                ScreenManager.AddScreen(networkBusyScreen);
            }
            catch (NetworkException ex)
            {
                MessageBoxScreen box = new MessageBoxScreen("Failed searching for the session.");
                box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                ScreenManager.AddScreen(box);
                Console.WriteLine("Failed to search for session:  " + ex.Message);
            }
            catch (GamerPrivilegeException ex)
            {
                MessageBoxScreen box = new MessageBoxScreen("You do not have permission to search for a session.");
                box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                ScreenManager.AddScreen(box);
                Console.WriteLine("Insufficient privilege to search for session:  " + ex.Message);
            }
        }

        /// <summary>
        /// Second step of quick match: finishes the search, then starts joining the first session
        /// found, or reports that none was found.
        /// </summary>
        void QuickMatchSearchCompleted(object sender, OperationCompletedEventArgs e)
        {
            AvailableNetworkSessionCollection availableSessions;
            try
            {
                availableSessions = NetworkSession.EndFind(e.AsyncResult);
            }
            catch (NetworkException ex)
            {
                MessageBoxScreen box = new MessageBoxScreen("Failed searching for the session.");
                box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                ScreenManager.AddScreen(box);
                Console.WriteLine("Failed to search for session:  " + ex.Message);
                // Returns because availableSessions was never assigned, so there is nothing to
                // join.
                return;
            }
            catch (GamerPrivilegeException ex)
            {
                MessageBoxScreen box = new MessageBoxScreen("You do not have permission to search for a session.");
                box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                ScreenManager.AddScreen(box);
                Console.WriteLine("Insufficient privilege to search for session:  " + ex.Message);
                return;
            }
            if (availableSessions != null && availableSessions.Count > 0)
            {
                try
                {
                    // Takes index 0 with no ranking of the results; joining is again asynchronous
                    // and ends in QuickMatchSessionJoined.
                    IAsyncResult asyncResult = NetworkSession.BeginJoin(availableSessions[0], null, null);
                    NetworkBusyScreen networkBusyScreen = new NetworkBusyScreen("Joining the session...", asyncResult);
                    networkBusyScreen.OperationCompleted += new EventHandler<OperationCompletedEventArgs>(QuickMatchSessionJoined);
                    ScreenManager.AddScreen(networkBusyScreen);
                }
                catch (NetworkException ex)
                {
                    MessageBoxScreen box = new MessageBoxScreen("Failed joining the session.");
                    box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                    box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                    ScreenManager.AddScreen(box);
                    Console.WriteLine("Failed to join session:  " + ex.Message);
                }
                catch (GamerPrivilegeException ex)
                {
                    MessageBoxScreen box = new MessageBoxScreen("You do not have permission to join a session.");
                    box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                    box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                    ScreenManager.AddScreen(box);
                    Console.WriteLine("Insufficient privilege to join session:  " + ex.Message);
                }
            }
            else
            {
                // Reached for an empty collection or a null result; the message box is the only
                // feedback, and the menu is unchanged.
                MessageBoxScreen box = new MessageBoxScreen("No matches were found.");
                box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                ScreenManager.AddScreen(box);
            }
        }

        /// <summary>
        /// Starts creating a session of the given type with one local gamer and
        /// NetworkSettings.maxGamers total slots; SessionCreated finishes it when the busy screen
        /// reports completion.
        /// </summary>
        void CreateSession(NetworkSessionType sessionType)
        {
            try
            {
                // Create a session of the requested type
                IAsyncResult asyncResult = NetworkSession.BeginCreate(sessionType, 1, NetworkSettings.maxGamers, null, null);
                NetworkBusyScreen networkBusyScreen = new NetworkBusyScreen("Creating a session...", asyncResult);
                networkBusyScreen.OperationCompleted += new EventHandler<OperationCompletedEventArgs>(SessionCreated);
                ScreenManager.AddScreen(networkBusyScreen);
            }
            catch (NetworkException ex)
            {
                MessageBoxScreen box = new MessageBoxScreen("Failed creating the session.");
                box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                ScreenManager.AddScreen(box);
                Console.WriteLine("Failed to create session:  " + ex.Message);
            }
            catch (GamerPrivilegeException ex)
            {
                MessageBoxScreen box = new MessageBoxScreen("You do not have permission to create a session.");
                box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                ScreenManager.AddScreen(box);
                Console.WriteLine("Insufficient privilege to create session:  " + ex.Message);
            }
        }

        /// <summary>
        /// Unlike quick match, this screen does not handle the result: the completion event is
        /// wired straight to the search results screen's SessionsFound, which receives the
        /// IAsyncResult.
        /// </summary>
        void FindSession(NetworkSessionType sessionType)
        {

            // Start showing the search results screen before we go off to wait
            // for our asynchronous find operation to complete.            
            SearchResultsScreen searchResultsScreen = new SearchResultsScreen(sessionType);
            // Assigned explicitly before adding, just as LoadLobbyScreen does for the lobby.
            searchResultsScreen.ScreenManager = ScreenManager;
            // Added before the busy screen so the busy screen sits on top while searching. If
            // BeginFind throws, the results screen is already added and stays beneath the message
            // box.
            ScreenManager.AddScreen(searchResultsScreen);

            // Start the asynchronous find operation.
            try
            {
                IAsyncResult asyncResult = NetworkSession.BeginFind(sessionType, 1, null, null, null);
                NetworkBusyScreen networkBusyScreen = new NetworkBusyScreen("Searching for a session...", asyncResult);
                networkBusyScreen.OperationCompleted += new EventHandler<OperationCompletedEventArgs>(searchResultsScreen.SessionsFound);                
                ScreenManager.AddScreen(networkBusyScreen);
            }
            catch (NetworkException ex)
            {
                MessageBoxScreen box = new MessageBoxScreen("Failed searching for the session.");
                box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                ScreenManager.AddScreen(box);
                Console.WriteLine("Failed to search for session:  " + ex.Message);
            }
            catch (GamerPrivilegeException ex)
            {
                MessageBoxScreen box = new MessageBoxScreen("You do not have permission to search for a session.");
                box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                ScreenManager.AddScreen(box);
                Console.WriteLine("Insufficient privilege to search for session:  " + ex.Message);
            }
        }

        /// <summary>
        /// Finishes creation. An exception leaves networkSession null instead of returning, and the
        /// null check below then skips the lobby.
        /// </summary>
        void SessionCreated(object sender, OperationCompletedEventArgs e)
        {
            NetworkSession networkSession = null;
            try
            {
                networkSession = NetworkSession.EndCreate(e.AsyncResult);
            }
            catch (NetworkException ex)
            {
                MessageBoxScreen box = new MessageBoxScreen("Failed creating the session.");
                box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                ScreenManager.AddScreen(box);
                Console.WriteLine("Failed to create session:  " + ex.Message);
            }
            catch (GamerPrivilegeException ex)
            {
                MessageBoxScreen box = new MessageBoxScreen("You do not have permission to create a session.");
                box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                ScreenManager.AddScreen(box);
                Console.WriteLine("Insufficient privilege to create session:  " + ex.Message);
            }
            if (networkSession != null)
            {
                // No other players can join until all local players have joined.
                networkSession.AllowJoinInProgress = false;
                LoadLobbyScreen(networkSession);
            }

        }

        /// <summary>
        /// Callback handler invoked from our OperationCompleted event when a
        /// TitlePlayer attempts to join a session.
        /// </summary>
        void QuickMatchSessionJoined(object sender, OperationCompletedEventArgs e)
        {
            // Same shape as SessionCreated: the session stays null when EndJoin throws, which
            // keeps the lobby from loading.
            NetworkSession networkSession = null;
            try
            {
                networkSession = NetworkSession.EndJoin(e.AsyncResult);
            }
            catch (NetworkException ex)
            {
                MessageBoxScreen box = new MessageBoxScreen("Failed joining the session.");
                box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                ScreenManager.AddScreen(box);
                Console.WriteLine("Failed to join session:  " + ex.Message);
            }
            catch (GamerPrivilegeException ex)
            {
                MessageBoxScreen box = new MessageBoxScreen("You do not have permission to join a session.");
                box.Accepted += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                box.Cancelled += new EventHandler<PlayerIndexEventArgs>(FailedMessageBox);
                ScreenManager.AddScreen(box);
                Console.WriteLine("Insufficient privilege to join session:  " + ex.Message);
            }
            // If we joined a game, show the game lobby screen, otherwise sit back and 
            // do nothing because the message box was already added when the exception
            // was caught.
            if (networkSession != null)
            {
                LoadLobbyScreen(networkSession);
            }
        }

        /// <summary>
        /// Creates the network session component for the screen manager and pushes a LobbyScreen
        /// for the session; a null session does nothing.
        /// </summary>
        void LoadLobbyScreen(NetworkSession networkSession)
        {
            if (networkSession != null)
            {
                // The network session will throw most of its events on
                // background threads but as long as we don't do anything
                // that mutates the ScreenManager, we won't need to use
                // Game.Invoke this time.
                NetworkSessionComponent.Create(ScreenManager, networkSession);

                LobbyScreen lobby;
                lobby = new LobbyScreen(networkSession);

                // Assigned before AddScreen, matching how FindSession prepares the search results
                // screen.
                lobby.ScreenManager = ScreenManager;
                ScreenManager.AddScreen(lobby);
            }
        }

        /// <summary>
        /// Shared by both buttons of every failure box; it has no body, so accepting or cancelling
        /// triggers no further action from this screen.
        /// </summary>
        void FailedMessageBox(object sender, PlayerIndexEventArgs e)
        {
        }
        #endregion

        #region Update
        /// <summary>
        /// Recomputes the layout from the current sign-in state every frame, before base.Update, so
        /// the entry list already matches that state when base.Update runs.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            bool isSignedIntoLive = false;

            // The count check separates signed-out from signed-in; without it, an empty collection
            // would skip the loop and fall through to SignedInLocal.
            if (Gamer.SignedInGamers.Count > 0)
            {
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    // One qualifying gamer is enough. Example: with two gamers signed in, one
                    // local-only and one on Live with online sessions allowed, the loop breaks at
                    // the second and the state becomes SignedInLive; if that Live gamer lacked the
                    // privilege, the state would be SignedInLocal.
                    if (gamer.IsSignedInToLive
                        && gamer.Privileges.AllowOnlineSessions)
                    {
                        isSignedIntoLive = true;
                        break;
                    }
                }
                if (isSignedIntoLive)
                    State = MainMenuState.SignedInLive;
                else
                    State = MainMenuState.SignedInLocal;
            }
            else
            {
                State = MainMenuState.SignedOut;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        #endregion

        #region On select
        protected override void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Switches on the field, which Update sets every frame; an Empty state or an index
            // outside the current layout matches no case and does nothing.
            switch (state)
            {
                case MainMenuState.SignedInLive:
                    switch (entryIndex)
                    {
                        case 0:
                            QuickMatchSession();
                            break;
                        case 1:
                            CreateSession(NetworkSessionType.PlayerMatch);
                            break;
                        case 2:
                            FindSession(NetworkSessionType.PlayerMatch);
                            break;
                        case 3:
                            CreateSession(NetworkSessionType.SystemLink);
                            break;
                        case 4:
                            FindSession(NetworkSessionType.SystemLink);
                            break;
                        case 5:
                            OnCancel();
                            break;
                    }
                    break;
                case MainMenuState.SignedInLocal:
                    switch (entryIndex)
                    {
                        case 0:
                            CreateSession(NetworkSessionType.SystemLink);
                            break;
                        case 1:
                            FindSession(NetworkSessionType.SystemLink);
                            break;
                        case 2:
                            OnCancel();
                            break;
                    }
                    break;
                case MainMenuState.SignedOut:
                    switch (entryIndex)
                    {
                        case 0:
                            // Guide.ShowSignIn(1, false) opens a one-pane sign-in that also
                            // accepts local profiles, and it is skipped while the Guide is already
                            // visible. Once a gamer signs in, the next Update changes the state
                            // and rebuilds the entries.
                            if (!Guide.IsVisible)
                                Guide.ShowSignIn(1, false);
                            break;
                        case 1:
                            OnCancel();
                            break;
                    }
                    break;
            }
        }
        #endregion
    }
}
