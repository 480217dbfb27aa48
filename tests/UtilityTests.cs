/*
 * Opens the debug console with the tilde key and types into it as keys and text: help lists the
 * commands, an unknown one is answered, and show_fps switches the frame-rate overlay on and off.
 */
using Xunit;

namespace AvatarKarate.Tests
{
    /// <summary>
    /// UtilityLib as the program uses it: the debug console and the frame-rate overlay.
    /// </summary>
    public class UtilityTests
    {
        /// <summary>The console's chatpad map is German: the underscore is Shift and the OemQuestion key.</summary>
        internal static readonly string[] ShowFps = { "text show", "key LeftShift+OemQuestion", "text fps", "key Enter" };

        [Fact]
        public void TheConsoleRunsATypedCommandAndAnswersAnUnknownOne()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.Type("key OemTilde", "text help", "key Enter");
                Assert.True(harness.Shows("\"# \""), "the tilde key opens the console");
                foreach (string command in new[] { "help", "history", "clear", "quit", "show_fps", "show_gc", "show_mem", "show_safearea", "show_svn" })
                {
                    Assert.True(harness.Shows("text \"" + command + "\""), command);
                }
                harness.Type("text nonsense", "key Enter");
                Assert.True(harness.Shows("unknown command: 'nonsense'"));
                harness.Type("text show", "key LeftShift+OemQuestion", "text svn", "key Enter");
                // show_svn is typed with the same Shift and OemQuestion underscore as ShowFps.
                Assert.True(harness.Shows("text \"-1\""), "no product text in this build");
            }
        }

        [Fact]
        public void AConsoleCommandTogglesTheFrameRateOverlay()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.Type("key OemTilde");
                harness.Type(ShowFps);
                Assert.True(harness.Shows("\"FPS: 60\" at (70, 20)"));
                // Running the same command a second time turns the overlay off again.
                harness.Type(ShowFps);
                // The overlay is drawn as text at (70, 20), so nothing drawn there means it is
                // off.
                Assert.False(harness.Shows("at (70, 20)"));
            }
        }
    }
}
