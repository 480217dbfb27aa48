/*
 * These tests start the game through GameHarness, type key and text commands at it, and check the
 * lines logged for the last drawn screen (ScreenLog.Current) or printed by the host (HostOutput).
 * The last test instead runs the program's real entry point on its own thread and feeds it input
 * with TypedInput. It needs a fresh host from ResetHost and a thread-safe read of
 * HostOutput.Lines. It also sets static settings and handlers that each test must undo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarKarate.Tests
{
    /// <summary>
    /// The debug console over the game, the overlays from the program's settings, and the crash screen.
    /// </summary>
    public class ConsoleTests
    {
        [Fact]
        public void TheConsoleOpensOverTheMenusAndQuitEndsTheGame()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                harness.Type("key OemTilde");
                List<string> screen = ScreenLog.Current;
                // Later lines in the screen log are drawn later, so the "# " prompt line must come
                // after the last line holding the menu's "quit" entry for the console to lie over
                // the menu.
                Assert.True(screen.FindIndex(line => line.StartsWith("text \"# \"")) > screen.FindLastIndex(line => line.Contains("\"quit\"")),
                    "the console is drawn after the main menu");
                harness.Type("text quit", "key Enter");
                Assert.True(harness.Game.IsExiting);
            }
        }

        [Fact]
        public void AnEmptyLineRunsNothingHistoryNumbersTheLinesAndClearEmptiesTheConsole()
        {
            using (GameHarness harness = new GameHarness())
            {
                // The chatpad map swaps Z and Y, so the y of history is the Z key.
                harness.Type("key OemTilde", "text clear", "key Enter", "key Enter", "text histor", "key Z", "key Enter");
                // The Enter right after clear's Enter has an empty line. The history holds only
                // clear and history, numbered 0 and 1, so the empty line was neither recorded nor
                // reported as an unknown command.
                Assert.True(harness.Shows("\"0: clear\"") && harness.Shows("\"1: history\""));
                Assert.False(harness.Shows("unknown command"));
                harness.Type("text clear", "key Enter");
                Assert.False(harness.Shows("history"));
                // Up goes back through clear, history, clear; Down then comes forward to history.
                harness.Type("key Up", "key Up", "key Up", "key Down");
                Assert.True(harness.Shows("text \"history\""));
            }
        }

        [Fact]
        public void TheOverlaysStartAsTheProgramsSettingsSay()
        {
            // Settings is static and shared by every test, so the finally block puts showSafeArea
            // back whatever the assertions do.
            AvatarKarateLoad.Settings.showSafeArea = true;
            try
            {
                using (GameHarness harness = new GameHarness())
                {
                    harness.Game.Tick();
                    Assert.Equal(8, ScreenLog.Current.Count(line => line == "texture Texture2D"));
                    // The three readouts are recognised by the positions they would be drawn at,
                    // not by their text.
                    foreach (string readout in new[] { "at (70, 20)", "at (100, 20)", "at (130, 20)" })
                    {
                        Assert.False(harness.Shows(readout), "frame rate, GC and memory stay off: " + readout);
                    }
                }
            }
            finally
            {
                AvatarKarateLoad.Settings.showSafeArea = false;
            }
        }

        [Fact]
        public void AnExceptionEscapingTheGameShowsTheCrashScreenAndBackExits()
        {
            // The entry point builds its own game on the host, so the host is reset before the
            // program thread starts.
            GameHarness.ResetHost();
            Exception escaped = null;
            // The program's Main runs on its own thread and does not return until the game exits.
            // Meanwhile the test feeds input from this thread and watches the output.
            Thread program = new Thread(delegate()
            {
                try
                {
                    typeof(AvatarKarateLoad.AvatarKarateLoad).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
                }
                catch (Exception e)
                {
                    // Kept so the test can assert that nothing escaped Main: the crash screen must
                    // catch the fault itself.
                    escaped = e;
                }
            });
            // A background thread cannot keep the test process alive if the program never exits.
            program.IsBackground = true;
            // The handler throws inside the game when a gamer signs in, so the fault starts within
            // the game's own code.
            EventHandler<SignedInEventArgs> fault = delegate { throw new InvalidOperationException("a fault in the game"); };
            SignedInGamer.SignedIn += fault;
            try
            {
                // Queued before the start, so pad 2 signs in once the program runs and raises
                // SignedIn.
                TypedInput.Feed("signin 2");
                program.Start();
                // The wait also stops if the thread has died, so a program that ends early fails
                // quickly instead of spinning for the full 20 seconds.
                Assert.True(SpinWait.SpinUntil(() => Printed("Exception: a fault in the game") || !program.IsAlive, 20000));
                Assert.True(Printed("Press Back to Exit"));
            }
            finally
            {
                // SignedIn is static, so the handler is removed here or it would throw in later
                // tests. Back is fed even when an assertion failed, so the program thread can
                // still leave the crash screen.
                SignedInGamer.SignedIn -= fault;
                TypedInput.Feed("Back");
            }
            Assert.True(program.Join(20000), "Back exits");
            Assert.Null(escaped);
        }

        static bool Printed(string text)
        {
            // The program thread writes to HostOutput.Lines while this reads it, so the same list
            // is locked.
            lock (HostOutput.Lines)
            {
                return HostOutput.Lines.Any(line => line.Contains(text));
            }
        }
    }
}
