// Stand-in for XNA Framework 3.1: the graphics enumerations the game and its missing classes name.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Only some of XNA's blend factors are declared here, so other XNA values cast to Blend have
    /// no name.
    /// </summary>
    public enum Blend { Zero = 1, One, SourceColor, InverseSourceColor, SourceAlpha, InverseSourceAlpha, DestinationColor = 9 }

    public enum BlendFunction { Add = 1 }

    [Flags]
    public enum BufferUsage { None = 0, WriteOnly = 8, Points = 64 }

    [Flags]
    public enum ClearOptions { Target = 1, DepthBuffer = 2, Stencil = 4 }

    [Flags]
    public enum ColorWriteChannels { None = 0, Red = 1, Green = 2, Blue = 4, Alpha = 8, All = 15 }

    public enum CompareFunction { Equal = 3, Always = 8 }

    public enum DepthFormat { Depth24Stencil8 = 51, Depth24Stencil8Single = 1, Depth24Stencil4 = 55, Depth24 = 77, Depth15Stencil1 = 56 }

    public enum DeviceType { Hardware = 1 }

    public enum IndexElementSize { SixteenBits }

    public enum MultiSampleType { None = 0, FourSamples = 4 }

    public enum PrimitiveType { PointList = 1, TriangleList = 4 }

    public enum SaveStateMode { SaveState = 1 }

    public enum SpriteBlendMode { None, AlphaBlend }

    [Flags]
    public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 256 }

    public enum SpriteSortMode { Deferred, Immediate }

    public enum StencilOperation { Keep = 1, Increment = 7 }

    public enum SurfaceFormat { Color = 1, Single = 40 }

    public enum TextureAddressMode { Wrap = 1, Clamp = 3 }

    [Flags]
    public enum TextureUsage { None = 0, AutoGenerateMipMap = 1024, Linear = 1073741824, Tiled = -2147483648 }

    public enum VertexElementFormat { Single, Vector2, Vector3, Color = 4 }

    public enum VertexElementMethod { Default }

    public enum VertexElementUsage { Position, Normal = 3, TextureCoordinate = 5, Color = 10 }
}
