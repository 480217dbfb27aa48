using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AvatarKarate.Tests
{
    /// <summary>
    /// Starts the program's own game on the stand-in with a fresh host (trial unless purchased) and a storage root of its
    /// own, feeds typed lines and steps frames unpaced.
    /// </summary>
    sealed class GameHarness : IDisposable
    {
        public readonly global::AvatarKarateLoad.AvatarKarateLoad Game;
        public readonly string StorageRoot = Path.Combine(Path.GetTempPath(), "akt-" + Guid.NewGuid().ToString("N"));

        public GameHarness(bool purchased = false)
        {
            HostOutput.ResetHost();
            TypedInput.ResetHost();
            Guide.ResetHost();
            NetworkSession.ResetHost();
            ScreenLog.ResetHost();
            MediaPlayer.ResetHost();
            StorageDevice.ResetHost();
            Environment.SetEnvironmentVariable("AVATARKARATE_STORAGE_ROOT", StorageRoot);
            if (purchased)
            {
                Guide.SetPurchased();
            }
            Game = new global::AvatarKarateLoad.AvatarKarateLoad();
        }

        /// <summary>Feeds the lines and runs frames until they are all played.</summary>
        public void Type(params string[] lines)
        {
            foreach (string line in lines)
            {
                TypedInput.Feed(line);
            }
            for (int i = 0; i < 20000 && !TypedInput.IsIdle; i++)
            {
                Game.Tick();
            }
        }

        /// <summary>Runs frames until the condition holds; false when it never did.</summary>
        public bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Game.Tick();
            }
            return condition();
        }

        public bool Shows(string text)
        {
            return ScreenLog.Current.Any(line => line.Contains(text));
        }

        public bool Printed(string text)
        {
            lock (HostOutput.Lines)
            {
                return HostOutput.Lines.Any(line => line.Contains(text));
            }
        }

        /// <summary>From the start to the main menu: the title, then Start on pad 1.</summary>
        public void ToMainMenu()
        {
            Assert.True(RunUntil(() => Shows("to start")), "the title says to press Start");
            Type("Start");
            Assert.True(RunUntil(() => Shows("single player")), "the main menu shows");
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
