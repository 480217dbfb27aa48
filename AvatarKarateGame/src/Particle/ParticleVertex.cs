#region File Description
//-----------------------------------------------------------------------------
// Gameplay mechanics for Karate (Avatar) game using the new Avatar models for XNA.
//-----------------------------------------------------------------------------
#endregion
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endregion
namespace Particle
{
    /// <summary>
    /// Custom vertex structure for drawing particles.
    /// </summary>
    struct ParticleVertex
    {
        #region Fields
        /// <summary>
        /// Position at byte offset 0, 12 bytes, bound to the Position usage.
        /// </summary>
        public Vector3 Position;
        /// <summary>
        /// Velocity at offset 12, passed to the shader through the Normal usage slot.
        /// </summary>
        public Vector3 Velocity;
        /// <summary>
        /// Four bytes at offset 24, bound to the Color usage.
        /// </summary>
        public Color Random;
        /// <summary>
        /// Time at offset 28, bound to TextureCoordinate 0.
        /// </summary>
        public float Time;

        /// <summary>
        /// Total of the layout: 12 + 12 + 4 + 4 = 32 bytes; must match the offsets in
        /// VertexElements.
        /// </summary>
        public const int SizeInBytes = 32;

        /// <summary>
        /// All elements sit in stream 0 with offsets following field order and sizes.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0,  0, VertexElementFormat.Vector3, 
                                     VertexElementMethod.Default, VertexElementUsage.Position, 0),

            new VertexElement(0, 12, VertexElementFormat.Vector3, 
                                     VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            
            new VertexElement(0, 24, VertexElementFormat.Color, 
                                     VertexElementMethod.Default, VertexElementUsage.Color, 0),

            new VertexElement(0, 28, VertexElementFormat.Single, 
                                     VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
        };
        #endregion
    }
}
