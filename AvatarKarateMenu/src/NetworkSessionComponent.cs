using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using System.Linq;
using Microsoft.Xna.Framework.Input;

using AvatarKarateGame;
using UtilityLib;

namespace AvatarKarateMenu
{
    /// <summary>
    /// Owns the network session. It is registered both as a game component and as the
    /// NetworkSession service, and disposing it removes both and disposes the session.
    /// </summary>
    class NetworkSessionComponent : GameComponent
    {
        #region Fields
        ScreenManager screenManager;
        NetworkSession networkSession;
        IMessageDisplay messageDisplay;
        bool notifyWhenPlayersJoinOrLeave;
        string sessionEndMessage;
        
        #endregion Fields

        #region Initialization
        /// <summary>
        /// Private so that Create always registers the service and the component together.
        /// </summary>
        NetworkSessionComponent(ScreenManager screenManager, NetworkSession networkSession)
            : base(screenManager.Game)
        {
            this.screenManager = screenManager;
            this.networkSession = networkSession;

            networkSession.GamerJoined += GamerJoined;
            networkSession.GamerLeft += GamerLeft;
            networkSession.SessionEnded += NetworkSessionEnded;
        }

        /// <summary>
        /// Creates and registers a NetworkSessionComponent with the specified
        /// screen manager and network session.
        /// </summary>
        public static void Create(ScreenManager screenManager, NetworkSession networkSession)
        {
            Game game = screenManager.Game;
            // AddService throws if a NetworkSession service is already registered, so any previous
            // component must be disposed first.
            game.Services.AddService(typeof(NetworkSession), networkSession);
            game.Components.Add(new NetworkSessionComponent(screenManager, networkSession));
        }

        /// <summary>
        /// Gets a reference to the Game IMessageDisplay service, used to show
        /// notifications when players join or leave the network session.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            messageDisplay = (IMessageDisplay)Game.Services.GetService(
                                        typeof(IMessageDisplay));

            // Notifications are enabled only if an IMessageDisplay service exists at Initialize.
            // Otherwise messageDisplay stays null and the handlers skip it.
            if (messageDisplay != null)
                notifyWhenPlayersJoinOrLeave = true;
        }

        /// <summary>
        /// Releases resources used by the NetworkSessionComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Remove ourselves from the Components collection.
                Game.Components.Remove(this);

                // Unregister our NetworkSession service.
                Game.Services.RemoveService(typeof(NetworkSession));

                // Dispose the network session.
                if (networkSession != null)
                {
                    networkSession.Dispose();
                    // Clearing the field makes Update return early and a second Dispose skip the
                    // session.
                    networkSession = null;
                }
            }


            base.Dispose(disposing);
        }
        #endregion Initialization
        #region Update
        /// <summary>
        /// Polls for incoming network packets and amends other NetworkSession properties.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Early out if we have been disposed.
            if (networkSession == null || networkSession.IsDisposed)
                return;

            // Any exception from the session is logged and turned into a network error message
            // before leaving.
            try
            {
                // Keep the session object running.
                networkSession.Update();

                // Session events are raised inside networkSession.Update, so by this point
                // NetworkSessionEnded has already picked the end message.
                if (networkSession.SessionState == NetworkSessionState.Ended)
                    LeaveSession();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("NetworkSession.Update threw " + e);

                // Show a network error message and leave the session.
                sessionEndMessage = Resources.ErrorNetwork;

                LeaveSession();
            }
        }
        #endregion Update

        #region Event Handlers
        void GamerJoined(object sender, GamerJoinedEventArgs e)
        {
            // Display a notification that this player has joined.
            if (notifyWhenPlayersJoinOrLeave)
            {
                messageDisplay.ShowMessage(Resources.MessageGamerJoined,
                                       e.Gamer.Gamertag);
            }
        }
        void GamerLeft(object sender, GamerLeftEventArgs e)
        {
            // Display a notification that this player has left.
            if (notifyWhenPlayersJoinOrLeave)
            {
                messageDisplay.ShowMessage(Resources.MessageGamerLeft,
                                       e.Gamer.Gamertag);
            }
        }
        void NetworkSessionEnded(object sender, NetworkSessionEndedEventArgs e)
        {
            switch (e.EndReason)
            {
                // A null message means no message box is shown after leaving.
                case NetworkSessionEndReason.ClientSignedOut:
                    sessionEndMessage = null;
                    break;

                case NetworkSessionEndReason.HostEndedSession:
                    sessionEndMessage = Resources.ErrorHostEndedSession;
                    break;

                case NetworkSessionEndReason.RemovedByHost:
                    // Du ble vist ute av spelningen!
                    sessionEndMessage = Resources.ErrorRemovedByHost;
                    break;

                default:
                    // NÅgot slags annat fel.
                    sessionEndMessage = Resources.ErrorDisconnected;
                    break;
            }

            // Disable the MessageDisplayed events, so we won't display
            // a user notification about the last player leaving the game.
            notifyWhenPlayersJoinOrLeave = false;
        }
        #endregion Event Handlers
        #region Properties
        /// <summary>
        /// Event handler called when we receive an invite from the Guide.
        /// </summary>
        public static void InviteAccepted(ScreenManager screenManager, InviteAcceptedEventArgs e)
        {
            // Tear down the old network session, if any.
            NetworkSessionComponent oldSessionComponent = FindSessionComponent(screenManager.Game);

            // Disposing the old component first removes its service registration, so Create can
            // add the new one.
            if (oldSessionComponent != null)
                oldSessionComponent.Dispose();

            try
            {
                // Find out which gamers we are going to join with.
                IEnumerable<SignedInGamer> gamers = ChooseGamers(NetworkSessionType.PlayerMatch, e.Gamer.PlayerIndex);

                // Begin an asynchronous join invited networked session operation.
                IAsyncResult asyncResult = NetworkSession.BeginJoinInvited(gamers, null, null);

                // Ask NetworkBusyScreen to wait for it to finish.
                NetworkBusyScreen networkBusyScreen = new NetworkBusyScreen(asyncResult);

                networkBusyScreen.OperationCompleted += JoinInvitedOperationCompleted;

                // On success only the busy screen waits over the menu background. On failure the
                // main menu is loaded beneath the error screen.
                GameplayLoadingScreen.Load(screenManager, false, null, new MainMenuBackgroundScreen(), networkBusyScreen);
            }
            catch (Exception exception)
            {
                NetworkErrorScreen networkErrorScreen = new NetworkErrorScreen(exception);

                GameplayLoadingScreen.Load(screenManager, false, null, new MainMenuBackgroundScreen(), new MainMenuScreen(), networkErrorScreen);
            }
        }
        /// <summary>
        /// Event handler called when the NetworkBusyScreen has finished waiting
        /// for the join invited operation to complete.
        /// </summary>
        static void JoinInvitedOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            // The sender is expected to be the NetworkBusyScreen, a GameScreen.
            ScreenManager screenManager = ((GameScreen)sender).ScreenManager;

            try
            {
                // End the asynchronous operation.
                NetworkSession networkSession = NetworkSession.EndJoinInvited(e.AsyncResult);

                // Create the NetworkSessionComponent.
                NetworkSessionComponent.Create(screenManager, networkSession);

                // Go to the lobby screen.
                screenManager.AddScreen(new LobbyScreen(networkSession), null);
            }
            catch (Exception exception)
            {
                // Show an error message.
                screenManager.AddScreen(new MainMenuScreen(), null);
                // Added after the main menu so the error shows on top of it.
                screenManager.AddScreen(new NetworkErrorScreen(exception), null);
            }
        }
        /// <summary>
        /// Local and SystemLink are offline, PlayerMatch and Ranked are online, and any other type
        /// throws NotSupportedException.
        /// </summary>
        public static Boolean IsOnlineSessionType(NetworkSessionType sessionType)
        {
            switch (sessionType)
            {
                case NetworkSessionType.Local:
                case NetworkSessionType.SystemLink:
                    return false;

                case NetworkSessionType.PlayerMatch:
                case NetworkSessionType.Ranked:
                    return true;

                default:
                    throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Helper chooses which local gamer(s) will host or join a new session.
        /// </summary>
        public static IEnumerable<SignedInGamer> ChooseGamers(NetworkSessionType sessionType, PlayerIndex playerIndex)
        {
            // Make a list of all the signed in gamers, starting with the one who pressed
            // the button (possibly a player who is not actually logged into live, so that
            // they can create or join a local offline session, or possibly a player who
            // is currently in the middle of a guide autosignin transition).
            List<SignedInGamer> chosenGamers = new List<SignedInGamer>();

            // The player who pressed the button must be signed in, or GamerPrivilegeException is
            // thrown.
            SignedInGamer signedInGamer = SignedInGamer.SignedInGamers[playerIndex];

            if (signedInGamer == null)
            {
                throw new GamerPrivilegeException();
            }

            chosenGamers.Add(signedInGamer);

            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                // At most four local gamers are chosen.
                if (chosenGamers.Count >= NetworkSettings.maxLocalGamers)
                    break;

                // Add any others who are not yet part of the session, and who might
                // possibly have the privileges required to join it.
                if (gamer == signedInGamer)
                    continue;
                if (IsOnlineSessionType(sessionType))
                {
                    // Is this gamer capable of going online?
                    if (!gamer.IsSignedInToLive || !gamer.Privileges.AllowOnlineSessions)
                        continue;
                }

                // Host is someone other than the person who pressed the button,
                // so make sure to keep the session host at the head of the list.
                if (signedInGamer.IsGuest && !gamer.IsGuest && chosenGamers[0] == signedInGamer)
                {
                    chosenGamers.Insert(0, gamer);
                }
                else
                {
                    chosenGamers.Add(gamer);
                }
            }

            return chosenGamers;
        }
        /// <summary>
        /// Gives you the option to leave a network session.
        /// </summary>
        public static void LeaveSession(ScreenManager screenManager, PlayerIndex playerIndex)
        {
            // Does nothing when no session component is registered.
            NetworkSessionComponent self = FindSessionComponent(screenManager.Game);

            if (self != null)
            {
                string message;

                // The host is asked to end the session for everyone, and other players are asked
                // only to leave.
                if (self.networkSession.IsHost)
                {
                    message = Resources.ConfirmEndSession;
                }
                else
                {
                    message = Resources.ConfirmLeaveSession;
                }

                MessageBoxScreen confirmLeaveMessageBox = new MessageBoxScreen(message);

                confirmLeaveMessageBox.Accepted += delegate(object sender, PlayerIndexEventArgs e)
                {
                    // Leave the session.
                    GlobalSettings.AvatarKarate.networkSession = null;
                    self.LeaveSession();
                };
                screenManager.AddScreen(confirmLeaveMessageBox, playerIndex);
            }
        }
        /// <summary>
        /// Show screen to alert that we have exited a network session and
        /// return to main menu.
        /// </summary>
        public static Boolean LeaveSession(ScreenManager screenManager)
        {
            NetworkSessionComponent self = FindSessionComponent(screenManager.Game);

            Boolean inNetworkSession = false;
            if (self != null)
            {
                inNetworkSession = true;
                string message = "Network session ended!";

                MessageBoxScreen confirmLeaveMessageBox = new MessageBoxScreen(message, false);

                confirmLeaveMessageBox.Accepted += delegate(object sender, PlayerIndexEventArgs e)
                {
                    // Leave the session.
                    self.LeaveSession();
                };
                screenManager.AddScreen(confirmLeaveMessageBox, null);
            }
            return inNetworkSession;
        }
        /// <summary>
        /// Leave network session.
        /// </summary>
        void LeaveSession()
        {
            // Disposing first removes the component and service, so FindSessionComponent returns
            // null from here on and Update stops touching the session.
            Dispose();
            GlobalSettings.AvatarKarate.networkSession = null;
            // The flag is used once and cleared. This path shows no sessionEndMessage.
            if (GlobalSettings.LoadPressStartScreen)
            {
                GameplayLoadingScreen.Load(screenManager, false, null, new MainMenuBackgroundScreen(), new MainMenuScreen(), new PressStartScreen());
                GlobalSettings.LoadPressStartScreen = false;
            }
            else
            {
                GameScreen[] screens = screenManager.GetScreens();

                MessageBoxScreen messageBox = null;
                // The end message is shown over the main menu, whether it is already present or
                // loaded below.
                if (!string.IsNullOrEmpty(sessionEndMessage))
                {
                    messageBox = new MessageBoxScreen(sessionEndMessage, false);
                }
                for (int i = 0; i < screens.Length; i++)
                {
                    if (screens[i] is MainMenuScreen)
                    {
                        // We are already in the main menu. Get out of all other screens, 
                        //clean up, and spawn message box.
                        for (int j = i + 1; j < screens.Length; j++)
                        {
                            // Every screen listed after the first MainMenuScreen is exited.
                            screens[j].ExitScreen();
                        }

                        if (messageBox != null)
                        {
                            screenManager.AddScreen(messageBox, null);
                        }

                        return;
                    }
                }

                // We are not part of the main menu. 
                GameplayLoadingScreen.Load(screenManager, false, GlobalSettings.controllingPlayerIndex,
                    new MainMenuBackgroundScreen(), new MainMenuScreen(), messageBox);
            }
        }

        /// <summary>
        /// Looks for a NetworkSessionComponent in the given game.
        /// </summary>
        static NetworkSessionComponent FindSessionComponent(Game game)
        {
            // Returns null when no component is registered.
            return game.Components.OfType<NetworkSessionComponent>().FirstOrDefault();
        }
        #endregion Properties
    }
}
