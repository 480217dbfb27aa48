// Stand-in for XNA Framework 3.1: graphics resources, textures, render targets and depth buffers; they keep their sizes, formats and data.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource : IDisposable
    {
        #region Properties
        /// <summary>
        /// Placeholders from ContentManager carry their asset name here.
        /// </summary>
        public string Name { get; set; }
        #endregion

        public void Dispose()
        {
        }
    }

    public abstract class Texture : GraphicsResource
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The size of every texture placeholder that ContentManager returns.
        /// </summary>
        internal const int PlaceholderSize = 64;

        #region Fields
        byte[] data;
        #endregion

        #region Constructors
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
            : this(graphicsDevice, width, height, 1, TextureUsage.None, SurfaceFormat.Color)
        {
        }

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// A blank placeholder named after its asset.
        /// </summary>
        internal Texture2D(GraphicsDevice graphicsDevice, string assetName)
            : this(graphicsDevice, PlaceholderSize, PlaceholderSize)
        {
            Name = assetName;
        }
        #endregion

        #region Properties
        public int Width { get; private set; }

        public int Height { get; private set; }
        #endregion

        #region Data
        /// <summary>
        /// Data is kept as bytes, four per pixel when never set, so what SetData stores GetData returns.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct
        {
            lock (this)
            {
                this.data = MemoryMarshal.AsBytes(new ReadOnlySpan<T>(data)).ToArray();
            }
        }

        public void GetData<T>(T[] data) where T : struct
        {
            lock (this)
            {
                if (this.data == null)
                    this.data = new byte[Width * Height * 4];
                Span<byte> target = MemoryMarshal.AsBytes(new Span<T>(data));
                target.Clear();
                int count = Math.Min(target.Length, this.data.Length);
                this.data.AsSpan(0, count).CopyTo(target);
            }
        }
        #endregion

        /// <summary>
        /// The name a SpriteBatch draw records: the asset name, else the kind of texture.
        /// </summary>
        internal string LogName
        {
            get { return Name ?? GetType().Name; }
        }
    }

    public sealed class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height, numberLevels, TextureUsage.None, format)
        {
        }
    }

    public abstract class RenderTarget : GraphicsResource
    {
        public int Width { get; protected set; }

        public int Height { get; protected set; }
    }

    public sealed class RenderTarget2D : RenderTarget
    {
        #region Fields
        Texture2D texture;
        #endregion

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
        {
            Width = width;
            Height = height;
            texture = new Texture2D(graphicsDevice, width, height, numberLevels, TextureUsage.None, format);
        }

        /// <summary>
        /// The same texture each time; it carries the target's name, else "RenderTarget2D".
        /// </summary>
        public Texture2D GetTexture()
        {
            texture.Name = Name ?? "RenderTarget2D";
            return texture;
        }
    }

    public sealed class DepthStencilBuffer : GraphicsResource
    {
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
        {
            Format = format;
        }

        public DepthFormat Format { get; private set; }
    }
}
