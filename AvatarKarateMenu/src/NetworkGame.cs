/*
 * Runs the networking of an avatar karate match over an XNA NetworkSession with the host as the
 * hub: each client sends its local players' state to the host only, and the host updates every
 * player and broadcasts all of their states in one packet. Update drives each frame: it handles
 * local input, decides whether this frame may send, drains every local gamer's incoming packets,
 * then runs the host or client update. The session event handlers attach a NetworkPlayer to each
 * gamer's Tag, which every other method reads back. Every packet starts with a PacketTypes byte,
 * and each reader must consume fields in exactly the order the matching writer wrote them.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using AvatarKarateGame;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// Disposing closes the packet reader and writer; the session itself is left open.
    /// </summary>
    public class NetworkGame : IDisposable {
        
        //network
        NetworkSession networkSession;
        /// <summary>
        /// One writer is reused for every outgoing packet; each SendData call sends its contents
        /// and leaves it empty, so a packet is always written and sent in one step before the next
        /// one begins.
        /// </summary>
        PacketWriter packetWriter;
        /// <summary>
        /// Shared by both read loops; each ReceiveData refills it with the next packet, so anything
        /// left unread in the previous packet is dropped.
        /// </summary>
        PacketReader packetReader;
        string errorMessage;
        float elapsedTime;
        int networkPlayerIndex;
        /// <summary>
        /// Counts frames since the last state packet and is compared with
        /// NetworkSettings.framesBetweenPackets in Update.
        /// </summary>
        int framesSinceLastSend;
        bool sendPacketThisFrame;
        /// <summary>
        /// False until SendGamersToNetwork finds nothing left to send; the host sends no
        /// player-state packets before it turns true.
        /// </summary>
        bool allDataSent;
        /// <summary>
        /// Reset to true at the start of every Update, so at most one power-up packet is applied
        /// per frame however many local gamers receive one.
        /// </summary>
        bool readClientDataOnce;
        /// <summary>
        /// Becomes true when the host's game-play settings arrive; until then a client reads
        /// incoming states only to skip past them.
        /// </summary>
        bool gameStart = false;

        /// <summary>
        /// Opens the packet writer and reader and picks the send rate. framesBetweenPackets is a
        /// static shared setting, so the value chosen here stays for later games; a session type
        /// other than the three tested keeps whatever value it held before, 3 at start.
        /// </summary>
        public NetworkGame( SpriteBatch spriteBatch, NetworkSession networkSession ) {
            this.networkSession = networkSession;
            allDataSent = false;
            elapsedTime = 0;
            framesSinceLastSend = 0;
            sendPacketThisFrame = false;
            if ( packetReader != null ) {
                packetReader.Close();
                packetReader = null;
            }
            if ( packetWriter != null ) {
                packetWriter.Close();
                packetWriter = null;
            }
            packetWriter = new PacketWriter();
            packetReader = new PacketReader();
            
            // assuming LAN game
            if ( networkSession.SessionType == NetworkSessionType.SystemLink ) {
                NetworkSettings.framesBetweenPackets = 1;
            } else if ( networkSession.SessionType == NetworkSessionType.PlayerMatch || networkSession.SessionType == NetworkSessionType.Ranked ) {
                    // default for live games
                    NetworkSettings.framesBetweenPackets = 2;
                }
        }

        public void Update( GameTime gameTime ) {
            // Adds the millisecond part of each frame's elapsed time to a running total.
            elapsedTime += gameTime.ElapsedGameTime.Milliseconds;

            // Input runs before the session check, but ProcessInput itself does nothing without a
            // session.
            ProcessInput(gameTime);

            sendPacketThisFrame = false;
            // With framesBetweenPackets at 2: the first frame raises the count to 1 and sends
            // nothing, the second raises it to 2, sets sendPacketThisFrame and resets it to 0, so
            // one packet goes out every second frame; at 1 every frame sends.
            framesSinceLastSend++;
            if ( framesSinceLastSend >= NetworkSettings.framesBetweenPackets ) {
                sendPacketThisFrame = true;
                framesSinceLastSend = 0;
            }

            // if there's no network, we're done
            if ( networkSession == null )
                return;

            readClientDataOnce = true;
            // The packets of every local gamer are read, but the players are updated and sent
            // once per frame for the whole machine.
            foreach ( LocalNetworkGamer gamer in networkSession.LocalGamers ) {
                // The host reads clients' input, a client reads the host's states; both queues are
                // drained before the players are updated below.
                if ( networkSession.IsHost ) {
                    ServerReadInputFromClients( gamer );
                } else {
                    ClientReadGameStateFromServer( gamer );
                }
            }
            if ( networkSession.IsHost ) {
                UpdateServer(elapsedTime);
            } else {
                UpdateClient(elapsedTime);
            }
        }

        void UpdateLocalPlayer( NetworkPlayer player, float elapsedTime, bool isLocal  ) {
            player.Update();
        }

        // Read updates from all of the clients, and send an update to them all back with the Server data
        void UpdateServer( float elapsedTime ) {
            // update on the server
            foreach ( NetworkGamer gamer in networkSession.AllGamers ) {
                // Tag holds the NetworkPlayer set by GamerJoinedEventHandler.
                NetworkPlayer p = gamer.Tag as NetworkPlayer;
                UpdateLocalPlayer( p, elapsedTime, gamer.IsLocal );
            }

            // send initial picture and avatar data
            if ( !allDataSent ) {
                // Runs on each host frame until allDataSent turns true.
                SendGamersToNetwork();
            }

            // send power up, if needed
            if (GlobalSettings.AvatarKarate.powerUpManager.PowerUpsToSend())
            {
                // Sent at once in a packet of its own, as clients read nothing after the power-ups.
                packetWriter.Write((byte)NetworkSettings.PacketTypes.PowerUpSpawnData);
                GlobalSettings.AvatarKarate.powerUpManager.WritePowerUpToNetwork( packetWriter );
                // Sent from the first local gamer with no recipient, so it reaches every gamer in
                // the session.
                networkSession.LocalGamers[0].SendData( packetWriter, SendDataOptions.InOrder );
            }

            if ( allDataSent && sendPacketThisFrame ) {
                // States follow in AllGamers order with no gamer index; clients read them back in
                // their own AllGamers order, so both lists must hold the same gamers in the same
                // order.
                packetWriter.Write( (byte) NetworkSettings.PacketTypes.PlayerDataServerPacket );

                // write states in sequence        
                foreach ( NetworkGamer gamer in networkSession.AllGamers ) {
                    NetworkPlayer p = gamer.Tag as NetworkPlayer;
                    p.WriteState(packetWriter);
                }

                LocalNetworkGamer lg = networkSession.Host as LocalNetworkGamer;
                // The cast holds because UpdateServer only runs on the host's machine. SendData
                // without a recipient goes to every gamer in the session.
                lg.SendData( packetWriter, SendDataOptions.InOrder );
            }
        }

        // read the updates from the server
        void ServerReadInputFromClients( LocalNetworkGamer gamer ) {
            // Process incoming packets, reading from every LocalNetworkGamer we have
            while ( gamer.IsDataAvailable ) {
                NetworkGamer sender;
                gamer.ReceiveData(packetReader, out sender);

                // Packets from a local sender are this machine's own broadcasts coming back and
                // are skipped.
                if ( !sender.IsLocal ) {
                    NetworkPlayer player = sender.Tag as NetworkPlayer;

                    // Each case must read the rest of the packet in the order its sender wrote it;
                    // unknown types are ignored.
                    NetworkSettings.PacketTypes packetType = (NetworkSettings.PacketTypes)packetReader.ReadByte();
                    switch( packetType ) {
                        case NetworkSettings.PacketTypes.PlayerData: // update state data
                            // The true flag applies the state to the sender's player.
                            player.ReadState( packetReader, true );
                            break;
                        case NetworkSettings.PacketTypes.SetupData:
                            // A client's setup packet carries its player index, gamer picture and
                            // avatar description.
                            ReadGamersFromNetwork();
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        void UpdateClient( float elapsedTime ) {
            // update on the client
            foreach ( NetworkGamer gamer in networkSession.AllGamers ) {
                NetworkPlayer p = gamer.Tag as NetworkPlayer;
                UpdateLocalPlayer( p, elapsedTime, gamer.IsLocal );

                // Send local data out to the network, using in-order packets. It doesn't
                // matter if we occasionally miss a packet, because rapid updates will keep flowing.
                if ( gamer.IsLocal && sendPacketThisFrame ) {
                    // The cast holds because only local gamers reach this branch.
                    LocalNetworkGamer localGamer = gamer as LocalNetworkGamer;
                    // write states in sequence
                    packetWriter.Write( (byte) NetworkSettings.PacketTypes.PlayerData );
                    p.WriteState(packetWriter);
                    // Each local gamer sends its own PlayerData packet, addressed to the host
                    // only.
                    localGamer.SendData(packetWriter, SendDataOptions.InOrder, networkSession.Host);
                }
            }
        }

        void ClientReadGameStateFromServer( LocalNetworkGamer gamer ) {
            while ( gamer.IsDataAvailable ) {
                NetworkGamer sender;
                gamer.ReceiveData(packetReader, out sender);
                if ( !sender.IsLocal ) {
                    // PlayerData and PlayerDataServerPacket are both read as the host's full list
                    // of states.
                    NetworkSettings.PacketTypes packetType = ( NetworkSettings.PacketTypes ) packetReader.ReadByte();
                    switch ( packetType ) {
                        case NetworkSettings.PacketTypes.PlayerData:
                        case NetworkSettings.PacketTypes.PlayerDataServerPacket:
                            // A state is read for every gamer even when it is not applied, so the
                            // reader moves past it and the next gamer's state starts at the right
                            // place.
                            foreach ( NetworkGamer g in networkSession.AllGamers ) {
                                NetworkPlayer p = g.Tag as NetworkPlayer;
                                // read all states in sequence
                                if ( gameStart ) {
                                    if ( !g.IsLocal ) {
                                        // Only remote players take the host's state; the read for
                                        // the local player is discarded so it keeps its own state.
                                        p.ReadState(packetReader, true);
                                    } else {
                                        // read data but don't apply to self
                                        p.ReadState(packetReader, false);
                                    }
                                } else {
                                    // read data but don't apply, game hasn't started
                                    p.ReadState( packetReader, false );
                                }
                            }
                            break;
                        case NetworkSettings.PacketTypes.SetupData:
                            ReadGamersFromNetwork();
                            break;

                        case NetworkSettings.PacketTypes.GamePlaySettings:

                            // Set before the settings are read so that later state packets are
                            // applied.
                            gameStart = true;

                            // Fields are read in the order networkSession_GameStarted writes them:
                            // scene, rounds, knockouts and time limit as bytes, then the power-up
                            // flag.
                            AvatarKarateGame.Settings.Scene = (SceneEnum)(packetReader.ReadByte());
                            AvatarKarateGame.Settings.numberOfRounds = packetReader.ReadByte();
                            AvatarKarateGame.Settings.numberOfKnockouts = packetReader.ReadByte();
                            AvatarKarateGame.Settings.timeLimit = packetReader.ReadByte();
                            AvatarKarateGame.Settings.UsePowerUps = packetReader.ReadBoolean();

                            GlobalSettings.AvatarKarate.gamePlay.RefreshGuiDisplay();

                            break;


                        case NetworkSettings.PacketTypes.PowerUpSpawnData:

                            // one packet
                            if (readClientDataOnce)
                            {
                                // A second power-up packet in the same frame is received but its
                                // contents are not read.
                                readClientDataOnce = false;
                                GlobalSettings.AvatarKarate.powerUpManager.ReadPowerUpFromNetwork( packetReader );
                            }
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        // reads gamer picture and avatar data
        public void ReadGamersFromNetwork() {
            // Reads the index written by SendGamersToNetwork; an index outside AllGamers ends the
            // read and the rest of the packet is skipped.
            networkPlayerIndex = packetReader.ReadInt32();
            if ( networkPlayerIndex < 0 || networkPlayerIndex >= networkSession.AllGamers.Count ) {
                return;
            }
            NetworkGamer g = networkSession.AllGamers[ networkPlayerIndex ];
            NetworkPlayer p = g.Tag as NetworkPlayer;
            
            // Remote player data is applied only the first time and later copies are left unread;
            // local player data is read but not applied, with -1 passed in place of an index.
            if ( !g.IsLocal ) {
                if ( !p.initialDataReceived ) {
                    // can't guaranteed the order of the received players, so always read all
                    p.ReadGamerPicture( packetReader, true, networkPlayerIndex );
                    p.ReadAvatarDescription( packetReader, true );
                }
            } else {
                p.ReadGamerPicture( packetReader, false, -1 );
                p.ReadAvatarDescription( packetReader, false );
            }
        }

        // send over Gamer pictures and avatar information at beginning of play
        public void SendGamersToNetwork() {
            // allDataSent is reset for each local gamer, so after the loop it holds the result for
            // the last one: true only when that gamer has no setup data waiting, either because
            // none was received yet or because it was already sent.
            foreach ( LocalNetworkGamer g in networkSession.LocalGamers ) {
                NetworkPlayer p = g.Tag as NetworkPlayer;
                
                // initial data still needs to be sent
                allDataSent = false;
                // Sends once the player's picture and avatar description are available and before
                // they are marked sent; the packet goes to every gamer in the session.
                if ( p.initialDataReceived && !p.initialDataSent ) {
                    packetWriter.Write( ( byte ) NetworkSettings.PacketTypes.SetupData );

                    packetWriter.Write( p.networkIndex );
                    p.WriteGamerPicture( packetWriter );
                    p.WriteAvatarDescription( packetWriter );
                    networkSession.LocalGamers[0].SendData( packetWriter, SendDataOptions.InOrder );
                } else {
                    allDataSent = true;
                }
            }
        }

        public void GamerJoinedEventHandler(object sender, GamerJoinedEventArgs e)
        {
            // The index is the gamer's position in AllGamers when joining, and the count is the
            // number of gamers at that moment.
            int index = networkSession.AllGamers.IndexOf(e.Gamer);
            NetworkPlayer player = new NetworkPlayer(e.Gamer.Gamertag, index, e.Gamer.IsLocal, e.Gamer.IsHost, networkSession.AllGamers.Count);
            // Every other method casts Tag back to NetworkPlayer, so this must run for each gamer
            // before the first update.
            e.Gamer.Tag = player;
        }

        public void GamerLeftEventHandler(object sender, GamerLeftEventArgs e)
        {
            // hide avatar
            NetworkPlayer p = e.Gamer.Tag as NetworkPlayer;
            p.RemoveAvatar();

            // Only the host ends a game in progress; ending it raises the session's GameEnded
            // event.
            if ( networkSession.IsHost && networkSession.SessionState == NetworkSessionState.Playing ) {
                networkSession.EndGame();
            }
        }

        public void networkSession_GameStarted(object sender, GameStartedEventArgs e)
        {
            if (networkSession != null)
            {
                // Each gamer in the session becomes one avatar.
                AvatarKarateGame.Settings.AvatarAmount = networkSession.AllGamers.Count;

                if (networkSession.IsHost)
                {
                    // The host sends the match settings once, in the byte order the client's
                    // GamePlaySettings case reads them; a client answers with its setup data
                    // instead.
                    packetWriter.Write((byte)NetworkSettings.PacketTypes.GamePlaySettings);

                    // write these here for simple network implementation.  
                    packetWriter.Write((byte)AvatarKarateGame.Settings.Scene);
                    packetWriter.Write((byte)AvatarKarateGame.Settings.numberOfRounds);
                    packetWriter.Write((byte)AvatarKarateGame.Settings.numberOfKnockouts);
                    packetWriter.Write((byte)AvatarKarateGame.Settings.timeLimit);
                    packetWriter.Write(AvatarKarateGame.Settings.UsePowerUps);

                    networkSession.LocalGamers[0].SendData(packetWriter, SendDataOptions.InOrder);

                }
                else
                {
                    SendGamersToNetwork();
                }
            }
        }

        public void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            // Keeps the end reason as text.
            errorMessage = e.EndReason.ToString();

            if (networkSession != null)
            {
                // After this the session is null, so Update stops after input handling and
                // ProcessInput does nothing.
                networkSession.Dispose();
                networkSession = null;
            }
        }

        public void GameEndedEventHandler(object sender, GameEndedEventArgs e)
        {
            foreach ( NetworkGamer gamer in networkSession.AllGamers ) {
                NetworkPlayer p = gamer.Tag as NetworkPlayer;
                p.ResetNetworkValues();
            }
        }

        public void Draw(GameTime gameTime)
        {
            // just a stub - everything is still in AvatarKarateGame.cs
        }

        


        /// <summary>
        /// Handles user input during the game.
        /// </summary>
        public void ProcessInput(GameTime gameTime)
        {

            if (networkSession != null)
            {
                for (int playerIndex = 0; playerIndex < GlobalSettings.AvatarKarate.avatarList.Count; playerIndex++)
                {
                    // Only avatars not driven by the network take local input; while the game is
                    // paused, counting down or over, their input is reset instead so nothing held
                    // carries through.
                    if (!GlobalSettings.AvatarKarate.avatarList[playerIndex].networkPlayer)
                    {
                        if (!GlobalSettings.IsNetworkGamePaused && !GamePlay.ShowCountDown && !GamePlay.IsGameOver)
                        {
                            GlobalSettings.AvatarKarate.avatarList[playerIndex].AvatarInput.Update(gameTime);
                        }
                        else
                        {
                            GlobalSettings.AvatarKarate.avatarList[playerIndex].AvatarInput.ResetInput();
                        }
                    }
                    // Movement runs for every avatar, networked ones included, until the game is
                    // over.
                    if (!GamePlay.IsGameOver)
                    {
                        GlobalSettings.AvatarKarate.avatarList[playerIndex].AvatarMovement.Update(gameTime);                        
                    }
                }
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        protected virtual void Dispose( bool disposing ) {
            if ( disposing ) {
                // The writer is flushed before it is closed.
                lock ( this ) {
                    if ( packetReader != null ) {
                        packetReader.Close();
                        packetReader = null;
                    }
                    if ( packetWriter != null ) {
                        packetWriter.Flush();
                        packetWriter.Close();
                        packetWriter = null;
                    }
                }
            }
        }

        #endregion IDisposable Members
    }
}
