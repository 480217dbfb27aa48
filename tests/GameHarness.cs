using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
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
            ResetHost();
            Environment.SetEnvironmentVariable("AVATARKARATE_STORAGE_ROOT", StorageRoot);
            if (purchased)
            {
                Guide.SetPurchased();
            }
            Game = new global::AvatarKarateLoad.AvatarKarateLoad();
            if (pristine == null)
            {
                pristine = StaticFields().Select(field => (field, Copy(field.GetValue(null)))).ToList();
            }
            foreach ((FieldInfo field, object value) in pristine)
            {
                if (field.IsInitOnly && value is Array array)
                {
                    Array.Copy(array, (Array)field.GetValue(null), array.Length);
                }
                else if (!field.IsInitOnly)
                {
                    field.SetValue(null, Copy(value));
                }
            }
        }

        /// <summary>
        /// The stand-in as a new process has it. UtilityLib keeps the game and its components in static fields, and so do
        /// the settings of every part: each game starts from them as a new process would.
        /// </summary>
        public static void ResetHost()
        {
            HostOutput.ResetHost();
            HostOutput.KeepLines = true;
            TypedInput.ResetHost();
            Guide.ResetHost();
            NetworkSession.ResetHost();
            ScreenLog.ResetHost();
            MediaPlayer.ResetHost();
            StorageDevice.ResetHost();
            foreach (FieldInfo field in typeof(UtilityLib.Utility).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            {
                if (!field.FieldType.IsValueType && field.FieldType.Assembly != typeof(object).Assembly)
                {
                    field.SetValue(null, null);
                }
            }
        }

        static List<(FieldInfo, object)> pristine;

        static IEnumerable<FieldInfo> StaticFields()
        {
            foreach (Type owner in new[] { typeof(UtilityLib.XboxManger), typeof(AvatarKarateGame.Settings), typeof(AvatarKarateMenu.GlobalSettings) })
            {
                foreach (Type type in owner.Assembly.GetTypes())
                {
                    if (type != typeof(UtilityLib.Utility) && !type.IsGenericTypeDefinition && !type.IsDefined(typeof(CompilerGeneratedAttribute)))
                    {
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
                        {
                            if (!field.IsLiteral && !field.IsDefined(typeof(CompilerGeneratedAttribute)))
                            {
                                yield return field;
                            }
                        }
                    }
                }
            }
        }

        static object Copy(object value)
        {
            return value is Array array ? array.Clone() : value;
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
