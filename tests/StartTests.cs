using Xunit;

namespace AvatarKarate.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOnTheTitleSignsInAndShowsTheMainMenu()
        {
            using (GameHarness harness = new GameHarness())
            {
                Assert.True(harness.RunUntil(() => harness.Printed("sound Sound\\intro")), "the gong plays once the game is loaded");
                harness.ToMainMenu();
                Assert.True(harness.Printed("guide: sign in"));
                foreach (string entry in new[] { "multiplayer", "highscores", "help & options", "Tell a friend", "purchase", "quit" })
                {
                    Assert.True(harness.Shows(entry), entry);
                }
            }
        }
    }
}
