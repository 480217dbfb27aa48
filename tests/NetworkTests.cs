/*
 * These tests play System Link through the stub NetworkSession in this process. The game's own
 * session is reached via GlobalSettings.AvatarKarate.networkSession. A second machine is played by
 * a NetworkSession the test creates or joins, using a pad-four profile that is then signed out
 * here. Packets are told apart by their first byte, the PacketTypes value. Received and PowerUps
 * drain the queue they read from, so what one of them consumes is gone for later reads. The order
 * of reads therefore matters.
 */
using System.Collections.Generic;
using System.Linq;
using AvatarKarateGame;
using AvatarKarateMenu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace AvatarKarate.Tests
{
    /// <summary>
    /// Network play (purchased): System Link sessions of the stand-in, in this process. Another machine is played by the
    /// test through the stand-in's NetworkSession with a profile that is not signed in on this one.
    /// </summary>
    public class NetworkTests
    {
        /// <summary>The profile of another machine: signed in there, so not on this one.</summary>
        static SignedInGamer OtherMachineGamer()
        {
            // Signing in on pad four yields a gamer object. Signing it out again means this
            // machine's game does not count it as a local player, while the test keeps the object
            // for session calls.
            SignedInGamer.HostSignIn(PlayerIndex.Four);
            SignedInGamer gamer = SignedInGamer.SignedInGamers[PlayerIndex.Four];
            SignedInGamer.HostSignOut(PlayerIndex.Four);
            return gamer;
        }

        /// <summary>Main menu → multiplayer → System Link → "Create a Session" (or "Find Sessions").</summary>
        static void SystemLink(GameHarness harness, bool find)
        {
            harness.ToMainMenu();
            harness.Type("Down", "A");
            Assert.True(harness.RunUntil(() => harness.Shows("Play Local Multiplayer")));
            harness.Type("Down", "A");
            Assert.True(harness.RunUntil(() => harness.Shows("Create a Session") && harness.Shows("Find Sessions")));
            // Create a Session is already selected, so "wait 1" takes the place of Down and A
            // follows either way.
            harness.Type(find ? "Down" : "wait 1", "A");
        }

        /// <summary>The packet types (first bytes) that have reached the gamer.</summary>
        static List<int> Received(LocalNetworkGamer gamer)
        {
            List<int> types = new List<int>();
            PacketReader reader = new PacketReader();
            NetworkGamer sender;
            // Reads until no data is left, keeping only each packet's type byte. Afterwards the
            // gamer's queue is empty.
            while (gamer.ReceiveData(reader, out sender) > 0)
            {
                types.Add(reader.ReadByte());
            }
            return types;
        }

        /// <summary>The next packet of power-ups that has reached the gamer, read past its type; null when none came.</summary>
        static PacketReader PowerUps(LocalNetworkGamer gamer)
        {
            PacketReader reader = new PacketReader();
            NetworkGamer sender;
            while (gamer.ReceiveData(reader, out sender) > 0)
            {
                // Packets of any other type are read and dropped, so they cannot be looked at
                // again.
                if (reader.ReadByte() == (int)NetworkSettings.PacketTypes.PowerUpSpawnData)
                {
                    return reader;
                }
            }
            return null;
        }

        /// <summary>
        /// Read on each use, because the game's list changes as gamers join and leave.
        /// </summary>
        static List<Avatar> Avatars
        {
            get { return GlobalSettings.AvatarKarate.avatarList; }
        }

        [Fact]
        public void TwoPadsCreateASessionGetReadyFightAndTheHostReturnsToTheLobby()
        {
            using (GameHarness harness = new GameHarness(true))
            {
                // Pad 2 is signed in before creating, so both local pads join the new session.
                harness.Type("signin 2");
                SystemLink(harness, false);
                Assert.True(harness.RunUntil(() => harness.Shows("Player1(host)") && harness.Shows("Player2")), "the lobby");
                // The first A is pad 1's and the second pad 2's, which makes both gamers ready.
                harness.Type("A", "2 A");
                Assert.True(harness.RunUntil(() => harness.Shows("Fight!")), "everyone ready starts the match");
                // Both avatars belong to pads on this machine, so neither is a network player.
                Assert.Equal(new[] { false, false }, Avatars.Select(a => a.networkPlayer));
                harness.Type("Start");
                Assert.True(harness.RunUntil(() => harness.Shows("Return to Lobby")));
                // From the pause menu, two Downs reach Return to Lobby.
                harness.Type("Down", "Down", "A");
                Assert.True(harness.RunUntil(() => harness.Shows("Lobby") && harness.Shows("Player2")), "back in the lobby");
                Assert.Equal(NetworkSessionState.Lobby, GlobalSettings.AvatarKarate.networkSession.SessionState);
            }
        }

        [Fact]
        public void AnotherMachineJoiningIsNoticedGetsTheGameSettingsItsStateMovesItsAvatarAndLeavingRemovesIt()
        {
            using (GameHarness harness = new GameHarness(true))
            {
                // Taken before the session exists, so this profile is signed out by the time the
                // game creates its session.
                SignedInGamer other = OtherMachineGamer();
                SystemLink(harness, false);
                Assert.True(harness.RunUntil(() => harness.Shows("Player1(host)")));
                harness.Type("X");
                Assert.True(harness.RunUntil(() => harness.Shows("Stage: Urban City")), "the host's game settings");
                // Four Downs reach the stage, Right picks the next one, and B closes the settings.
                harness.Type("Down", "Down", "Down", "Down", "Right", "B");
                Assert.True(harness.RunUntil(() => harness.Shows("Lobby") && !harness.Shows("Stage: ")));
                // The test finds sessions as the other profile and joins the first one found, the
                // game's. This gives it its own NetworkSession as the other machine.
                NetworkSession remote = NetworkSession.Join(NetworkSession.EndFind(
                    NetworkSession.BeginFind(NetworkSessionType.SystemLink, new[] { other }, null, null, null))[0]);
                LocalNetworkGamer gamer = remote.LocalGamers[0];
                // Readying before the host presses A lets the host's single A start with everyone
                // ready.
                gamer.IsReady = true;
                Assert.True(harness.RunUntil(() => harness.Shows("Player4 [0 ms]")));
                Assert.True(harness.Shows("Player4 has joined the session"), "the notice of the join");
                Assert.True(harness.RunUntil(() => !harness.Shows("Player4 has joined the session")), "the notice goes away");
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Shows("Fight!")));

                // The host announced the game settings with the stage picked at the start, and then the states of every gamer.
                PacketReader reader = new PacketReader();
                NetworkGamer sender;
                // This first packet is read by hand, before Received drains the rest, because the
                // game settings come first.
                gamer.ReceiveData(reader, out sender);
                Assert.Equal((int)NetworkSettings.PacketTypes.GamePlaySettings, reader.ReadByte());
                Assert.Equal((int)SceneEnum.City_Lights, reader.ReadByte());
                List<int> packets = Received(gamer);
                Assert.Contains((int)NetworkSettings.PacketTypes.PlayerDataServerPacket, packets);

                PacketWriter writer = new PacketWriter();
                writer.Write((byte)NetworkSettings.PacketTypes.PlayerData);
                writer.Write(new Vector3(40, 0, -30));
                writer.Write(Quaternion.Identity);
                writer.Write((byte)AnimationType.Idle);
                // A PlayerData packet carries a type byte, a position, a rotation and an animation
                // byte. Sent to the host, it moves the host's avatar for this gamer.
                gamer.SendData(writer, SendDataOptions.InOrder, remote.Host);
                // The remote gamer's avatar is the only one marked as a network player on the
                // host.
                Avatar avatar = Avatars.Single(a => a.networkPlayer);
                Assert.True(harness.RunUntil(() => avatar.AvatarMovement.TranslationNetwork == new Vector3(40, 0, -30), 60));

                // A power-up that the host spawns comes in a packet of its own: its count, then a position and a type byte each.
                PacketReader powerUps = null;
                Assert.True(harness.RunUntil(() => (powerUps = PowerUps(gamer)) != null), "the host spawns power-ups");
                // The length counts the type byte already read and the count byte, then 13 bytes
                // per power-up: a Vector3 of three 4-byte floats and a type byte. Three power-ups
                // give 2 + 3 × 13 = 41 bytes.
                Assert.Equal(2 + powerUps.ReadByte() * 13, powerUps.Length);

                // Disposing the remote session makes the other machine's gamer leave. The host
                // then ends the match and removes that avatar.
                remote.Dispose();
                Assert.True(harness.RunUntil(() => harness.Shows("Lobby") && harness.Shows("Player4 has left the session")), "a gamer leaving ends the match");
                Assert.DoesNotContain(avatar, Avatars);
            }
        }

        [Fact]
        public void FindsAndJoinsAnotherMachinesSessionAndSendsItsSetupWhenTheHostStarts()
        {
            using (GameHarness harness = new GameHarness(true))
            {
                // The other machine hosts a System Link session for up to 4 gamers with 0 private
                // slots. With only its own gamer in it, the search shows 3 open.
                NetworkSession host = NetworkSession.EndCreate(NetworkSession.BeginCreate(
                    NetworkSessionType.SystemLink, new[] { OtherMachineGamer() }, 4, 0, null, null, null));
                SystemLink(harness, true);
                Assert.True(harness.RunUntil(() => harness.Shows("Player4 (3 open)")), "the session found");
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Shows("Player4(host) [0 ms]") && harness.Shows("Player1")), "the lobby");
                harness.Type("A");
                // AllGamers[1] is this machine's pad 1, after the host's gamer. Its A must have
                // reached the host as ready.
                Assert.True(harness.RunUntil(() => host.AllGamers[1].IsReady));
                host.StartGame();
                Assert.True(harness.RunUntil(() => harness.Shows("Fight!")));
                // When the host starts, the joining game sends its SetupData packet to the host.
                Assert.Contains((int)NetworkSettings.PacketTypes.SetupData, Received(host.LocalGamers[0]));
                Assert.Equal(2, Avatars.Count);

                host.Dispose();
                Assert.True(harness.RunUntil(() => harness.Shows("single player")), "the host ending the session leaves it");
                // After the host ends the session, the game leaves it, clears its session and
                // returns to the main menu.
                Assert.Null(GlobalSettings.AvatarKarate.networkSession);
            }
        }

        [Fact]
        public void TwoPadsOfAJoiningMachineEachSendTheirStateOnceAFrame()
        {
            using (GameHarness harness = new GameHarness(true))
            {
                NetworkSession host = NetworkSession.EndCreate(NetworkSession.BeginCreate(
                    NetworkSessionType.SystemLink, new[] { OtherMachineGamer() }, 4, 0, null, null, null));
                harness.Type("signin 2");
                SystemLink(harness, true);
                Assert.True(harness.RunUntil(() => harness.Shows("Player4 (3 open)")));
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Shows("Player1") && harness.Shows("Player2")), "both pads joined");
                host.StartGame();
                Assert.True(harness.RunUntil(() => harness.Shows("Fight!")));
                // Drains everything sent so far, so the next read holds only what one tick sends.
                Received(host.LocalGamers[0]);
                harness.Game.Tick();
                // One tick sends exactly two packets, both of type 0: one for each of the joining
                // machine's pads.
                Assert.Equal(new[] { 0, 0 }, Received(host.LocalGamers[0]));
            }
        }

        [Fact]
        public void SearchingShowsNoSessionsAndAJoinErrorShowsItsMessage()
        {
            using (GameHarness harness = new GameHarness(true))
            {
                SignedInGamer other = OtherMachineGamer();
                SystemLink(harness, true);
                // No session exists yet, so the search finds none.
                Assert.True(harness.RunUntil(() => harness.Shows("No Sessions Found")));
                harness.Type("B");
                Assert.True(harness.RunUntil(() => harness.Shows("Create a Session")));
                // Created only after backing out, so the next search finds it.
                NetworkSession host = NetworkSession.EndCreate(NetworkSession.BeginCreate(
                    NetworkSessionType.SystemLink, new[] { other }, 4, 0, null, null, null));
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Shows("Player4 (3 open)")));
                // Starting the game takes the session out of the lobby before the game joins, so
                // the join is refused.
                host.StartGame();
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Shows("This session is not in a joinable state.")));
            }
        }

        [Fact]
        public void TheLobbySignsInAPadOpensSettingsForcesTheStartAndTheHostEndsTheSession()
        {
            using (GameHarness harness = new GameHarness(true))
            {
                SystemLink(harness, false);
                Assert.True(harness.RunUntil(() => harness.Shows("Player1(host)")));
                // Y pressed by pad 2 signs it in, and it joins the lobby.
                harness.Type("2 Y");
                Assert.True(harness.RunUntil(() => harness.Shows("Player2")), "Y signs in pad 2, who joins");
                harness.Type("X");
                Assert.True(harness.RunUntil(() => harness.Shows("Rounds: ")), "X opens the game settings");
                harness.Type("B");
                Assert.True(harness.RunUntil(() => harness.Shows("Players: ")));
                // The first A readies pad 1. The second tries to start while pad 2 is not ready,
                // which brings up the question.
                harness.Type("A", "A");
                Assert.True(harness.RunUntil(() => harness.Shows("Only one gamer is currently ready.")));
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Shows("Fight!")), "the forced start");
                Assert.Equal(2, Avatars.Count);
                harness.Type("Start");
                Assert.True(harness.RunUntil(() => harness.Shows("End Session")));
                // From the pause menu, three Downs reach End Session.
                harness.Type("Down", "Down", "Down", "A");
                Assert.True(harness.RunUntil(() => harness.Shows("The current session has ended. Are you sure?")));
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Shows("single player")));
                Assert.Null(GlobalSettings.AvatarKarate.networkSession);
            }
        }
    }
}
