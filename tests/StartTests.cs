/*
 * Drives the game through GameHarness from the title screen: whichever pad presses Start is signed
 * in and becomes the only pad that moves the main menu, and backing out to the title lets a
 * different pad take over.
 */
using Xunit;

namespace AvatarKarate.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOnTheTitleSignsInThePadThatPressedItAndShowsTheMainMenu()
        {
            using (GameHarness harness = new GameHarness())
            {
                // RunUntil keeps the game running until the condition holds, so each step waits
                // out loading and screen transitions instead of a fixed time.
                Assert.True(harness.RunUntil(() => harness.Printed("sound Sound\\intro")), "the gong plays once the game is loaded");
                Assert.True(harness.RunUntil(() => harness.Shows("to start")));
                // A leading number picks the pad; unprefixed input comes from pad 1, as the Down
                // further on shows.
                harness.Type("2 Start");
                Assert.True(harness.RunUntil(() => harness.Shows("single player")), "the pad that pressed Start is signed in");
                Assert.True(harness.Printed("guide: sign in"));
                foreach (string entry in new[] { "multiplayer", "highscores", "help & options", "Tell a friend", "purchase", "quit" })
                {
                    Assert.True(harness.Shows(entry), entry);
                }
                // The single player and multiplayer help texts show which entry is selected, so
                // they tell whether the menu moved.
                harness.Type("Down");
                Assert.True(harness.Shows(AvatarKarateMenu.Resources.MenuEntry_singleplayer_comment), "pad 1 does not move the menu");
                harness.Type("2 Down");
                Assert.True(harness.Shows(AvatarKarateMenu.Resources.MenuEntry_multiplayer_comment), "pad 2 controls it");
            }
        }

        [Fact]
        public void BackOnTheMainMenuReturnsToTheTitleWhereAnotherPadTakesControl()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                harness.Type("B");
                Assert.True(harness.RunUntil(() => harness.Shows("to start") && !harness.Shows("single player")));
                harness.Type("2 Start");
                Assert.True(harness.RunUntil(() => harness.Shows("single player")));
                Assert.Equal(Microsoft.Xna.Framework.PlayerIndex.Two, AvatarKarateMenu.GlobalSettings.controllingPlayerIndex);
            }
        }
    }
}
