// Stand-in for XNA Framework 3.1: ContentManager returns placeholders for art and reads other types from XML beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>
    /// Load&lt;T&gt;(asset): for art types (Texture2D/Texture, SpriteFont, Model, Effect, SoundEffect, Song, Video, byte[])
    /// a blank placeholder named after the asset; for any other type <c>&lt;RootDirectory&gt;/&lt;asset&gt;.xml</c> read with
    /// XmlSerializer when it exists (backslashes are folders, relative to the program's base directory), else the type's
    /// parameterless constructor, and then its null public fields of art types get placeholders named
    /// <c>&lt;asset&gt;.&lt;field&gt;</c>. Assets are cached per name until Unload.
    /// </summary>
    public class ContentManager : IDisposable
    {
        #region Fields
        readonly Dictionary<string, object> loadedAssets = new Dictionary<string, object>();
        #endregion

        #region Constructors
        public ContentManager(IServiceProvider serviceProvider)
            : this(serviceProvider, string.Empty)
        {
        }

        /// <summary>
        /// A null serviceProvider is accepted here, unlike XNA, which throws ArgumentNullException,
        /// so a later Device lookup fails instead.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            ServiceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }
        #endregion

        #region Properties
        public IServiceProvider ServiceProvider { get; private set; }

        public string RootDirectory { get; set; }
        #endregion

        #region Load, Unload
        public virtual T Load<T>(string assetName)
        {
            // A null assetName throws NullReferenceException here, where XNA throws
            // ArgumentNullException.
            string key = assetName.Replace('/', '\\');
            lock (loadedAssets)
            {
                object asset;
                if (!loadedAssets.TryGetValue(key, out asset))
                {
                    asset = CreatePlaceholder(typeof(T), assetName, true) ?? ReadAsset(typeof(T), assetName);
                    loadedAssets[key] = asset;
                }
                if (!(asset is T))
                    throw new ContentLoadException("Asset " + assetName + " was loaded as " + asset.GetType().Name + ", not " + typeof(T).Name + ".");
                return (T)asset;
            }
        }

        /// <summary>
        /// Disposes every loaded asset that is disposable and forgets them all.
        /// </summary>
        public virtual void Unload()
        {
            lock (loadedAssets)
            {
                foreach (object asset in loadedAssets.Values)
                {
                    IDisposable disposable = asset as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
                loadedAssets.Clear();
            }
        }

        public void Dispose()
        {
            Unload();
        }
        #endregion

        #region Placeholders, XML
        object CreatePlaceholder(Type type, string assetName, bool withBytes)
        {
            if (type == typeof(Texture2D) || type == typeof(Texture))
                return new Texture2D(Device, assetName);
            if (type == typeof(SpriteFont))
                return new SpriteFont(assetName);
            if (type == typeof(Model))
                return new Model(Device, assetName);
            if (type == typeof(Effect))
                return new Effect(Device, assetName);
            if (type == typeof(SoundEffect))
                return new SoundEffect(assetName);
            if (type == typeof(Song))
                return new Song(assetName);
            if (type == typeof(Video))
                return new Video(assetName);
            if (withBytes && type == typeof(byte[]))
                return new byte[0];
            return null;
        }

        object ReadAsset(Type type, string assetName)
        {
            string path = Path.Combine(AppContext.BaseDirectory, RootDirectory ?? string.Empty,
                                       assetName.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar) + ".xml");
            object asset;
            if (File.Exists(path))
            {
                // Art fields are not in the XML: they get placeholders below.
                XmlAttributeOverrides overrides = new XmlAttributeOverrides();
                foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance))
                {
                    Type memberType = member is FieldInfo ? ((FieldInfo)member).FieldType : member is PropertyInfo ? ((PropertyInfo)member).PropertyType : null;
                    if (memberType != null && IsArtType(memberType))
                        overrides.Add(type, member.Name, new XmlAttributes { XmlIgnore = true });
                }
                using (FileStream stream = File.OpenRead(path))
                    asset = new XmlSerializer(type, overrides).Deserialize(stream);
            }
            else
            {
                // When no XML file exists, this stub builds a default instance, unlike XNA, which
                // throws ContentLoadException for a missing asset file.
                asset = Activator.CreateInstance(type);
            }

            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.GetValue(asset) == null)
                {
                    object placeholder = CreatePlaceholder(field.FieldType, assetName + "." + field.Name, false);
                    if (placeholder != null)
                        field.SetValue(asset, placeholder);
                }
            }
            return asset;
        }

        static bool IsArtType(Type type)
        {
            return typeof(GraphicsResource).IsAssignableFrom(type) || type == typeof(SpriteFont) || type == typeof(Model) ||
                   type == typeof(SoundEffect) || type == typeof(Song) || type == typeof(Video);
        }

        GraphicsDevice Device
        {
            get
            {
                IGraphicsDeviceService service = ServiceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
                return service == null ? null : service.GraphicsDevice;
            }
        }
        #endregion
    }

    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }
    }
}
