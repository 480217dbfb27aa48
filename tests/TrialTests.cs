/*
 * Runs the game as a trial, and once as the full game, and checks what the trial gates: quit goes
 * straight to the purchase screen, the purchase entries leave the main and pause menus after
 * Guide.SetPurchased, and a nag screen interrupts a trial match after about 60 seconds. Screens
 * are detected by type name through the game's ScreenManager, and text through what the harness
 * shows and prints.
 */
using System.Linq;
using AvatarKarateMenu;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace AvatarKarate.Tests
{
    /// <summary>
    /// The trial as the program runs it (purchase entries, nag and purchase screens), what a test's purchase changes, quit and tell a friend.
    /// </summary>
    public class TrialTests
    {
        static bool Has(GameHarness harness, string screen)
        {
            // Single throws unless exactly one ScreenManager is among the components; screens are
            // matched by type name, so renaming a screen class makes these checks fail.
            return harness.Game.Components.OfType<ScreenManager>().Single().GetScreens().Any(s => s.GetType().Name == screen);
        }

        /// <summary>From the main menu into a single player match, until its screen is there.</summary>
        static void ToMatch(GameHarness harness)
        {
            harness.Type("A");
            Assert.True(harness.RunUntil(() => harness.Shows("Start Game")));
            harness.Type("Down", "Down", "A");
            Assert.True(harness.RunUntil(() => Has(harness, "GameplayScreen")), "the match starts");
        }

        [Fact]
        public void TheTrialsQuitShowsThePurchaseScreenWhoseXEndsTheProgram()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                // Up from the first entry wraps to the last one, quit.
                harness.Type("Up", "A");
                Assert.True(harness.RunUntil(() => harness.Shows("to quit")), "quit shows the purchase screen at once with its buttons");
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Printed("guide: marketplace")));
                Assert.False(harness.Game.IsExiting);
                // X is sent only after the marketplace guide call and a wait step; until then
                // IsExiting stays false.
                harness.Type("wait 2", "X");
                Assert.True(harness.Game.IsExiting, "X ends the program");
            }
        }

        [Fact]
        public void InTheFullGameQuitAsksFirstThenEndsTheProgram()
        {
            using (GameHarness harness = new GameHarness(true))
            {
                harness.ToMainMenu();
                // The quotes make the match hit a menu entry's exact text and not screen text such
                // as "to purchase or".
                Assert.False(harness.Shows("\"purchase\""));
                harness.Type("Up", "A");
                Assert.True(harness.RunUntil(() => harness.Shows(Resources.ConfirmQuitGame)));
                Assert.False(harness.Game.IsExiting);
                harness.Type("A");
                Assert.True(harness.Game.IsExiting);
            }
        }

        [Fact]
        public void AfterAPurchaseTheMainMenuDropsItsPurchaseEntryAndHighscoresOpensTheTable()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                Assert.True(harness.Shows("\"purchase\""));
                Guide.SetPurchased();
                // SetPurchased changes the state while the menu is open, so the menu has to drop
                // the entry by itself within the run.
                Assert.True(harness.RunUntil(() => !harness.Shows("\"purchase\"")), "the purchase entry goes");
                Assert.True(GlobalSettings.PlayerSettings.OpponentsUnlocked.Count(unlocked => unlocked) == 1, "a new profile's data");
                // With purchase removed below it, Down Down still lands on highscores; the
                // marketplace check confirms the table opened and not the store.
                harness.Type("Down", "Down", "A");
                Assert.True(harness.RunUntil(() => Has(harness, "HighscoreScreen") && harness.Shows("- Empty Slot -")), "highscores opens the table");
                Assert.False(harness.Printed("guide: marketplace"));
            }
        }

        [Fact]
        public void ANagScreenComesAfter60sOfATrialMatchAndThePauseMenuLosesPurchaseOnceBought()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                ToMatch(harness);
                // At 60 frames per second the nag due at 60 s arrives after 3600 frames; the
                // window up to 3800 allows about 3 s of slack, and the limit of 4000 lets the run
                // go past it.
                long start = Microsoft.Xna.Framework.HostOutput.Frame;
                Assert.True(harness.RunUntil(() => Has(harness, "PurchaseGameScreen"), 4000));
                long frames = Microsoft.Xna.Framework.HostOutput.Frame - start;
                Assert.True(frames > 3600 && frames < 3800, frames + " frames");
                // This A comes before the nag's buttons appear, so it must not reach the
                // marketplace.
                harness.Type("A");
                Assert.False(harness.Printed("guide: marketplace"), "no buttons during the first 3 s");
                Assert.True(harness.RunUntil(() => harness.Shows("to purchase or")), "then its buttons show");
                harness.Type("A");
                Assert.True(harness.Printed("guide: marketplace"));
                harness.Type("wait 2", "B");
                Assert.True(harness.RunUntil(() => !Has(harness, "PurchaseGameScreen")), "B returns to the match");

                harness.Type("Start");
                // A trial's pause menu carries its own purchase entry, checked before and after
                // the purchase.
                Assert.True(harness.RunUntil(() => harness.Shows("Resume GAME") && harness.Shows("\"purchase\"")));
                Guide.SetPurchased();
                Assert.True(harness.RunUntil(() => !harness.Shows("\"purchase\"")), "the pause menu drops its purchase entry");
            }
        }

        [Fact]
        public void TellAFriendComposesTheGamesMessage()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                harness.Type("Down", "Down", "Down", "Down", "A");
                // The composed message is checked through the printed output, which must include
                // the game's text about its opponents.
                Assert.True(harness.RunUntil(() => harness.Printed("guide: compose message") && harness.Printed("20 different opponents")));
            }
        }
    }
}
