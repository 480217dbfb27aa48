// Stand-in for XNA Framework 3.1: Plane (real math).
using System;
using System.Globalization;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Plane : IEquatable<Plane>
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d) { Normal = normal; D = d; }

        internal N.Plane ToNumerics() { return new N.Plane(Normal.ToNumerics(), D); }

        public static bool operator ==(Plane lhs, Plane rhs) { return lhs.Normal == rhs.Normal && lhs.D == rhs.D; }
        public static bool operator !=(Plane lhs, Plane rhs) { return !(lhs == rhs); }
        public bool Equals(Plane other) { return this == other; }
        public override bool Equals(object obj) { return obj is Plane && this == (Plane)obj; }
        public override int GetHashCode() { return Normal.GetHashCode() + D.GetHashCode(); }
        public override string ToString()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            return string.Format(culture, "{{Normal:{0} D:{1}}}", Normal.ToString(), D.ToString(culture));
        }
    }
}
