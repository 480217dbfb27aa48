// Stand-in for XNA Framework 3.1: the graphics enumerations the game and its missing classes name.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum Blend { Zero = 1, One, SourceColor, InverseSourceColor, SourceAlpha, InverseSourceAlpha, DestinationAlpha, InverseDestinationAlpha, DestinationColor, InverseDestinationColor, SourceAlphaSaturation, BlendFactor, InverseBlendFactor }

    public enum BlendFunction { Add = 1, Subtract, ReverseSubtract, Min, Max }

    [Flags]
    public enum BufferUsage { None = 0, WriteOnly = 8, Points = 64 }

    [Flags]
    public enum ClearOptions { Target = 1, DepthBuffer = 2, Stencil = 4 }

    [Flags]
    public enum ColorWriteChannels { None = 0, Red = 1, Green = 2, Blue = 4, Alpha = 8, All = 15 }

    public enum CompareFunction { Never = 1, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }

    public enum CullMode { None = 1, CullClockwiseFace, CullCounterClockwiseFace }

    public enum DepthFormat { Unknown = -1, Depth24Stencil8 = 51, Depth24Stencil8Single = 1, Depth24Stencil4 = 55, Depth24 = 77, Depth32 = 71, Depth16 = 80, Depth15Stencil1 = 56 }

    public enum DeviceType { Hardware = 1, Reference = 2, NullReference = 4 }

    public enum FillMode { Point = 1, WireFrame, Solid }

    public enum IndexElementSize { SixteenBits, ThirtyTwoBits }

    public enum MultiSampleType { None = 0, NonMaskable = 1, TwoSamples = 2, ThreeSamples = 3, FourSamples = 4, FiveSamples = 5, SixSamples = 6, SevenSamples = 7, EightSamples = 8, NineSamples = 9, TenSamples = 10, ElevenSamples = 11, TwelveSamples = 12, ThirteenSamples = 13, FourteenSamples = 14, FifteenSamples = 15, SixteenSamples = 16 }

    public enum PresentInterval { Default = 0, One = 1, Two = 2, Three = 4, Four = 8, Immediate = -2147483648 }

    public enum PrimitiveType { PointList = 1, LineList, LineStrip, TriangleList, TriangleStrip, TriangleFan }

    public enum SaveStateMode { None, SaveState }

    public enum SetDataOptions { None, Discard, NoOverwrite }

    public enum SpriteBlendMode { None, AlphaBlend, Additive }

    [Flags]
    public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 256 }

    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }

    public enum StencilOperation { Keep = 1, Zero, Replace, IncrementSaturation, DecrementSaturation, Invert, Increment, Decrement }

    public enum SurfaceFormat { Unknown = -1, Color = 1, Bgr32 = 2, Bgr565 = 3, Bgra5551 = 4, Bgra4444 = 6, Alpha8 = 15, Rgba32 = 35, Rgba64 = 34, Single = 40, HalfSingle = 41, Vector2 = 43, Vector4 = 44, HalfVector2 = 45, HalfVector4 = 46, Dxt1 = 28, Dxt3 = 30, Dxt5 = 32 }

    public enum TextureAddressMode { Wrap = 1, Mirror, Clamp, Border, MirrorOnce }

    public enum TextureFilter { None, Point, Linear, Anisotropic, PyramidalQuad = 6, GaussianQuad = 7 }

    [Flags]
    public enum TextureUsage { None = 0, AutoGenerateMipMap = 1024, Linear = 1073741824, Tiled = -2147483648 }

    public enum VertexElementFormat { Single, Vector2, Vector3, Vector4, Color, Byte4, Short2, Short4, Rgba32, NormalizedShort2, NormalizedShort4, Rg32, Rgba64, HalfVector2 = 15, HalfVector4 = 16, Unused = 17 }

    public enum VertexElementMethod { Default, UV = 4, LookUp = 5, LookUpPresampled = 6 }

    public enum VertexElementUsage { Position, BlendWeight, BlendIndices, Normal, PointSize, TextureCoordinate, Tangent, Binormal, TessellateFactor, Color = 10, Fog, Depth, Sample }
}
