// Stand-in for XNA Framework 3.1: gamers in a network session, as one machine (one NetworkSession object) sees them.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public class NetworkGamer : Gamer
    {
        internal NetworkGamer(NetworkSession session, NetworkSession.Member member)
        {
            Session = session;
            Member = member;
            Gamertag = member.Gamertag;
        }

        internal NetworkSession Session { get; private set; }

        internal NetworkSession.Member Member { get; private set; }

        public bool IsLocal
        {
            get { return Member.Machine == Session; }
        }

        public bool IsHost
        {
            get { return Member.IsHost; }
        }

        public bool IsReady
        {
            get { return Member.IsReady; }
        }

        /// <summary>
        /// Fixed false in this stub, as are HasVoice and IsMutedByLocalUser. No voice chat exists
        /// here, whereas XNA reports the gamer's actual voice state.
        /// </summary>
        public bool IsTalking
        {
            get { return false; }
        }

        public bool HasVoice
        {
            get { return false; }
        }

        public bool IsMutedByLocalUser
        {
            get { return false; }
        }

        /// <summary>Everybody is in this process.</summary>
        public TimeSpan RoundtripTime
        {
            get { return TimeSpan.Zero; }
        }
    }

    public sealed class LocalNetworkGamer : NetworkGamer
    {
        readonly Queue<KeyValuePair<byte[], NetworkGamer>> received = new Queue<KeyValuePair<byte[], NetworkGamer>>();

        internal LocalNetworkGamer(NetworkSession session, NetworkSession.Member member)
            : base(session, member)
        {
        }

        public SignedInGamer SignedInGamer
        {
            get { return Member.SignedInGamer; }
        }

        public new bool IsReady
        {
            get { return Member.IsReady; }
            set { Member.IsReady = value; }
        }

        public bool IsDataAvailable
        {
            get
            {
                lock (received)
                {
                    return received.Count > 0;
                }
            }
        }

        /// <summary>Sends to every other gamer in the session and empties the writer.</summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            // The options argument is ignored in this stub. Every packet arrives, and arrives in
            // order, whereas XNA's SendDataOptions choose reliability and ordering.
            Session.Send(this, data.TakePacket(), null);
        }

        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient)
        {
            Session.Send(this, data.TakePacket(), recipient);
        }

        /// <summary>Puts the oldest received packet into the reader; returns its size (0 when none is waiting).</summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<byte[], NetworkGamer> packet;
            lock (received)
            {
                if (received.Count == 0)
                {
                    sender = null;
                    data.Fill(new byte[0]);
                    return 0;
                }
                packet = received.Dequeue();
            }
            sender = packet.Value;
            data.Fill(packet.Key);
            return packet.Key.Length;
        }

        internal void Deliver(byte[] packet, NetworkGamer sender)
        {
            lock (received)
            {
                received.Enqueue(new KeyValuePair<byte[], NetworkGamer>(packet, sender));
            }
        }
    }
}
