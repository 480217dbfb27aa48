using System.Collections.Generic;
using System.Linq;
using AvatarKarateGame;
using AvatarKarateMenu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarKarate.Tests
{
    /// <summary>The fighting as AvatarKarate joins it, in a match against the computer started from the single-player menu.</summary>
    public class GameTests
    {
        static List<Avatar> Fighters(GameHarness harness)
        {
            SinglePlayerTests.StartMatch(harness);
            return GlobalSettings.AvatarKarate.avatarList;
        }

        /// <summary>
        /// Puts the computer's avatar in front of the player's (it idles for its first frames), presses the button and
        /// runs until the computer takes hit points; each frame first moves the computer's drawn figure by lift.
        /// </summary>
        static void Strike(GameHarness harness, List<Avatar> fighters, string button, float lift = 0f)
        {
            Matrix player = fighters[0].AvatarMovement.WorldNormalized;
            fighters[1].AvatarMovement.WorldNormalized.Translation = player.Translation + player.Forward * 75f;
            TypedInput.Feed(button);
            for (int i = 0; i < 30 && fighters[1].AvatarPlayer.HitPointsTotal == 0; i++)
            {
                fighters[1].AvatarRenderer.World *= Matrix.CreateTranslation(0f, lift, 0f);
                harness.Game.Tick();
            }
            Assert.True(fighters[1].AvatarPlayer.HitPointsTotal > 0, "the strike hits");
        }

        [Fact]
        public void TheComputerWalksTowardsThePlayer()
        {
            using (GameHarness harness = new GameHarness())
            {
                List<Avatar> fighters = Fighters(harness);
                Vector3 player = fighters[0].AvatarMovement.WorldNormalized.Translation;
                Vector3 computer = fighters[1].AvatarMovement.WorldNormalized.Translation;
                harness.Type("wait 100");
                Vector3 walked = fighters[1].AvatarMovement.WorldNormalized.Translation - computer;
                Assert.True(Vector3.Dot(walked, Vector3.Normalize(player - computer)) > 150f, "the computer walked 150 towards the player");
                // One footsteps cue plays while it walks, not a new one every frame.
                Assert.Equal(1, HostOutput.Lines.Count(line => line == "sound sfx_footsteps_soft"));
            }
        }

        [Fact]
        public void AKickAtCloseRangeHitsTheComputerUntilItFaintsAndRecovers()
        {
            using (GameHarness harness = new GameHarness())
            {
                List<Avatar> fighters = Fighters(harness);
                AvatarPlayer computer = fighters[1].AvatarPlayer;
                Strike(harness, fighters, "B");
                // The fist reaches the stomach: body hit points from the player, in steps of the player's strength.
                Assert.True(computer.IsHitted && computer.IsHittedBody);
                Assert.Equal(computer.HitPointsTotal, computer.HitPoints[0][2]);
                Assert.Equal(0, computer.HitPointsTotal % fighters[0].AvatarPlayer.Strength);
                Assert.Equal(0, fighters[0].AvatarPlayer.HitPointsTotal);
                for (int i = 0; i < 20 && !computer.IsFainting; i++)
                {
                    harness.Type("B");
                }
                Assert.True(computer.IsFainting);
                Assert.Equal(1, computer.Downs[0]);
                Assert.Equal(1, fighters[0].AvatarPlayer.KnockoutPoints);
                Assert.True(harness.RunUntil(() => !computer.IsFainting, 400));
                Assert.Equal(0, computer.HitPointsTotal);
            }
        }

        [Fact]
        public void ABlowAtTheHeadBoneIsAHeadHit()
        {
            using (GameHarness harness = new GameHarness())
            {
                List<Avatar> fighters = Fighters(harness);
                // Lowered by 35, the computer's head is at the height of the player's fists.
                Strike(harness, fighters, "A", -35f);
                AvatarPlayer computer = fighters[1].AvatarPlayer;
                Assert.True(computer.IsHittedHead);
                Assert.False(computer.IsHittedBody || computer.IsHittedLegs);
                Assert.Equal(computer.HitPointsTotal, computer.HitPoints[0][1]);
            }
        }

        [Fact]
        public void APowerUpWalkedIntoChangesThePlayersValues()
        {
            using (GameHarness harness = new GameHarness())
            {
                List<Avatar> fighters = Fighters(harness);
                AvatarPlayer player = fighters[0].AvatarPlayer;
                List<PowerUp> powerUps = GlobalSettings.AvatarKarate.powerUpManager.allPowerUps;
                Settings.UsePowerUps = true;
                // Health takes 100 from each hit-point entry, down to 0.
                player.HitPoints[1][2] = 150;
                player.HitPoints[1][3] = 40;
                powerUps.Add(new PowerUp(fighters[0].AvatarMovement.WorldNormalized.Translation, PowerUp.PowerUpTypeEnum.Health));
                harness.Game.Tick();
                Assert.Equal(new short[] { 50, 0, 50, 0 }, player.HitPoints[1]);
                // Damage adds 3 to the player's strength, so the next strike takes strength + 3 a frame.
                powerUps.Add(new PowerUp(fighters[0].AvatarMovement.WorldNormalized.Translation, PowerUp.PowerUpTypeEnum.Damage));
                harness.Game.Tick();
                Assert.True(player.HasStrengthPowerUp);
                Assert.Equal(3, player.StrengthPowerUp);
                Assert.True(harness.Printed("sound powerup_power"));
                Assert.True(harness.RunUntil(() => harness.Shows("Texture\\Gui\\PowerUps"), 5), "the icon shows");
                Strike(harness, fighters, "A");
                Assert.Equal(player.Strength + 3, fighters[1].AvatarPlayer.HitPointsTotal);
            }
        }
    }
}
