/*
 * Runs the purchased game against a real folder under the harness storage root, planting or
 * reading the XML files the game keeps in its container. SaveFile builds the container path and
 * creates the folder, so a file can be planted before the game starts. Saved checks a file for a
 * piece of text and can be polled inside RunUntil. The tests cover a first start, reading saved
 * data back, recovering from empty or broken files, storing highscores through the static Settings
 * handover fields, and the controlling pad signing out.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using AvatarKarateGame;
using AvatarKarateMenu;
using Microsoft.Xna.Framework;
using UtilityLib;
using Xunit;

namespace AvatarKarate.Tests
{
    /// <summary>
    /// Profiles, storage and the highscore table in the full game, through MenuSystem and XboxManger as the program runs them.
    /// </summary>
    public class ProfileTests
    {
        /// <summary>The game's container: the title's folder under the storage root, then Utility.ContainerName.</summary>
        static string SaveFile(GameHarness harness, string name)
        {
            string folder = Path.Combine(harness.StorageRoot, "AvatarKarateLoad", Utility.ContainerName);
            // The folder is created here so a test can write a file into it before the game opens
            // storage.
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        static bool Saved(GameHarness harness, string name, string text)
        {
            string file = SaveFile(harness, name);
            // A missing file counts as not yet saved, so the check can be repeated until the game
            // writes it.
            return File.Exists(file) && File.ReadAllText(file).Contains(text);
        }

        [Fact]
        public void TheFirstStartWritesNewSettingsAndHighscores()
        {
            using (GameHarness harness = new GameHarness(true))
            {
                harness.ToMainMenu();
                // New settings start with SFX at level 3, and a new table fills its slots with the
                // empty-slot text.
                Assert.True(harness.RunUntil(() => Saved(harness, "PlayerSettings.xml", "<SFXVolume>3</SFXVolume>")
                    && Saved(harness, "Highscore.xml", "- Empty Slot -")), "new data is written into the container");
                // In new settings only the first opponent is unlocked.
                Assert.Equal(new[] { true, false }, GlobalSettings.PlayerSettings.OpponentsUnlocked.Take(2));
            }
        }

        [Fact]
        public void ALaterStartReadsTheSavedDataBack()
        {
            using (GameHarness harness = new GameHarness(true))
            {
                // The settings are built with the game's own CreateNewPlayerSettings and
                // serialized with XmlSerializer. Only SFX level 5 and opponent 6 then differ from
                // new data.
                PlayerSettings settings = new PlayerSettings();
                settings.CreateNewPlayerSettings();
                settings.SFXVolume = 5;
                settings.OpponentsUnlocked[6] = true;
                using (FileStream stream = File.Create(SaveFile(harness, "PlayerSettings.xml")))
                {
                    new XmlSerializer(typeof(PlayerSettings)).Serialize(stream, settings);
                }
                harness.ToMainMenu();
                // Reaching the main menu loads the file. The SFX level comes back, the current
                // opponent becomes 6, the one unlocked in the file, and no save is requested,
                // because the data was read rather than created.
                Assert.Equal(5, GlobalSettings.PlayerSettings.SFXVolume);
                Assert.Equal(6, Settings.CurrentOpponent);
                Assert.False(GlobalSettings.SavePlayerSettingsRequested);
            }
        }

        [Fact]
        public void AnEmptyOrUnreadableSaveFileGivesNewDataThatIsWrittenAnew()
        {
            using (GameHarness harness = new GameHarness(true))
            {
                // An empty settings file and a highscore file cut off inside an element both fail
                // to load. The game falls back to new data and writes both files again.
                File.WriteAllText(SaveFile(harness, "PlayerSettings.xml"), "");
                File.WriteAllText(SaveFile(harness, "Highscore.xml"), "<Highscore><HighscoreValue>");
                harness.ToMainMenu();
                Assert.True(harness.RunUntil(() => Saved(harness, "PlayerSettings.xml", "<SFXVolume>3</SFXVolume>")
                    && Saved(harness, "Highscore.xml", "- Empty Slot -")));
                // 512 is the first value of the first opponent's table in new data.
                Assert.Equal(512, GlobalSettings.Highscore.HighscoreValue[0][0]);
            }
        }

        [Fact]
        public void AnAcceptedHighscoreIsSavedAndShownBestFirstInTheTable()
        {
            using (GameHarness harness = new GameHarness(true))
            {
                harness.ToMainMenu();
                // Each score is handed over as a won match would hand it over. The loop waits
                // until the game clears StoreHighscore, so one score is handled before the next
                // one is set.
                foreach (int value in new[] { 6727, 5000, 514 })
                {
                    // As GamePlay and GameplayScreen hand over a won match.
                    Settings.HighscoreGamertag = "Score" + value;
                    Settings.HighscoreValue = value;
                    Settings.HighscoreOpponent = 1;
                    Settings.StoreHighscore = true;
                    harness.RunUntil(() => !Settings.StoreHighscore);
                }
                Assert.True(harness.RunUntil(() => Saved(harness, "Highscore.xml", "Score5000")), "the accepted score is saved");
                Assert.False(Saved(harness, "Highscore.xml", "Score514"), "a score that ties the lowest is refused");

                // Down, Down, A opens the table, which starts on opponent 1, the opponent named in
                // the handed-over scores.
                harness.Type("Down", "Down", "A");
                Assert.True(harness.RunUntil(() => harness.Shows(AiManager.aiPlayers[1].name)), "the table opens on the match's opponent");
                // The pattern holds line breaks written as backslash-n, which is the form in which
                // the harness reports drawn text.
                Assert.True(harness.Shows("\\n\\n\\nScore6727\\nScore5000\\n          - Empty Slot -"), "best first");
                Assert.True(harness.Shows("\\n\\n\\n1:07\\n"));
                // Two Lefts from opponent 1 pass 0 and wrap to 19, the last. One Right then wraps
                // to 0, whose table holds none of the stored scores.
                harness.Type("Left", "Left");
                Assert.True(harness.Shows(AiManager.aiPlayers[19].name), "left wraps to the last opponent");
                harness.Type("Right");
                Assert.True(harness.Shows(AiManager.aiPlayers[0].name) && !harness.Shows("Score6727"), "right wraps to the first");
            }
        }

        [Fact]
        public void TheControllingPadsSignoutReturnsToTheTitleWhereAnotherSignedInPadTakesOver()
        {
            using (GameHarness harness = new GameHarness(true))
            {
                harness.ToMainMenu();
                // Gives pad 2 a gamertag before it signs in; signing in replaces it.
                GlobalSettings.playerGamerTags[1] = "Player Two";
                // Signing out the controlling pad sends the game back to the title without
                // offering storage selection to that pad.
                harness.Type("signout 1");
                Assert.True(harness.RunUntil(() => harness.Shows("to start") && !harness.Shows("single player")), "back on the title");
                Assert.False(XboxManger.playerIndexChoosen, "no storage selector for the pad that left");

                harness.Type("signin 2");
                Assert.Equal("Player2", GlobalSettings.playerGamerTags[1]);
                // Start on pad 2 makes it the controlling pad. Its storage then opens and its data
                // loads, with no load request left pending.
                harness.Type("2 Start");
                Assert.True(harness.RunUntil(() => harness.Shows("single player")), "pad 2 reaches the main menu");
                Assert.Equal(Microsoft.Xna.Framework.PlayerIndex.Two, XboxManger.controllingPlayerIndex);
                Assert.True(GlobalSettings.IsStorageDeviceReady && !GlobalSettings.LoadPlayerDataRequested, "its data is loaded");
            }
        }
    }
}
