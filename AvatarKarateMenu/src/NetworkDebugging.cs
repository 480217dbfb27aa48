#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using AvatarKarateGame;
using UtilityLib;
#endregion

namespace AvatarKarateMenu
{
    #region Network Debugging Info
    /// <summary>
    /// This class is part of the debugging network sending and receive information to see when the other player
    /// moves and attacks with precision.
    /// </summary>
    class NetworkDebugging
    {
        #region Fields
        /// <summary>
        /// These fields are connection kilobyte, latency and packet loss information data
        /// </summary>
        int totalKiloBytesPerSecondReceived;
        int totalKiloBytesPerSecondSent;
        float elapsed;
        int latency;
        int packetLoss;

        /// <summary>
        /// These fields are network session and SpriteFont information data
        /// </summary>
        NetworkSession networkSession;
        SpriteFont font;
        #endregion
        #region Network Debugging Construct
        /// <summary>
        /// This network debugging constructor gets the network session information
        /// so that the other player can see various sending and receiving information.
        /// </summary>
        /// <param name="networkSession">The network session is for grabbing network information</param>
        public NetworkDebugging(NetworkSession networkSession)
        {
            this.networkSession = networkSession;
            font = GlobalSettings.FontSmall;
        }
        #endregion
        #region Update Network Debugging
        /// <summary>
        /// Updates the simulated network options. The host changes latency, packet loss, send rate and smoothing
        /// with the directional pad and shares them through the session properties; the other players read them back.
        /// </summary>
        public void UpdateOptions()
        {
            if (networkSession.IsHost)
            {
                if (UtilityLib.Utility.InputState.IsButtonPress(Buttons.DPadLeft))
                {
                    // Packet loss steps 0, 5, 10, 15, 20 percent and wraps back to 0 after 20.
                    packetLoss += 5;
                    if (packetLoss > 20)
                    {
                        packetLoss = 0;
                    }
                    // Stored as a whole percent but applied as a fraction, so 15 becomes 0.15.
                    networkSession.SimulatedPacketLoss = packetLoss / 100f;
                }


                if (UtilityLib.Utility.InputState.IsButtonPress(Buttons.DPadUp))
                {
                    // Latency steps 0, 50, 100, 150, 200 ms and wraps back to 0 after 200.
                    latency += 50;
                    if (latency > 200)
                    {
                        latency = 0;
                    }
                        networkSession.SimulatedLatency = TimeSpan.FromMilliseconds(latency);
                }


                if (UtilityLib.Utility.InputState.IsButtonPress(Buttons.DPadRight))
                {
                    // Frames between packets cycles 3, 2, 1, 3. Any value outside 1 to 3 is reset
                    // to 3, so the host always keeps it nonzero.
                    if (NetworkSettings.framesBetweenPackets == 3)
                    {
                        NetworkSettings.framesBetweenPackets = 2;
                    }
                    else
                        if (NetworkSettings.framesBetweenPackets == 2)
                        {
                            NetworkSettings.framesBetweenPackets = 1;
                        }
                        else
                        {
                            NetworkSettings.framesBetweenPackets = 3;
                        }
                }


                if (UtilityLib.Utility.InputState.IsButtonPress(Buttons.DPadDown))
                {
                    NetworkSettings.enableSmoothing = !NetworkSettings.enableSmoothing;
                }

                // All four slots are written on every call, even with no button pressed, so
                // players who join later still read the current values. The slots hold loss
                // percent, frames between packets, latency in ms, and smoothing as 1 or 0.
                networkSession.SessionProperties[0] = packetLoss;
                networkSession.SessionProperties[1] = NetworkSettings.framesBetweenPackets;
                networkSession.SessionProperties[2] = latency;
                networkSession.SessionProperties[3] = NetworkSettings.enableSmoothing ? 1 : 0;
            }
            else
            {
                // Slot 0 stays null until the host has written it, and until then this player
                // keeps its own values. Slots 1 and 2 are read with Value, so they must be set
                // whenever slot 0 is set.
                if (networkSession.SessionProperties[0] != null)
                {
                    packetLoss = networkSession.SessionProperties[0].Value;
                    NetworkSettings.framesBetweenPackets = networkSession.SessionProperties[1].Value;
                    latency = networkSession.SessionProperties[2].Value;
                    // Smoothing stays on when slot 3 is unset or nonzero; only an explicit 0 turns
                    // it off.
                    NetworkSettings.enableSmoothing = (networkSession.SessionProperties[3].GetValueOrDefault() != 0 || networkSession.SessionProperties[3] == null);
                }
            }

            // Applied on both host and other players, so every session runs with the host's
            // latency and loss.
            networkSession.SimulatedLatency = TimeSpan.FromMilliseconds(latency);
            networkSession.SimulatedPacketLoss = packetLoss / 100f;
      }
        #endregion
        #region Draw Network Information
        /// <summary>
        /// This method is for drawing the network information that was happening in the network session involving
        /// bytes and kilobytes that was sent and received.
        /// </summary>
        /// <param name="gameTime">The gameTime is for grabbing game clock time informatio</param>
        /// <param name="spriteBatch">The spriteBatch is used for drawing</param>
        public void DrawNetworkInformation(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Milliseconds is only the millisecond part of the frame time, so a 16.7 ms frame adds
            // 16.
            elapsed += gameTime.ElapsedGameTime.Milliseconds;

            if (elapsed >= 1000)
            {
                // Once per accumulated second, the current per second rate in whole KB is added to
                // a running total. Integer division means 1500 bytes/s counts as 1.
                totalKiloBytesPerSecondReceived += networkSession.BytesPerSecondReceived / 1024;
                totalKiloBytesPerSecondSent += networkSession.BytesPerSecondSent / 1024;
                // Subtracting instead of zeroing carries leftover milliseconds into the next
                // second.
                elapsed -= 1000;
            }

            string text = "Players: " + networkSession.AllGamers.Count +
                          " Host: " + networkSession.IsHost + "\n";
            text += String.Format("Receive: {0} ({1}) kb/s\n", networkSession.BytesPerSecondReceived / 1024, totalKiloBytesPerSecondReceived);
            text += String.Format("Send: {0} ({1}) kb/s\n", networkSession.BytesPerSecondSent / 1024, totalKiloBytesPerSecondSent);
            // The black copy one pixel down and right acts as a shadow behind the white text.
            spriteBatch.DrawString(font, text, new Vector2(21, 301), Color.Black);
            spriteBatch.DrawString(font, text, new Vector2(20, 300), Color.White);
        }
        #endregion
        #region Draw Option Information
        /// <summary>
        /// This method is for drawing the options information that shows the network latency, how much lag the network can,
        /// cause in a network session on the opponent.
        /// </summary>
        /// <param name="spriteBatch">The spriteBatch is used for drawing</param>
        public void DrawOptions(SpriteBatch spriteBatch)
        {
            // Reads the values applied to the session rather than the fields, so this shows what
            // is actually in effect.
            string latencyText = String.Format("Latency [u]: {0}ms", networkSession.SimulatedLatency.TotalMilliseconds);
            string lossText = String.Format("Loss [l]: {0}%", networkSession.SimulatedPacketLoss * 100);
            // Assumes 60 updates per second: 1 frame gives 60/s, 2 gives 30/s, 3 gives 20/s. A
            // value of 0 would divide by zero.
            string sendText = String.Format("Send [r]: {0}/s", 60 / NetworkSettings.framesBetweenPackets);
            string smoothingText = String.Format("Smoothing [d]: {0}", NetworkSettings.enableSmoothing ? "on" : "off");
            string text = latencyText + "\n" + lossText + "\n" + sendText + "\n" + smoothingText + "\n";
            spriteBatch.DrawString(font, text, new Vector2(21, 381), Color.Black);
            spriteBatch.DrawString(font, text, new Vector2(20, 380), Color.White);
        }
        #endregion
    }
    #endregion
}
