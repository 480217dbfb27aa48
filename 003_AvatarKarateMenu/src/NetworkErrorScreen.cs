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
        /// Constructs an error message box from the specified exception.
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
            // Is this a GamerPrivilegeException?
            if (exception is GamerPrivilegeException)
            {
                return Resources.ErrorGamerPrivilege;
            }

            // Is it a NetworkSessionJoinException?
            NetworkSessionJoinException joinException = exception as NetworkSessionJoinException;

            if (joinException != null)
            {
                switch (joinException.JoinError)
                {
                    case NetworkSessionJoinError.SessionFull:
                        return Resources.ErrorSessionFull;

                    case NetworkSessionJoinError.SessionNotFound:
                        return Resources.ErrorSessionNotFound;

                    case NetworkSessionJoinError.SessionNotJoinable:
                        return Resources.ErrorSessionNotJoinable;
                }
            }

            // Is this a NetworkNotAvailableException?
            if (exception is NetworkNotAvailableException)
            {
                return Resources.ErrorNetworkNotAvailable;
            }

            // Is this a NetworkException?
            if (exception is NetworkException)
            {
                // The trial version plays no network games.
                if (Guide.IsTrialMode)
                    return Resources.ErrorTrialMode;

                return Resources.ErrorNetwork;
            }

            // Otherwise just a generic error message.
            return Resources.ErrorUnknown;
        }

        #endregion
    }
}
