// Stand-in for XNA Framework 3.1: the graphics device, its states and settings; it draws nothing and keeps every value set on it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice : IDisposable
    {
        #region Fields
        readonly RenderTarget[] renderTargets = new RenderTarget[4];
        #endregion

        #region Constructors
        public GraphicsDevice(GraphicsAdapter adapter, DeviceType deviceType, IntPtr renderWindowHandle, PresentationParameters presentationParameters)
        {
            CreationParameters = presentationParameters;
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

        internal PresentationParameters CreationParameters { get; private set; }

        public RenderState RenderState { get; private set; }

        public SamplerStateCollection SamplerStates { get; private set; }

        public TextureCollection Textures { get; private set; }

        public VertexStreamCollection Vertices { get; private set; }

        public VertexDeclaration VertexDeclaration { get; set; }

        public IndexBuffer Indices { get; set; }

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
            renderTargets[renderTargetIndex] = renderTarget;
            if (renderTargetIndex == 0)
            {
                if (renderTarget != null)
                    Viewport = new Viewport { Width = renderTarget.Width, Height = renderTarget.Height, MaxDepth = 1.0f };
                else
                    ResetViewport();
            }
        }

        public RenderTarget GetRenderTarget(int renderTargetIndex)
        {
            return renderTargets[renderTargetIndex];
        }

        public void ResolveBackBuffer(ResolveTexture2D resolveTarget)
        {
        }

        void ResetViewport()
        {
            Viewport = new Viewport { Width = PresentationParameters.BackBufferWidth, Height = PresentationParameters.BackBufferHeight, MaxDepth = 1.0f };
        }

        /// <summary>
        /// GraphicsDeviceManager.ApplyChanges: a new back buffer size.
        /// </summary>
        internal void Reset(PresentationParameters presentationParameters)
        {
            PresentationParameters = presentationParameters.Clone();
            ResetViewport();
        }
        #endregion

        #region Drawing
        public void Clear(Color color)
        {
        }

        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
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
        public BlendFunction BlendFunction { get; set; } = BlendFunction.Add;
        public bool SeparateAlphaBlendEnabled { get; set; }
        public BlendFunction AlphaBlendOperation { get; set; } = BlendFunction.Add;
        public Blend AlphaSourceBlend { get; set; } = Blend.One;
        public Blend AlphaDestinationBlend { get; set; } = Blend.Zero;
        public bool AlphaTestEnable { get; set; }
        public CompareFunction AlphaFunction { get; set; } = CompareFunction.Always;
        public int ReferenceAlpha { get; set; }
        public bool DepthBufferEnable { get; set; } = true;
        public bool DepthBufferWriteEnable { get; set; } = true;
        public CompareFunction DepthBufferFunction { get; set; } = CompareFunction.LessEqual;
        public bool StencilEnable { get; set; }
        public CompareFunction StencilFunction { get; set; } = CompareFunction.Always;
        public StencilOperation StencilPass { get; set; } = StencilOperation.Keep;
        public StencilOperation StencilFail { get; set; } = StencilOperation.Keep;
        public StencilOperation StencilDepthBufferFail { get; set; } = StencilOperation.Keep;
        public int ReferenceStencil { get; set; }
        public ColorWriteChannels ColorWriteChannels { get; set; } = ColorWriteChannels.All;
        public CullMode CullMode { get; set; } = CullMode.CullCounterClockwiseFace;
        public FillMode FillMode { get; set; } = FillMode.Solid;
        public bool PointSpriteEnable { get; set; }
        public float PointSize { get; set; } = 1.0f;
        public float PointSizeMin { get; set; } = 1.0f;
        public float PointSizeMax { get; set; } = 64.0f;
    }

    public sealed class SamplerState
    {
        internal SamplerState()
        {
        }

        public TextureAddressMode AddressU { get; set; } = TextureAddressMode.Wrap;
        public TextureAddressMode AddressV { get; set; } = TextureAddressMode.Wrap;
        public TextureAddressMode AddressW { get; set; } = TextureAddressMode.Wrap;
        public TextureFilter MagFilter { get; set; } = TextureFilter.Linear;
        public TextureFilter MinFilter { get; set; } = TextureFilter.Linear;
        public TextureFilter MipFilter { get; set; } = TextureFilter.Linear;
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

        public VertexBuffer VertexBuffer { get; private set; }

        public int OffsetInBytes { get; private set; }

        public int VertexStride { get; private set; }

        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
            VertexBuffer = vb;
            OffsetInBytes = offsetInBytes;
            VertexStride = vertexStride;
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
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float MinDepth { get; set; }
        public float MaxDepth { get; set; }

        public float AspectRatio
        {
            get { return (Width != 0 && Height != 0) ? (float)Width / (float)Height : 0.0f; }
        }

        /// <summary>
        /// The inner 80 percent, as on the Xbox 360.
        /// </summary>
        public Rectangle TitleSafeArea
        {
            get { return new Rectangle(X + Width / 10, Y + Height / 10, Width * 8 / 10, Height * 8 / 10); }
        }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; } = GraphicsDeviceManager.DefaultBackBufferWidth;
        public int BackBufferHeight { get; set; } = GraphicsDeviceManager.DefaultBackBufferHeight;
        public SurfaceFormat BackBufferFormat { get; set; } = SurfaceFormat.Color;
        public int BackBufferCount { get; set; } = 1;
        public MultiSampleType MultiSampleType { get; set; }
        public int MultiSampleQuality { get; set; }
        public bool EnableAutoDepthStencil { get; set; } = true;
        public DepthFormat AutoDepthStencilFormat { get; set; } = DepthFormat.Depth24;
        public bool IsFullScreen { get; set; }
        public PresentInterval PresentationInterval { get; set; }

        public PresentationParameters Clone()
        {
            return (PresentationParameters)MemberwiseClone();
        }
    }

    [Serializable]
    public struct DisplayMode
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public SurfaceFormat Format { get; internal set; }
        public int RefreshRate { get; internal set; }

        public float AspectRatio
        {
            get { return (Width != 0 && Height != 0) ? (float)Width / (float)Height : 0.0f; }
        }
    }

    public sealed class DisplayModeCollection : IEnumerable<DisplayMode>
    {
        readonly List<DisplayMode> modes;

        internal DisplayModeCollection(List<DisplayMode> modes)
        {
            this.modes = modes;
        }

        public IEnumerable<DisplayMode> this[SurfaceFormat format]
        {
            get { return modes.FindAll(mode => mode.Format == format); }
        }

        public IEnumerator<DisplayMode> GetEnumerator()
        {
            return modes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// One adapter with a 1280x720 display that supports every format and multisample type.
    /// </summary>
    public sealed class GraphicsAdapter
    {
        static readonly GraphicsAdapter defaultAdapter = new GraphicsAdapter();

        GraphicsAdapter()
        {
            CurrentDisplayMode = new DisplayMode { Width = 1280, Height = 720, Format = SurfaceFormat.Color, RefreshRate = 60 };
            SupportedDisplayModes = new DisplayModeCollection(new List<DisplayMode>
            {
                CurrentDisplayMode,
                new DisplayMode { Width = 1920, Height = 1080, Format = SurfaceFormat.Color, RefreshRate = 60 },
            });
        }

        public static GraphicsAdapter DefaultAdapter
        {
            get { return defaultAdapter; }
        }

        public string Description
        {
            get { return "Stand-in adapter"; }
        }

        public DisplayMode CurrentDisplayMode { get; private set; }

        public DisplayModeCollection SupportedDisplayModes { get; private set; }

        public bool CheckDepthStencilMatch(DeviceType deviceType, SurfaceFormat adapterFormat, SurfaceFormat renderTargetFormat, DepthFormat depthStencilFormat)
        {
            return true;
        }

        public bool CheckDeviceMultiSampleType(DeviceType deviceType, SurfaceFormat surfaceFormat, bool isFullScreen, MultiSampleType sampleType, out int qualityLevels)
        {
            qualityLevels = 4;
            return true;
        }
    }
}
