/*
 * These tests go from the main menu into local multiplayer with pads 1 and 2, play or set up a
 * match, then check the screen log, the static Settings, and game objects reached through
 * GlobalSettings.AvatarKarate. Private fields (the camera, the power-up pool) are read by
 * reflection. ToLocalMultiplayer must run first; StartMatch assumes the cursor it leaves on Player
 * Amount. Y reads a draw position from the last screen, so rankings can be compared top to bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AvatarKarateGame;
using AvatarKarateMenu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace AvatarKarate.Tests
{
    /// <summary>
    /// Main menu → multiplayer → play local multiplayer with two pads, the game settings and power-ups.
    /// </summary>
    public class LocalMultiplayerTests
    {
        /// <summary>From the start to the local multiplayer menu with pads 1 and 2 signed in.</summary>
        static void ToLocalMultiplayer(GameHarness harness)
        {
            harness.ToMainMenu();
            harness.Type("wait 30", "Down", "A");
            Assert.True(harness.RunUntil(() => harness.Shows("Play Local Multiplayer")));
            harness.Type("A");
            Assert.True(harness.RunUntil(() => harness.Shows("Player Amount: 1")));
            // Pad 2 connects; selecting "Player Amount" opens the Guide sign-in, which signs it in.
            harness.Type("2 stick L 0 0 1", "Down", "A");
            Assert.True(harness.RunUntil(() => harness.Shows("Player Amount: 2")), "pad 2 signs in");
        }

        /// <summary>Start Game, then run until the countdown has ended.</summary>
        static void StartMatch(GameHarness harness)
        {
            // ToLocalMultiplayer leaves the cursor on Player Amount, one below Start Game, so Up
            // returns to Start Game.
            harness.Type("Up", "A");
            Assert.True(harness.RunUntil(() => harness.Shows("Fight!")), "the match starts");
            // Waiting for "Fight!" to go away means the inputs that follow land in the fight, not
            // in the countdown.
            Assert.True(harness.RunUntil(() => !harness.Shows("Fight!")));
        }

        /// <summary>Tilts pad 1's left stick toward the target (the stick turns with the camera) until the walker is close.</summary>
        static void WalkUpTo(GameHarness harness, Avatar walker, Avatar target)
        {
            // The stick moves the avatar relative to the camera, so the camera's private rotation
            // is needed to turn a world direction into stick input.
            AvatarKarateGame.Camera camera = (AvatarKarateGame.Camera)typeof(AvatarKarateGame.AvatarKarate)
                .GetField("camera", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GlobalSettings.AvatarKarate);
            // Stops within 60 units of the target, or after 100 steps so a walker that cannot get
            // closer does not loop forever.
            for (int i = 0; i < 100 && Vector3.Distance(walker.AvatarMovement.Position, target.AvatarMovement.Position) > 60; i++)
            {
                // The world direction is turned by the negative camera rotation. With rotation 0
                // and the target straight along -Z, way is (0, 0, -1), typed as stick (0.00,
                // 1.00): full up.
                Vector3 way = Vector3.Transform(Vector3.Normalize(target.AvatarMovement.Position - walker.AvatarMovement.Position),
                    Matrix.CreateRotationY(-camera.Rotation));
                // Invariant formatting keeps a decimal point, not a comma, whatever the test
                // machine's culture.
                harness.Type(FormattableString.Invariant($"stick L {way.X:F2} {-way.Z:F2} 4"));
            }
        }

        /// <summary>The y of the first line drawing the text on the last printed screen.</summary>
        static int Y(string text)
        {
            // The first matching line is taken, so a text drawn twice gives the position of its
            // first draw.
            string line = ScreenLog.Current.First(l => l.StartsWith("text \"" + text + "\""));
            // A logged line ends with its position, as in "at (70, 20)". The last space-separated
            // token "20)" loses its ")" and parses to 20.
            return int.Parse(line.Substring(line.LastIndexOf(' ') + 1).TrimEnd(')'));
        }

        [Fact]
        public void TwoPadsPlayALocalMatchUnderTheChosenRulesToARankingAndBackToTheMenu()
        {
            using (GameHarness harness = new GameHarness(true))
            {
                ToLocalMultiplayer(harness);
                // X on the local multiplayer menu opens the game settings.
                harness.Type("X");
                Assert.True(harness.RunUntil(() => harness.Shows("Rounds: 3") && harness.Shows("Game Settings")));
                // Rounds 3 → no limit, knockouts → 1, time 3 → 1 min, power-ups → off.
                harness.Type("Left", "Left", "Left", "Left", "Down", "Right", "Down", "Left", "Left", "Down", "Left");
                foreach (string entry in new[] { "Rounds: No limit", "Knockouts: 1", "Time Limit: 1 min", "Power-Ups: Off" })
                {
                    Assert.True(harness.Shows(entry), entry);
                }
                harness.Type("B");
                Assert.True(harness.RunUntil(() => harness.Shows("LOCAL MULTIPLAYER") && !harness.Shows("Rounds")));

                StartMatch(harness);
                List<Avatar> avatars = GlobalSettings.AvatarKarate.avatarList;
                // The two avatars start at fixed X positions, 230 for pad 1 and -200 for pad 2.
                Assert.Equal(new[] { 230f, -200f }, avatars.Select(a => a.AvatarMovement.Position.X));
                Assert.True(harness.Shows("Player1") && harness.Shows("Player2") && harness.Shows("00:59"), "gamertags and the clock");
                // The rule announcements come one after another during the match, so each is
                // waited for in turn.
                Assert.True(harness.RunUntil(() => harness.Shows("NO ROUND LIMIT")));
                Assert.True(harness.RunUntil(() => harness.Shows("KNOCKOUT LIMIT IS 1")));

                // Pad 1 walks up to pad 2 and punches until the knockout limit ends the match.
                for (int i = 0; i < 40 && !harness.Shows("Knockout limit reached!"); i++)
                {
                    WalkUpTo(harness, avatars[0], avatars[1]);
                    harness.Type("A", "wait 10");
                }
                Assert.True(harness.Shows("Knockout limit reached!"));
                // A smaller y is drawn higher on screen, so Player1 above Player2 means Player1 is
                // ranked first.
                Assert.True(Y("Player1") < Y("Player2"), "the winner is ranked first");
                // Placings count from 0, so 0 is the winner.
                Assert.Equal(0, avatars[0].AvatarPlayer.FinalPlacing);

                Assert.True(harness.RunUntil(() => harness.Shows("to Continue")));
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Shows("LOCAL MULTIPLAYER") && harness.Shows("Player Amount: 2")), "back to the local multiplayer menu");
                // Settings is static, so the chosen rules outlive the match and apply to the next
                // one.
                Assert.True(Settings.numberOfKnockouts == 1 && !Settings.UsePowerUps, "the rules are kept");
            }
        }

        [Fact]
        public void RemovingAllPowerUpsReturnsEveryOneToThePool()
        {
            using (GameHarness harness = new GameHarness(true))
            {
                ToLocalMultiplayer(harness);
                StartMatch(harness);
                PowerUpManager manager = GlobalSettings.AvatarKarate.powerUpManager;
                // At least two power-ups are waited for, so the removal is checked over more than
                // one.
                Assert.True(harness.RunUntil(() => manager.allPowerUps.Count >= 2));
                // Copied first, because RemoveAllPowerUps empties allPowerUps itself.
                List<PowerUp> removed = manager.allPowerUps.ToList();

                manager.RemoveAllPowerUps();
                Assert.Empty(manager.allPowerUps);
                // The pool is a private Stack, so it is read by reflection to check each removed
                // power-up went back.
                Stack<PowerUp> pool = (Stack<PowerUp>)typeof(PowerUpManager).GetField("powerUpPool", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
                Assert.All(removed, p => Assert.Contains(p, pool));
            }
        }

        [Fact]
        public void StagesAreClampedAndALockedStageIsRefusedWithAnOfferToBuy()
        {
            // Without the true argument the other tests pass, this game runs as the trial, as the
            // lock message below shows.
            using (GameHarness harness = new GameHarness())
            {
                ToLocalMultiplayer(harness);
                // Down moves to the stage entry. Left on the first stage leaves it on Urban City
                // rather than wrapping.
                harness.Type("Down", "Left");
                Assert.True(harness.Shows("Stage: Urban City"));
                // More Rights than stages remain. The choice stops at Playground, the last one.
                harness.Type("Right", "Right", "Right", "Right");
                Assert.True(harness.RunUntil(() => harness.Shows("Stage: Playground")), "the last stage");
                Assert.Equal(SceneEnum.Playground, Settings.Scene);

                // Two Ups return from the stage entry to Start Game.
                harness.Type("Up", "Up", "A");
                Assert.True(harness.RunUntil(() => harness.Shows("This stage is locked in the trial game.")));
                // A accepts the offer to buy, which opens the marketplace through the Guide.
                harness.Type("A");
                Assert.True(harness.RunUntil(() => harness.Printed("guide: marketplace")));
                // The ambience sound would be printed if a match had loaded, so its absence shows
                // that the locked stage stopped the start.
                Assert.False(harness.Printed("sound ambience"), "no match was loaded");
            }
        }
    }
}
