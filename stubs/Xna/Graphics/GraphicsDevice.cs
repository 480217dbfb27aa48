// Stand-in for XNA Framework 3.1: the graphics device, its states and settings; it draws nothing and keeps every value set on it.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice : IDisposable
    {
        #region Constructors
        /// <summary>
        /// The adapter, device type and window handle are ignored here. XNA creates the device on
        /// that adapter and window. Only the cloned presentation parameters shape this device.
        /// </summary>
        public GraphicsDevice(GraphicsAdapter adapter, DeviceType deviceType, IntPtr renderWindowHandle, PresentationParameters presentationParameters)
        {
            PresentationParameters = presentationParameters.Clone();
            RenderState = new RenderState();
            SamplerStates = new SamplerStateCollection();
            Textures = new TextureCollection();
            Vertices = new VertexStreamCollection();
            DepthStencilBuffer = new DepthStencilBuffer(this, PresentationParameters.BackBufferWidth, PresentationParameters.BackBufferHeight,
                                                        PresentationParameters.AutoDepthStencilFormat, PresentationParameters.MultiSampleType,
                                                        PresentationParameters.MultiSampleQuality);
            ResetViewport();
        }
        #endregion

        #region Properties
        public PresentationParameters PresentationParameters { get; private set; }

        public RenderState RenderState { get; private set; }

        public SamplerStateCollection SamplerStates { get; private set; }

        public TextureCollection Textures { get; private set; }

        public VertexStreamCollection Vertices { get; private set; }

        public VertexDeclaration VertexDeclaration { get; set; }

        public DepthStencilBuffer DepthStencilBuffer { get; set; }

        public Viewport Viewport { get; set; }

        public bool IsDisposed { get; private set; }
        #endregion

        #region Render targets
        /// <summary>
        /// Setting a target (or null for the back buffer) resets the viewport to its size, as XNA does.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            // Only index 0 has any effect here, and the target itself is never kept. XNA binds the
            // target to that index, and the next draws go to it.
            if (renderTargetIndex == 0)
            {
                if (renderTarget != null)
                    Viewport = new Viewport { Width = renderTarget.Width, Height = renderTarget.Height };
                else
                    ResetViewport();
            }
        }

        /// <summary>
        /// Nothing is copied into resolveTarget here. XNA fills it with the back buffer's contents.
        /// </summary>
        public void ResolveBackBuffer(ResolveTexture2D resolveTarget)
        {
        }

        void ResetViewport()
        {
            Viewport = new Viewport { Width = PresentationParameters.BackBufferWidth, Height = PresentationParameters.BackBufferHeight };
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Clear and the draw calls below render nothing and check none of their arguments here.
        /// XNA draws to the current render target.
        /// </summary>
        public void Clear(Color color)
        {
        }

        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, short[] indexData, int indexOffset, int primitiveCount) where T : struct
        {
        }

        /// <summary>
        /// Ends the frame: prints what SpriteBatch drew when it differs from the last printed list.
        /// </summary>
        public void Present()
        {
            ScreenLog.Present();
        }
        #endregion

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>
    /// Keeps every value set; starts from XNA's defaults.
    /// </summary>
    public sealed class RenderState
    {
        internal RenderState()
        {
        }

        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; } = Blend.One;
        public Blend DestinationBlend { get; set; } = Blend.Zero;
        public bool SeparateAlphaBlendEnabled { get; set; }
        public BlendFunction AlphaBlendOperation { get; set; } = BlendFunction.Add;
        public bool DepthBufferEnable { get; set; } = true;
        public bool DepthBufferWriteEnable { get; set; } = true;
        public bool StencilEnable { get; set; }
        public CompareFunction StencilFunction { get; set; } = CompareFunction.Always;
        public StencilOperation StencilPass { get; set; } = StencilOperation.Keep;
        public int ReferenceStencil { get; set; }
        public ColorWriteChannels ColorWriteChannels { get; set; } = ColorWriteChannels.All;
        public bool PointSpriteEnable { get; set; }
    }

    public sealed class SamplerState
    {
        internal SamplerState()
        {
        }

        public TextureAddressMode AddressU { get; set; } = TextureAddressMode.Wrap;
        public TextureAddressMode AddressV { get; set; } = TextureAddressMode.Wrap;
    }

    public sealed class SamplerStateCollection
    {
        readonly SamplerState[] samplers = new SamplerState[16];

        internal SamplerStateCollection()
        {
            for (int i = 0; i < samplers.Length; i++)
                samplers[i] = new SamplerState();
        }

        public SamplerState this[int index]
        {
            get { return samplers[index]; }
        }
    }

    public sealed class TextureCollection
    {
        readonly Texture[] textures = new Texture[16];

        internal TextureCollection()
        {
        }

        public Texture this[int index]
        {
            get { return textures[index]; }
            set { textures[index] = value; }
        }
    }

    public sealed class VertexStream
    {
        internal VertexStream()
        {
        }

        /// <summary>
        /// Binds nothing here. XNA makes the buffer the stream's vertex source for later
        /// DrawPrimitives calls.
        /// </summary>
        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
        }
    }

    public sealed class VertexStreamCollection
    {
        readonly VertexStream[] streams = new VertexStream[16];

        internal VertexStreamCollection()
        {
            for (int i = 0; i < streams.Length; i++)
                streams[i] = new VertexStream();
        }

        public VertexStream this[int index]
        {
            get { return streams[index]; }
        }
    }

    [Serializable]
    public struct Viewport
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public float AspectRatio
        {
            get { return (Width != 0 && Height != 0) ? (float)Width / (float)Height : 0.0f; }
        }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; } = GraphicsDeviceManager.DefaultBackBufferWidth;
        public int BackBufferHeight { get; set; } = GraphicsDeviceManager.DefaultBackBufferHeight;
        public SurfaceFormat BackBufferFormat { get; set; } = SurfaceFormat.Color;
        public MultiSampleType MultiSampleType { get; set; }
        public int MultiSampleQuality { get; set; }
        public DepthFormat AutoDepthStencilFormat { get; set; } = DepthFormat.Depth24;

        public PresentationParameters Clone()
        {
            return (PresentationParameters)MemberwiseClone();
        }
    }

    [Serializable]
    public struct DisplayMode
    {
        public SurfaceFormat Format { get; internal set; }
    }

    /// <summary>
    /// One adapter whose display supports every format.
    /// </summary>
    public sealed class GraphicsAdapter
    {
        static readonly GraphicsAdapter defaultAdapter = new GraphicsAdapter();

        GraphicsAdapter()
        {
            CurrentDisplayMode = new DisplayMode { Format = SurfaceFormat.Color };
        }

        public static GraphicsAdapter DefaultAdapter
        {
            get { return defaultAdapter; }
        }

        public DisplayMode CurrentDisplayMode { get; private set; }

        /// <summary>
        /// Always true here. XNA asks the driver whether the depth format can be used with those
        /// surface formats.
        /// </summary>
        public bool CheckDepthStencilMatch(DeviceType deviceType, SurfaceFormat adapterFormat, SurfaceFormat renderTargetFormat, DepthFormat depthStencilFormat)
        {
            return true;
        }
    }
}
