// Stand-in for XNA Framework 3.1: network enums, event arguments, exceptions, session properties and search results.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        Local,
        SystemLink,
        PlayerMatch,
        Ranked,
    }

    /// <summary>
    /// XNA's NetworkSessionState also has Creating, ahead of Lobby. This stub has no such state, so
    /// Lobby is 0 here.
    /// </summary>
    public enum NetworkSessionState
    {
        Lobby,
        Playing,
        Ended,
    }

    public enum NetworkSessionEndReason
    {
        ClientSignedOut,
        HostEndedSession,
        RemovedByHost,
    }

    public enum NetworkSessionJoinError
    {
        SessionNotFound,
        SessionNotJoinable,
        SessionFull,
    }

    public enum SendDataOptions
    {
        /// <summary>
        /// Only InOrder is defined here. XNA's SendDataOptions also has None, Reliable,
        /// ReliableInOrder and Chat; InOrder keeps the same value 2.
        /// </summary>
        InOrder = 2,
    }

    #region Event arguments
    public class GamerJoinedEventArgs : EventArgs
    {
        public GamerJoinedEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        public GamerLeftEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class GameStartedEventArgs : EventArgs
    {
    }

    public class GameEndedEventArgs : EventArgs
    {
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        public NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason)
        {
            EndReason = endReason;
        }

        public NetworkSessionEndReason EndReason { get; private set; }
    }

    public class InviteAcceptedEventArgs : EventArgs
    {
        /// <summary>
        /// Nothing ever sets Gamer in this stub, so it is always null. In XNA it is the local gamer
        /// who accepted the invite.
        /// </summary>
        public SignedInGamer Gamer { get; private set; }
    }
    #endregion

    #region Exceptions
    public class NetworkException : Exception
    {
        public NetworkException(string message)
            : base(message)
        {
        }
    }

    public class NetworkNotAvailableException : NetworkException
    {
        public NetworkNotAvailableException()
            : base("The network is not available.")
        {
        }
    }

    public class NetworkSessionJoinException : NetworkException
    {
        public NetworkSessionJoinException(NetworkSessionJoinError joinError)
            : base("The session could not be joined: " + joinError + ".")
        {
            JoinError = joinError;
        }

        public NetworkSessionJoinError JoinError { get; private set; }
    }
    #endregion

    /// <summary>Eight optional integers, shared by every machine in the session.</summary>
    public sealed class NetworkSessionProperties
    {
        readonly int?[] values = new int?[8];

        public int? this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }
    }

    /// <summary>An open session found by NetworkSession.Find.</summary>
    public sealed class AvailableNetworkSession
    {
        internal AvailableNetworkSession(NetworkSession.Hub hub, List<SignedInGamer> localGamers)
        {
            Hub = hub;
            LocalGamers = localGamers;
            HostGamertag = hub.HostGamertag;
            OpenPublicGamerSlots = hub.MaxGamers - hub.Members.Count;
        }

        internal NetworkSession.Hub Hub { get; private set; }

        /// <summary>The local gamers who searched; they are the ones who join.</summary>
        internal List<SignedInGamer> LocalGamers { get; private set; }

        public string HostGamertag { get; private set; }

        public int OpenPublicGamerSlots { get; private set; }
    }

    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list)
            : base(list)
        {
        }
    }
}
