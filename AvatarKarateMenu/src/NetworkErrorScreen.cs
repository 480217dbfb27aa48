#region Using Statements
using System;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// A message box that turns a network exception into the matching error message.
    /// </summary>
    class NetworkErrorScreen : MessageBoxScreen
    {
        #region Initialization

        /// <summary>
        /// A box with the exception's message and no select and back hints.
        /// </summary>
        public NetworkErrorScreen(Exception exception)
            : base(GetErrorMessage(exception), false)
        { }

        /// <summary>
        /// Picks the message for the exception: the more specific exceptions are tested before
        /// the NetworkException they derive from.
        /// </summary>
        static string GetErrorMessage(Exception exception)
        {
            NetworkSessionJoinException joinException = exception as NetworkSessionJoinException;
            NetworkSessionJoinError? joinError = joinException != null ? joinException.JoinError : (NetworkSessionJoinError?)null;

            if (exception is GamerPrivilegeException)
                return Resources.ErrorGamerPrivilege;
            if (joinError == NetworkSessionJoinError.SessionFull)
                return Resources.ErrorSessionFull;
            if (joinError == NetworkSessionJoinError.SessionNotFound)
                return Resources.ErrorSessionNotFound;
            if (joinError == NetworkSessionJoinError.SessionNotJoinable)
                return Resources.ErrorSessionNotJoinable;
            if (exception is NetworkNotAvailableException)
                return Resources.ErrorNetworkNotAvailable;
            // The trial version plays no network games.
            if (exception is NetworkException)
                return Guide.IsTrialMode ? Resources.ErrorTrialMode : Resources.ErrorNetwork;

            return Resources.ErrorUnknown;
        }

        #endregion
    }
}
