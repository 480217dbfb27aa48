using System;
using System.Linq;
using AvatarKarateGame;
using AvatarKarateMenu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Xunit.Abstractions;

namespace AvatarKarate.Tests
{
    public class GameTests
    {
        readonly ITestOutputHelper output;
        public GameTests(ITestOutputHelper output) { this.output = output; }

        static BoundingSphere[][] Spheres()
        {
            return (BoundingSphere[][])typeof(Avatar).Assembly.GetType("AvatarKarateGame.BoundingSphereAvatar")
                .GetField("boundingSpherePlayer").GetValue(null);
        }

        [Fact]
        public void Explore()
        {
            using (GameHarness harness = new GameHarness())
            {
                AiManager.CurrentAiIndex = 0;
                harness.ToMainMenu();
                harness.Type("wait 60", "A", "Down", "Down", "A");
                bool ok = harness.RunUntil(() => harness.Shows("Fight!"), 3000);
                lock (HostOutput.Lines) System.IO.File.WriteAllLines("/tmp/fight-dump-explore.txt", HostOutput.Lines);
                Assert.True(ok);
                var list = GlobalSettings.AvatarKarate.avatarList;
                harness.Type("wait 120", "Start");
                Assert.True(harness.RunUntil(() => harness.Shows("Paused")));
                for (int f = 0; f < 200; f++)
                {
                    if (f % 10 == 0) output.WriteLine(f + " frame " + HostOutput.Frame + " active " + GlobalSettings.AvatarKarate.IsActive + " paused " + GlobalSettings.AvatarKarate.IsGamePaused + " playing " + GlobalSettings.AvatarKarate.IsGamePlaying + " p1 " + list[1].AvatarMovement.WorldNormalized.Translation + " shows " + harness.Shows("Paused") + " idle " + TypedInput.IsIdle);
                    harness.Game.Tick();
                }
            }
        }
    }
}
