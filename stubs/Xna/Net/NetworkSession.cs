// Stand-in for XNA Framework 3.1: network sessions that live in this process (no sockets). Each NetworkSession object is one machine's view of a shared session.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Create, Find and Join work on a process-wide list of open sessions. Changes to the gamer
    /// lists show at once; GamerJoined, GamerLeft, GameStarted, GameEnded and SessionEnded are
    /// queued and raised from Update(). A new session announces every gamer in it on its first
    /// Update, and a GamerJoined handler added later is told about the gamers already announced.
    /// </summary>
    public sealed class NetworkSession : IDisposable
    {
        #region Shared session
        /// <summary>One gamer of the session, owned by the machine (view) it joined from.</summary>
        internal sealed class Member
        {
            public string Gamertag;
            public SignedInGamer SignedInGamer;
            public NetworkSession Machine;
            public bool IsHost;
            public bool IsReady;
        }

        /// <summary>The session all machines share.</summary>
        internal sealed class Hub
        {
            public NetworkSessionType SessionType;
            public int MaxGamers;
            public NetworkSessionProperties Properties = new NetworkSessionProperties();
            public NetworkSessionState State = NetworkSessionState.Lobby;
            public bool AllowJoinInProgress;
            public readonly List<Member> Members = new List<Member>();
            public readonly List<NetworkSession> Machines = new List<NetworkSession>();

            public Member HostMember
            {
                get { return Members.Find(m => m.IsHost); }
            }

            public string HostGamertag
            {
                get { return HostMember == null ? null : HostMember.Gamertag; }
            }
        }

        /// <summary>Guards every session; events are raised outside it.</summary>
        static readonly object sync = new object();
        static readonly List<Hub> openSessions = new List<Hub>();
        #endregion

        #region Fields
        readonly Hub hub;
        readonly Dictionary<Member, NetworkGamer> gamers = new Dictionary<Member, NetworkGamer>();
        readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();
        readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        readonly List<NetworkGamer> announced = new List<NetworkGamer>();
        readonly List<Action> pendingEvents = new List<Action>();
        bool hasLeft;
        bool hasEnded;
        EventHandler<GamerJoinedEventArgs> gamerJoined;
        #endregion

        NetworkSession(Hub hub, IEnumerable<SignedInGamer> localSignedInGamers)
        {
            this.hub = hub;
            AllGamers = new GamerCollection<NetworkGamer>(allGamers);
            LocalGamers = new GamerCollection<LocalNetworkGamer>(localGamers);
            hub.Machines.Add(this);
            foreach (Member member in hub.Members)
            {
                AddGamer(member);
            }
            foreach (SignedInGamer signedInGamer in localSignedInGamers)
            {
                Join(signedInGamer);
            }
        }

        #region Properties
        public GamerCollection<NetworkGamer> AllGamers { get; private set; }

        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }

        public NetworkGamer Host
        {
            get
            {
                lock (sync)
                {
                    Member host = hub.HostMember;
                    return host != null && gamers.ContainsKey(host) ? gamers[host] : null;
                }
            }
        }

        public bool IsHost
        {
            get
            {
                lock (sync)
                {
                    Member host = hub.HostMember;
                    return host != null && host.Machine == this;
                }
            }
        }

        public bool IsEveryoneReady
        {
            get
            {
                lock (sync)
                {
                    return hub.Members.TrueForAll(m => m.IsReady);
                }
            }
        }

        public bool IsDisposed { get; private set; }

        public NetworkSessionState SessionState
        {
            get { return hasEnded ? NetworkSessionState.Ended : hub.State; }
        }

        public NetworkSessionType SessionType
        {
            get { return hub.SessionType; }
        }

        public NetworkSessionProperties SessionProperties
        {
            get { return hub.Properties; }
        }

        /// <summary>
        /// Setter only in this stub, whereas XNA's AllowJoinInProgress can also be read. Find and
        /// Join check the flag against a session that is already playing.
        /// </summary>
        public bool AllowJoinInProgress
        {
            set { hub.AllowJoinInProgress = value; }
        }

        /// <summary>Kept; packets arrive at once whatever it says.</summary>
        public TimeSpan SimulatedLatency { get; set; }

        /// <summary>Kept; no packet is lost whatever it says.</summary>
        public float SimulatedPacketLoss { get; set; }

        /// <summary>
        /// Fixed at zero in this stub, as is BytesPerSecondReceived, because packets never leave
        /// the process; XNA reports measured traffic.
        /// </summary>
        public int BytesPerSecondSent
        {
            get { return 0; }
        }

        public int BytesPerSecondReceived
        {
            get { return 0; }
        }
        #endregion

        #region Events
        public event EventHandler<GamerJoinedEventArgs> GamerJoined
        {
            add
            {
                lock (sync)
                {
                    gamerJoined += value;
                    // Gamers announced before this handler came are announced to it on the next Update.
                    foreach (NetworkGamer gamer in announced)
                    {
                        NetworkGamer joined = gamer;
                        pendingEvents.Add(delegate
                        {
                            if (gamerJoined != null && Array.IndexOf(gamerJoined.GetInvocationList(), value) >= 0 && allGamers.Contains(joined))
                            {
                                value(this, new GamerJoinedEventArgs(joined));
                            }
                        });
                    }
                }
            }
            remove
            {
                lock (sync)
                {
                    gamerJoined -= value;
                }
            }
        }

        public event EventHandler<GamerLeftEventArgs> GamerLeft;

        public event EventHandler<GameStartedEventArgs> GameStarted;

        public event EventHandler<GameEndedEventArgs> GameEnded;

        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        /// <summary>Never raised: nobody sends invites here.</summary>
        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;
        #endregion

        #region Create, Find, Join
        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers)
        {
            lock (sync)
            {
                // No range check on maxGamers or maxLocalGamers in this stub, where XNA throws
                // ArgumentOutOfRangeException. A maxLocalGamers below 1 still takes one gamer,
                // through ChooseLocalGamers.
                return Create(sessionType, ChooseLocalGamers(maxLocalGamers), maxGamers);
            }
        }

        static NetworkSession Create(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, int maxGamers)
        {
            lock (sync)
            {
                Hub hub = new Hub();
                hub.SessionType = sessionType;
                hub.MaxGamers = maxGamers;
                openSessions.Add(hub);
                return new NetworkSession(hub, localGamers);
            }
        }

        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers,
            NetworkSessionProperties searchProperties)
        {
            lock (sync)
            {
                // The searchProperties argument is ignored: every open session of the type that
                // has room is returned, whereas XNA matches the given properties.
                return Find(sessionType, ChooseLocalGamers(maxLocalGamers));
            }
        }

        /// <summary>Every open session of the type that has room (Local sessions cannot be found).</summary>
        static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers)
        {
            lock (sync)
            {
                List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
                foreach (Hub hub in openSessions)
                {
                    if (hub.SessionType == sessionType && sessionType != NetworkSessionType.Local &&
                        hub.Members.Count < hub.MaxGamers && (hub.State == NetworkSessionState.Lobby || hub.AllowJoinInProgress))
                    {
                        found.Add(new AvailableNetworkSession(hub, new List<SignedInGamer>(localGamers)));
                    }
                }
                return new AvailableNetworkSessionCollection(found);
            }
        }

        /// <summary>Joins with the local gamers that searched.</summary>
        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            lock (sync)
            {
                Hub hub = availableSession.Hub;
                List<SignedInGamer> joining = availableSession.LocalGamers;
                if (!openSessions.Contains(hub))
                {
                    throw new NetworkSessionJoinException(NetworkSessionJoinError.SessionNotFound);
                }
                if (hub.State != NetworkSessionState.Lobby && !hub.AllowJoinInProgress)
                {
                    throw new NetworkSessionJoinException(NetworkSessionJoinError.SessionNotJoinable);
                }
                if (hub.Members.Count + joining.Count > hub.MaxGamers)
                {
                    throw new NetworkSessionJoinException(NetworkSessionJoinError.SessionFull);
                }
                return new NetworkSession(hub, joining);
            }
        }

        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers,
            AsyncCallback callback, object asyncState)
        {
            return Begin(delegate { return Create(sessionType, maxLocalGamers, maxGamers); }, callback, asyncState);
        }

        /// <summary>Private slots and properties are not kept: everybody can find the session.</summary>
        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, int maxGamers,
            int privateGamerSlots, NetworkSessionProperties sessionProperties, AsyncCallback callback, object asyncState)
        {
            return Begin(delegate { return Create(sessionType, localGamers, maxGamers); }, callback, asyncState);
        }

        public static NetworkSession EndCreate(IAsyncResult result)
        {
            return (NetworkSession)((HostAsyncResult)result).End();
        }

        public static IAsyncResult BeginFind(NetworkSessionType sessionType, int maxLocalGamers, NetworkSessionProperties searchProperties,
            AsyncCallback callback, object asyncState)
        {
            return Begin(delegate { return Find(sessionType, maxLocalGamers, searchProperties); }, callback, asyncState);
        }

        public static IAsyncResult BeginFind(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
            NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState)
        {
            return Begin(delegate { return Find(sessionType, localGamers); }, callback, asyncState);
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return (AvailableNetworkSessionCollection)((HostAsyncResult)result).End();
        }

        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            return Begin(delegate { return Join(availableSession); }, callback, asyncState);
        }

        public static NetworkSession EndJoin(IAsyncResult result)
        {
            return (NetworkSession)((HostAsyncResult)result).End();
        }

        /// <summary>There are no invites, so the join fails with SessionNotFound.</summary>
        public static IAsyncResult BeginJoinInvited(IEnumerable<SignedInGamer> localGamers, AsyncCallback callback, object asyncState)
        {
            return Begin(delegate { throw new NetworkSessionJoinException(NetworkSessionJoinError.SessionNotFound); }, callback, asyncState);
        }

        public static NetworkSession EndJoinInvited(IAsyncResult result)
        {
            return (NetworkSession)((HostAsyncResult)result).End();
        }

        /// <summary>Runs the operation at once; End returns its result or throws its exception.</summary>
        static IAsyncResult Begin(Func<object> operation, AsyncCallback callback, object asyncState)
        {
            // The operation runs on the caller's thread before Begin returns, and the result is
            // marked completed synchronously, whereas XNA does this work in the background. Any
            // exception is kept and rethrown by End rather than thrown here.
            HostAsyncResult result = new HostAsyncResult(callback, asyncState);
            object value = null;
            Exception error = null;
            try
            {
                value = operation();
            }
            catch (Exception e)
            {
                error = e;
            }
            result.Complete(value, error, true);
            return result;
        }

        /// <summary>
        /// The signed-in gamers who take part, up to maxLocalGamers: those not yet in an open
        /// session first, so that a second pad can join the session of the first in this process.
        /// </summary>
        static List<SignedInGamer> ChooseLocalGamers(int maxLocalGamers)
        {
            List<SignedInGamer> free = new List<SignedInGamer>();
            List<SignedInGamer> busy = new List<SignedInGamer>();
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                bool inSession = openSessions.Exists(h => h.Members.Exists(m => m.SignedInGamer == gamer));
                (inSession ? busy : free).Add(gamer);
            }
            free.AddRange(busy);
            if (free.Count == 0)
            {
                throw new InvalidOperationException("No gamer is signed in.");
            }
            return free.GetRange(0, Math.Min(Math.Max(maxLocalGamers, 1), free.Count));
        }
        #endregion

        #region Methods
        /// <summary>Raises the events queued since the last Update, after noticing local gamers who signed out.</summary>
        public void Update()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("NetworkSession");
            }
            Action[] due;
            lock (sync)
            {
                CheckSignedOut();
                due = pendingEvents.ToArray();
                pendingEvents.Clear();
            }
            foreach (Action raise in due)
            {
                if (IsDisposed)
                {
                    break;
                }
                raise();
            }
        }

        public void AddLocalGamer(SignedInGamer gamer)
        {
            lock (sync)
            {
                Join(gamer);
            }
        }

        public void StartGame()
        {
            lock (sync)
            {
                if (hub.State != NetworkSessionState.Lobby)
                {
                    return;
                }
                hub.State = NetworkSessionState.Playing;
                foreach (NetworkSession machine in hub.Machines)
                {
                    machine.Queue(delegate
                    {
                        if (machine.GameStarted != null)
                        {
                            machine.GameStarted(machine, new GameStartedEventArgs());
                        }
                    });
                }
            }
        }

        /// <summary>Back to the lobby; nobody is ready any more.</summary>
        public void EndGame()
        {
            lock (sync)
            {
                if (hub.State != NetworkSessionState.Playing)
                {
                    return;
                }
                hub.State = NetworkSessionState.Lobby;
                foreach (Member member in hub.Members)
                {
                    member.IsReady = false;
                }
                foreach (NetworkSession machine in hub.Machines)
                {
                    machine.Queue(delegate
                    {
                        if (machine.GameEnded != null)
                        {
                            machine.GameEnded(machine, new GameEndedEventArgs());
                        }
                    });
                }
            }
        }

        /// <summary>Leaves the session: the others see GamerLeft, or SessionEnded when the host leaves.</summary>
        public void Dispose()
        {
            lock (sync)
            {
                if (IsDisposed)
                {
                    return;
                }
                IsDisposed = true;
                Leave();
                pendingEvents.Clear();
            }
        }

        /// <summary>Closes every session of the process without events.</summary>
        internal static void ResetHost()
        {
            lock (sync)
            {
                foreach (Hub hub in openSessions)
                {
                    foreach (NetworkSession machine in hub.Machines)
                    {
                        machine.IsDisposed = true;
                        machine.hasLeft = true;
                    }
                }
                openSessions.Clear();
            }
            InviteAccepted = null;
        }

        /// <summary>Delivers a packet to the receive queue of every other gamer, or of the recipient only.</summary>
        internal void Send(LocalNetworkGamer sender, byte[] packet, NetworkGamer recipient)
        {
            lock (sync)
            {
                foreach (Member member in hub.Members)
                {
                    // Packets reach each receiver's queue during this call, not on a later Update
                    // as in XNA. A view that does not yet hold the sender as a gamer gets nothing.
                    if (recipient != null ? member != recipient.Member : member == sender.Member)
                    {
                        continue;
                    }
                    NetworkSession machine = member.Machine;
                    if (!machine.IsDisposed && machine.gamers.ContainsKey(sender.Member))
                    {
                        ((LocalNetworkGamer)machine.gamers[member]).Deliver(packet, machine.gamers[sender.Member]);
                    }
                }
            }
        }
        #endregion

        #region Membership
        /// <summary>A local gamer joins; every machine hears of it.</summary>
        void Join(SignedInGamer signedInGamer)
        {
            Member member = new Member();
            member.Gamertag = signedInGamer.Gamertag;
            member.SignedInGamer = signedInGamer;
            member.Machine = this;
            member.IsHost = hub.Members.Count == 0;
            hub.Members.Add(member);
            foreach (NetworkSession machine in hub.Machines)
            {
                machine.AddGamer(member);
            }
        }

        void AddGamer(Member member)
        {
            NetworkGamer gamer;
            if (member.Machine == this)
            {
                LocalNetworkGamer local = new LocalNetworkGamer(this, member);
                localGamers.Add(local);
                gamer = local;
            }
            else
            {
                gamer = new NetworkGamer(this, member);
            }
            gamers[member] = gamer;
            allGamers.Add(gamer);
            Queue(delegate
            {
                announced.Add(gamer);
                if (gamerJoined != null)
                {
                    gamerJoined(this, new GamerJoinedEventArgs(gamer));
                }
            });
        }

        void RemoveGamer(Member member)
        {
            NetworkGamer gamer;
            if (!gamers.TryGetValue(member, out gamer))
            {
                return;
            }
            gamers.Remove(member);
            allGamers.Remove(gamer);
            localGamers.Remove(gamer as LocalNetworkGamer);
            Queue(delegate
            {
                announced.Remove(gamer);
                if (GamerLeft != null)
                {
                    GamerLeft(this, new GamerLeftEventArgs(gamer));
                }
            });
        }

        /// <summary>This machine leaves. When it held the host the session ends for everybody else.</summary>
        void Leave()
        {
            // Unlike XNA with AllowHostMigration set, the host here never passes to another gamer.
            // When the host's machine leaves, every remaining view gets SessionEnded with
            // HostEndedSession.
            if (hasLeft)
            {
                return;
            }
            hasLeft = true;
            hub.Machines.Remove(this);
            Member host = hub.HostMember;
            if (host != null && host.Machine == this)
            {
                hub.State = NetworkSessionState.Ended;
                openSessions.Remove(hub);
                foreach (NetworkSession machine in hub.Machines)
                {
                    machine.End(NetworkSessionEndReason.HostEndedSession);
                }
                return;
            }
            foreach (Member member in hub.Members.FindAll(m => m.Machine == this))
            {
                hub.Members.Remove(member);
                foreach (NetworkSession machine in hub.Machines)
                {
                    machine.RemoveGamer(member);
                }
            }
            if (hub.Machines.Count == 0)
            {
                openSessions.Remove(hub);
            }
        }

        /// <summary>Local gamers whose profile signed out leave; when none is left (or the host went) this machine's session ends.</summary>
        void CheckSignedOut()
        {
            if (hasLeft)
            {
                return;
            }
            List<LocalNetworkGamer> gone = localGamers.FindAll(g => !Gamer.SignedInGamers.Contains(g.SignedInGamer));
            if (gone.Count == 0)
            {
                return;
            }
            if (gone.Count == localGamers.Count || gone.Exists(g => g.Member.IsHost))
            {
                Leave();
                End(NetworkSessionEndReason.ClientSignedOut);
                return;
            }
            foreach (LocalNetworkGamer gamer in gone)
            {
                hub.Members.Remove(gamer.Member);
                foreach (NetworkSession machine in hub.Machines)
                {
                    machine.RemoveGamer(gamer.Member);
                }
            }
        }

        void End(NetworkSessionEndReason reason)
        {
            Queue(delegate
            {
                hasEnded = true;
                if (SessionEnded != null)
                {
                    SessionEnded(this, new NetworkSessionEndedEventArgs(reason));
                }
            });
        }

        void Queue(Action raise)
        {
            pendingEvents.Add(raise);
        }
        #endregion
    }
}
