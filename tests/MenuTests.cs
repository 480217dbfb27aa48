/*
 * These tests drive the screen manager's stack through GameHarness with typed pad input: menu
 * movement and selection, a message box sitting over a menu, the loading screen that replaces all
 * screens, and screens exited with and without removal. Screens lists the type names on the stack
 * in the manager's order, so tests can check what is stacked. A typed command prefixed with "2"
 * comes from pad 2, and only the controlling pad 1 should act.
 */
using System.Linq;
using AvatarKarateMenu;
using Xunit;

namespace AvatarKarate.Tests
{
    /// <summary>
    /// The screen system as the program stacks it: menus, message boxes and the loading screen, driven by typed pad input.
    /// </summary>
    public class MenuTests
    {
        static string[] Screens(GameHarness harness)
        {
            // Single fails the test if the game ever has no ScreenManager or more than one.
            return harness.Game.Components.OfType<ScreenManager>().Single().GetScreens().Select(screen => screen.GetType().Name).ToArray();
        }

        [Fact]
        public void AMenuMovesWithWrapForTheControllingPadAndSelectsItsEntry()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                Assert.True(harness.Shows("texture inititalized"), "the menu is rendered into the game's menu target");
                // The main menu opens on its first entry, so Up wraps to the last entry, quit.
                harness.Type("Up");
                Assert.True(harness.Shows(Resources.MenuEntry_quit_comment), "up from the first entry wraps to the last");
                // Commands starting with "2" come from pad 2, which does not control this menu, so
                // neither Down nor A has any effect.
                harness.Type("2 Down", "2 A");
                Assert.True(harness.Shows(Resources.MenuEntry_quit_comment), "another pad does not move the menu");
                harness.Type("Down");
                Assert.True(harness.Shows(Resources.MenuEntry_singleplayer_comment), "down from the last entry wraps to the first");
                Assert.True(harness.Printed("sound Sound\\menu_move"));

                // This A comes from pad 1 with the cursor back on the single-player entry.
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Shows("Opponent: ")), "select opens the entry's screen");
                harness.Type("B");
                Assert.True(harness.RunUntil(() => !harness.Shows("Opponent: ") && harness.Shows("single player")), "cancel closes it");
                Assert.True(harness.Printed("sound Sound\\menu_leave"));
            }
        }

        [Fact]
        public void AMessageBoxTakesItsPadsAnswerAndRaisesAcceptedOnlyOnSelect()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                // Two Downs reach the highscores entry. In the trial this opens a message box
                // before the marketplace.
                harness.Type("Down", "Down", "A");
                Assert.True(harness.RunUntil(() => harness.Shows(Resources.ConfirmMarketplaceHighscore)), "the trial asks before the marketplace");
                // Up is pad 1's and goes to the box. A is pad 2's and is ignored, so the box stays
                // open.
                harness.Type("Up", "2 A");
                Assert.True(harness.Shows(Resources.ConfirmMarketplaceHighscore), "another pad does not answer");
                Assert.Contains("MessageBoxScreen", Screens(harness));
                harness.Type("B");
                Assert.True(harness.RunUntil(() => !Screens(harness).Contains("MessageBoxScreen")), "cancel closes the box");
                Assert.False(harness.Printed("guide: marketplace"));
                // The entry below is still the highscores entry after Up, so the box took the
                // input and the menu did not move.
                Assert.True(harness.Shows(Resources.MenuEntry_highscores_purchase_comment), "Up went to the box, not the menu below");

                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Shows(Resources.ConfirmMarketplaceHighscore)));
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Printed("guide: marketplace")), "accepting opens the marketplace");
                Assert.True(harness.RunUntil(() => !Screens(harness).Contains("MessageBoxScreen")));
            }
        }

        [Fact]
        public void ALoadingScreenReplacesTheScreensAndAddsItsTargets()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                // A opens single player. Two Downs and A there start a match through the loading
                // screen.
                harness.Type("A", "Down", "Down", "A");
                Assert.True(harness.RunUntil(() => Screens(harness).Contains("GameplayScreen")), "the match screen is added");
                // Only GameplayScreen remains: the loading screen removed every earlier screen and
                // then itself.
                Assert.Equal(new[] { "GameplayScreen" }, Screens(harness));
                Assert.True(harness.Printed("texture Texture\\Menu\\Loading_Animation"));
                Assert.True(harness.RunUntil(() => harness.Shows("Energy_Bar")), "the match is drawn");
            }
        }

        /// <summary>
        /// An empty screen whose transition-off time is set, so instant and fading exits can be
        /// compared.
        /// </summary>
        sealed class KeptScreen : GameScreen
        {
            public KeptScreen(double offSeconds)
            {
                TransitionOffTime = System.TimeSpan.FromSeconds(offSeconds);
            }
        }

        [Fact]
        public void AScreenExitedWithoutRemovalIsFlaggedAndStaysUntilItsRemovalIsAsked()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                ScreenManager manager = harness.Game.Components.OfType<ScreenManager>().Single();
                KeptScreen instant = new KeptScreen(0), fading = new KeptScreen(0.1);
                manager.AddScreen(instant);
                manager.AddScreen(fading);
                // ExitScreen(false) exits without asking for removal. The test checks that the
                // screen is flagged ScreenRemoved yet kept on the stack.
                instant.ExitScreen(false);
                fading.ExitScreen(false);
                // Both exits must be flagged within 60 ticks, the 0.1-second fade included.
                Assert.True(harness.RunUntil(() => instant.ScreenRemoved && fading.ScreenRemoved, 60), "both are flagged");
                // Ten more ticks with no condition show that the flagged screens stay on the stack
                // over time.
                harness.RunUntil(() => false, 10);
                Assert.Contains(instant, manager.GetScreens());
                Assert.Contains(fading, manager.GetScreens());
                fading.ExitScreen(true);
                // ExitScreen(true) asks for removal, and the screen must be gone within 2 ticks.
                Assert.True(harness.RunUntil(() => !manager.GetScreens().Contains(fading), 2), "asked, it is removed");
            }
        }
    }
}
