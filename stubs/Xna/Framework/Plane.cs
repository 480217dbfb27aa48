// Stand-in for XNA Framework 3.1: Plane and PlaneIntersectionType (real math).
using System;
using System.Globalization;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public enum PlaneIntersectionType
    {
        Front,
        Back,
        Intersecting,
    }

    [Serializable]
    public struct Plane : IEquatable<Plane>
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d) { Normal = normal; D = d; }
        public Plane(float a, float b, float c, float d) { Normal = new Vector3(a, b, c); D = d; }
        public Plane(Vector4 value) { Normal = new Vector3(value.X, value.Y, value.Z); D = value.W; }
        public Plane(Vector3 point1, Vector3 point2, Vector3 point3)
        {
            N.Plane plane = N.Plane.CreateFromVertices(point1.ToNumerics(), point2.ToNumerics(), point3.ToNumerics());
            Normal = Vector3.FromNumerics(plane.Normal);
            D = plane.D;
        }

        internal N.Plane ToNumerics() { return new N.Plane(Normal.ToNumerics(), D); }

        public void Normalize()
        {
            float num = 1f / Normal.Length();
            Normal *= num;
            D *= num;
        }
        public static Plane Normalize(Plane value) { value.Normalize(); return value; }
        public float Dot(Vector4 value) { return Normal.X * value.X + Normal.Y * value.Y + Normal.Z * value.Z + D * value.W; }
        public float DotCoordinate(Vector3 value) { return Vector3.Dot(Normal, value) + D; }
        public float DotNormal(Vector3 value) { return Vector3.Dot(Normal, value); }
        public PlaneIntersectionType Intersects(BoundingSphere sphere)
        {
            float distance = DotCoordinate(sphere.Center);
            if (distance > sphere.Radius) return PlaneIntersectionType.Front;
            if (distance < -sphere.Radius) return PlaneIntersectionType.Back;
            return PlaneIntersectionType.Intersecting;
        }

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
