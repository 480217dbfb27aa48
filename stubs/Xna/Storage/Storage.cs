// Stand-in for XNA Framework 3.1: one storage device whose containers are real folders <root>/<title>/<container>; root from AVATARKARATE_STORAGE_ROOT.
using System;
using System.IO;
using System.Reflection;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>The one device; it never goes away, so DeviceChanged is never raised.</summary>
    public sealed class StorageDevice
    {
        internal StorageDevice()
        {
        }

        public static event EventHandler<EventArgs> DeviceChanged;

        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(titleName);
        }

        internal static void ResetHost()
        {
            DeviceChanged = null;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(string containerName)
        {
            Path = System.IO.Path.Combine(Root, TitleName, containerName);
            Directory.CreateDirectory(Path);
        }

        /// <summary>The folder of the game's program; title data ships beside it.</summary>
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar); }
        }

        public string Path { get; private set; }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }

        /// <summary>AVATARKARATE_STORAGE_ROOT, else AvatarKarateStorage in the local application data folder.</summary>
        static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("AVATARKARATE_STORAGE_ROOT");
                return string.IsNullOrEmpty(root)
                    ? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AvatarKarateStorage")
                    : root;
            }
        }

        /// <summary>The name of the game's assembly (AvatarKarateLoad).</summary>
        static string TitleName
        {
            get
            {
                Assembly title = Game.HostInstance != null ? Game.HostInstance.GetType().Assembly : Assembly.GetEntryAssembly();
                return title == null ? "Game" : title.GetName().Name;
            }
        }
    }
}
