// Stand-in for XNA Framework 3.1: Plane (real math).
using System;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Plane
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d) { Normal = normal; D = d; }

        /// <summary>
        /// Not in XNA: converts to System.Numerics.
        /// </summary>
        internal N.Plane ToNumerics() { return new N.Plane(Normal.ToNumerics(), D); }
    }
}
