/*
 * Plays whole single-player matches through GameHarness. StartMatch goes from the title to the end
 * of the countdown, KickToTheEnd presses B until the result screen, and Load deserializes a file
 * the game saved. The tests check the computer opponent, the refusal of a locked opponent,
 * unlocking and saving in the full game and in a trial bought mid-game, pausing and quitting, the
 * HUD gamertag, and kick rotation. A test that changes static Settings sets them back before it
 * ends, because later tests read the same statics.
 */
using System;
using System.IO;
using System.Linq;
using AvatarKarateGame;
using AvatarKarateMenu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarKarate.Tests
{
    public class SinglePlayerTests
    {
        /// <summary>Title → main menu → single player → start, until the fight begins.</summary>
        internal static void StartMatch(GameHarness harness, string pad = "1")
        {
            Assert.True(harness.RunUntil(() => harness.Shows("to start")));
            // The pad prefix sends the key from that pad, so the pad that presses Start is the one
            // that drives the menus.
            harness.Type(pad + " Start");
            Assert.True(harness.RunUntil(() => harness.Shows("single player")));
            // The wait lets the main menu settle before A opens single player. Down, Down, A then
            // choose start, all from the same pad.
            harness.Type("wait 60", pad + " A", pad + " Down", pad + " Down", pad + " A");
            Assert.True(harness.RunUntil(() => harness.Shows("Fight!")), "the countdown ends in Fight!");
            // Fight! shows while the countdown is still running. Waiting for ShowCountDown to
            // clear makes sure later keys reach the fighters.
            Assert.True(harness.RunUntil(() => !GamePlay.ShowCountDown));
        }

        /// <summary>Kicks until the match is over and "Press A to Continue" shows.</summary>
        static void KickToTheEnd(GameHarness harness)
        {
            // Presses B once per Type call, at most 300 times, and stops as soon as the continue
            // prompt shows. The assert after the loop fails if the prompt never appeared.
            for (int i = 0; i < 300 && !harness.Shows("to Continue"); i++)
            {
                harness.Type("B");
            }
            Assert.True(harness.Shows("to Continue"));
        }

        static T Load<T>(GameHarness harness, string name)
        {
            // Single requires exactly one file of that name anywhere under the storage root.
            using (Stream stream = File.OpenRead(Directory.GetFiles(harness.StorageRoot, name, SearchOption.AllDirectories).Single()))
            {
                return (T)new System.Xml.Serialization.XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        [Fact]
        public void AMatchAgainstTheComputerIsFoughtToAResultAndLeadsBackToTheSinglePlayerMenu()
        {
            using (GameHarness harness = new GameHarness())
            {
                StartMatch(harness);
                // The computer controls the second of the two avatars.
                Assert.True(Settings.useArtificialIntelligence);
                Assert.Equal(2, GlobalSettings.AvatarKarate.avatarList.Count);
                Assert.True(harness.Shows("Crashtest Dummy"));
                KickToTheEnd(harness);
                Assert.True(harness.Printed("sound sfx_you_win"));
                // The player's avatar sits at index 0, and FinalPlacing 0 is first place.
                Assert.Equal(0, GlobalSettings.AvatarKarate.avatarList[0].AvatarPlayer.FinalPlacing);
                Assert.True(harness.Shows("Texture\\Gui\\YouWinYouLose"));
                harness.Type("A");
                // Trial: the menu moves on to the next opponent the trial unlocks.
                Assert.True(harness.RunUntil(() => harness.Shows("Opponent: Berlin Maryott")));
                Assert.False(Settings.useArtificialIntelligence);
            }
        }

        [Fact]
        public void ALockedOpponentIsRefusedAndTheMatchDoesNotStart()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                // A opens single player, and Right moves to the next opponent, which a new trial
                // profile has locked.
                harness.Type("A", "Right");
                Assert.True(harness.RunUntil(() => harness.Shows("Win matches to unlock opponent")));
                // Start is still attempted. The wait gives the menu time to react before the test
                // checks that only the refusal sound played and no avatars were created.
                harness.Type("Down", "Down", "A", "wait 200");
                Assert.True(harness.Printed("sound Sound\\menu_invalid_selection"));
                Assert.False(Settings.useArtificialIntelligence);
                Assert.Empty(GlobalSettings.AvatarKarate.avatarList);
            }
        }

        [Fact]
        public void InTheFullGameAWinUnlocksTheNextOpponentAndSavesItWithTheHighscore()
        {
            using (GameHarness harness = new GameHarness(purchased: true))
            {
                StartMatch(harness);
                KickToTheEnd(harness);
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Shows("Opponent: Sailor Girl")), "the unlocked opponent is chosen");
                // Saving happens after the result, so the test waits for the highscore file before
                // it reads both files back.
                Assert.True(harness.RunUntil(() => Directory.GetFiles(harness.StorageRoot, "Highscore.xml", SearchOption.AllDirectories).Any()));
                PlayerSettings settings = Load<PlayerSettings>(harness, "PlayerSettings.xml");
                Highscore highscore = Load<Highscore>(harness, "Highscore.xml");
                Assert.True(settings.OpponentsUnlocked[1]);
                // The player's tag is looked up in the first opponent's table, because its slot
                // depends on the values already there.
                int entry = Array.IndexOf(highscore.HighscoreGamertag[0], "Player1");
                Assert.Equal(Settings.HighscoreValue, highscore.HighscoreValue[0][entry]);
            }
        }

        [Fact]
        public void AfterBuyingInTheTrialAWinOverTheFirstOpponentUnlocksTheSecond()
        {
            using (GameHarness harness = new GameHarness())
            {
                StartMatch(harness);
                KickToTheEnd(harness);
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Shows("Opponent: Berlin Maryott")), "the trial's next opponent");
                // Buying while the trial's single player menu is open replaces the trial profile
                // with a full one, whose first opponent is then selected.
                Microsoft.Xna.Framework.GamerServices.Guide.SetPurchased();
                Assert.True(harness.RunUntil(() => harness.Shows("Opponent: Crashtest Dummy")), "the new profile's first opponent");
                harness.Type("Down", "Down", "A");
                // Down, Down, A start that match straight from the single player menu.
                Assert.True(harness.RunUntil(() => !GamePlay.ShowCountDown && Settings.useArtificialIntelligence));
                KickToTheEnd(harness);
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Shows("Opponent: Sailor Girl")), "the second opponent is unlocked");
                Assert.True(harness.RunUntil(() => Directory.GetFiles(harness.StorageRoot, "PlayerSettings.xml", SearchOption.AllDirectories).Any()));
                Assert.True(Load<PlayerSettings>(harness, "PlayerSettings.xml").OpponentsUnlocked[1]);
            }
        }

        [Fact]
        public void PauseStopsTheMatchAndExitReturnsToTheMainMenuWithTheRulesRestored()
        {
            using (GameHarness harness = new GameHarness())
            {
                // Rules other than the defaults are set before the match. The single player match
                // itself runs with 3 rounds, and quitting puts the stored values back.
                Settings.numberOfRounds = 5;
                Settings.AvatarAmountOriginal = Settings.AvatarAmount = 4;
                StartMatch(harness);
                Assert.Equal(3, Settings.numberOfRounds);
                harness.Type("wait 120", "Start");
                Assert.True(harness.RunUntil(() => harness.Shows("Paused")));
                // The computer's position is sampled while paused and compared after the wait, so
                // any movement during the pause would change the translation.
                AvatarMovement computer = GlobalSettings.AvatarKarate.avatarList[1].AvatarMovement;
                Vector3 position = computer.WorldNormalized.Translation;
                harness.Type("wait 200");
                Assert.Equal(position, computer.WorldNormalized.Translation);
                // Three Downs reach the pause menu's quit entry, which asks for confirmation.
                harness.Type("Down", "Down", "Down", "A");
                Assert.True(harness.RunUntil(() => harness.Shows("Do you really want to quit this fight?")));
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Shows("single player") && !harness.Shows("Paused")));
                // After quitting, only the main menu background and the main menu screen remain on
                // the ScreenManager, with no gameplay or pause screen beneath them.
                Assert.Equal(new[] { "MainMenuBackgroundScreen", "MainMenuScreen" },
                    harness.Game.Components.OfType<ScreenManager>().Single().GetScreens().Select(screen => screen.GetType().Name));
                Assert.Equal(5, Settings.numberOfRounds);
                Assert.Equal(4, Settings.AvatarAmount);
                Assert.False(Settings.useArtificialIntelligence);
                // Restores the default static rules for the tests that follow.
                Settings.numberOfRounds = 3;
                Settings.AvatarAmountOriginal = Settings.AvatarAmount = 2;
            }
        }

        [Fact]
        public void TheHudShowsTheGamertagOfTheControllingPad()
        {
            using (GameHarness harness = new GameHarness())
            {
                // Only pad 3 signs in: first in the signed-in list, third by PlayerIndex.
                harness.Type("signin 3");
                StartMatch(harness, "3");
                // Gui.gamerTag[0] must come from PlayerIndex Three, which is index 2 of
                // playerGamerTags.
                Assert.Equal(GlobalSettings.playerGamerTags[2], Gui.gamerTag[0]);
                Assert.True(harness.Shows("\"" + GlobalSettings.playerGamerTags[2] + "\""));
            }
        }

        [Fact]
        public void AHalfRotationKickTurnsHalfAsFarAsAFullOne()
        {
            using (GameHarness harness = new GameHarness())
            {
                StartMatch(harness);
                AvatarMovement movement = GlobalSettings.AvatarKarate.avatarList[0].AvatarMovement;
                // Feeds one typed key, ticks 200 times and returns the largest Y rotation seen.
                // This measures the peak of the turn rather than where it ends.
                Func<string, float> turn = line =>
                {
                    TypedInput.Feed(line);
                    float most = 0f;
                    for (int i = 0; i < 200; i++)
                    {
                        harness.Game.Tick();
                        most = Math.Max(most, movement.GetRotation().Y);
                    }
                    return most;
                };
                // X is the full-rotation kick, and its peak must lie between 1.5π and 2π.
                Assert.InRange(turn("X"), 1.5f * MathHelper.Pi, MathHelper.TwoPi);
                TypedInput.Feed("Y");
                // A Y is fed once without ticking before the measured Y. The half-rotation peak
                // must then lie between π/2 and π.
                Assert.InRange(turn("Y"), 0.5f * MathHelper.Pi, MathHelper.Pi);
            }
        }
    }
}
