// Stand-in for XNA Framework 3.1: gamers and local stand-in profiles ("Player1"…), with all privileges and LIVE access.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        public string Gamertag { get; internal set; }

        public object Tag { get; set; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return SignedInGamer.Collection; }
        }

        /// <summary>A stand-in profile: a blank 64x64 gamer picture and no motto.</summary>
        public GamerProfile GetProfile()
        {
            return new GamerProfile(Gamertag);
        }
    }

    /// <summary>
    /// A profile signed in on a pad. HostSignIn/HostSignOut change SignedInGamers at once; the
    /// SignedIn/SignedOut events wait for Guide.NextFrame, so they are raised on the game thread.
    /// </summary>
    public sealed class SignedInGamer : Gamer
    {
        #region Fields
        static readonly object sync = new object();
        static readonly List<SignedInGamer> signedInGamers = new List<SignedInGamer>();
        internal static readonly SignedInGamerCollection Collection = new SignedInGamerCollection(signedInGamers);
        static readonly List<EventArgs> queuedEvents = new List<EventArgs>();
        #endregion

        SignedInGamer(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
            // Gamertags come from the pad, so PlayerIndex.Three gives Player3, where XNA reports
            // the profile's own gamertag.
            Gamertag = "Player" + ((int)playerIndex + 1);
            Privileges = new GamerPrivileges();
            Presence = new GamerPresence();
            Avatar = AvatarDescription.CreateForPad(playerIndex);
        }

        #region Properties
        public PlayerIndex PlayerIndex { get; private set; }

        /// <summary>
        /// This is fixed true here, while XNA reports false for a profile that is not signed in to
        /// LIVE.
        /// </summary>
        public bool IsSignedInToLive { get { return true; } }

        /// <summary>
        /// This is fixed false here, while XNA reports true for a guest profile.
        /// </summary>
        public bool IsGuest { get { return false; } }

        public GamerPrivileges Privileges { get; private set; }

        public GamerPresence Presence { get; private set; }

        public AvatarDescription Avatar { get; private set; }
        #endregion

        #region Events
        public static event EventHandler<SignedInEventArgs> SignedIn;

        public static event EventHandler<SignedOutEventArgs> SignedOut;
        #endregion

        #region Host
        /// <summary>A stand-in profile signs in on the pad (nothing happens if one is signed in there already).</summary>
        internal static void HostSignIn(PlayerIndex playerIndex)
        {
            lock (sync)
            {
                if (Collection[playerIndex] != null)
                {
                    return;
                }
                SignedInGamer gamer = new SignedInGamer(playerIndex);
                int index = 0;
                // The list stays ordered by pad: with One and Three signed in, Two is inserted at
                // index 1.
                while (index < signedInGamers.Count && signedInGamers[index].PlayerIndex < playerIndex)
                {
                    index++;
                }
                signedInGamers.Insert(index, gamer);
                queuedEvents.Add(new SignedInEventArgs(gamer));
            }
        }

        internal static void HostSignOut(PlayerIndex playerIndex)
        {
            lock (sync)
            {
                SignedInGamer gamer = Collection[playerIndex];
                if (gamer == null)
                {
                    return;
                }
                signedInGamers.Remove(gamer);
                queuedEvents.Add(new SignedOutEventArgs(gamer));
            }
        }

        internal static void RaiseQueuedEvents()
        {
            EventArgs[] due;
            lock (sync)
            {
                // The queue is copied and cleared under the lock and raised outside it, so
                // anything a handler queues waits for the next call.
                due = queuedEvents.ToArray();
                queuedEvents.Clear();
            }
            foreach (EventArgs e in due)
            {
                SignedInEventArgs signedIn = e as SignedInEventArgs;
                if (signedIn != null)
                {
                    if (SignedIn != null)
                    {
                        SignedIn(null, signedIn);
                    }
                }
                else if (SignedOut != null)
                {
                    SignedOut(null, (SignedOutEventArgs)e);
                }
            }
        }

        /// <summary>Signs everybody out without events and forgets the handlers.</summary>
        internal static void ResetHost()
        {
            lock (sync)
            {
                signedInGamers.Clear();
                queuedEvents.Clear();
            }
            SignedIn = null;
            SignedOut = null;
        }
        #endregion
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> list)
            : base(list)
        {
        }
    }

    public sealed class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> list)
            : base(list)
        {
        }

        /// <summary>The gamer signed in on that pad, or null.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                {
                    if (gamer.PlayerIndex == index)
                    {
                        return gamer;
                    }
                }
                return null;
            }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public sealed class GamerProfile
    {
        internal GamerProfile(string gamertag)
        {
            Game game = Game.HostInstance;
            GamerPicture = new Texture2D(game == null ? null : game.GraphicsDevice, "GamerPicture " + gamertag);
            Motto = "";
        }

        public Texture2D GamerPicture { get; private set; }

        public string Motto { get; private set; }
    }

    /// <summary>Stand-in profiles may do everything.</summary>
    public sealed class GamerPrivileges
    {
        internal GamerPrivileges()
        {
        }

        /// <summary>
        /// Both privileges are fixed true here; XNA reports what the account's settings allow.
        /// </summary>
        public bool AllowOnlineSessions { get { return true; } }

        public bool AllowPurchaseContent { get { return true; } }
    }

    public sealed class GamerPresence
    {
        internal GamerPresence()
        {
        }

        /// <summary>Kept; the game writes its own mode numbers into it.</summary>
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public enum GamerPresenceMode
    {
    }
}
