// Stand-in for XNA Framework 3.1: BoundingBox (real math).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct BoundingBox : IEquatable<BoundingBox>
    {
        public const int CornerCount = 8;
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max) { Min = min; Max = max; }

        public Vector3[] GetCorners()
        {
            return new Vector3[]
            {
                new Vector3(Min.X, Max.Y, Max.Z), new Vector3(Max.X, Max.Y, Max.Z), new Vector3(Max.X, Min.Y, Max.Z), new Vector3(Min.X, Min.Y, Max.Z),
                new Vector3(Min.X, Max.Y, Min.Z), new Vector3(Max.X, Max.Y, Min.Z), new Vector3(Max.X, Min.Y, Min.Z), new Vector3(Min.X, Min.Y, Min.Z),
            };
        }

        public static BoundingBox CreateFromPoints(IEnumerable<Vector3> points)
        {
            Vector3 min = new Vector3(float.MaxValue);
            Vector3 max = new Vector3(float.MinValue);
            foreach (Vector3 point in points)
            {
                min = Vector3.Min(min, point);
                max = Vector3.Max(max, point);
            }
            return new BoundingBox(min, max);
        }
        public static BoundingBox CreateFromSphere(BoundingSphere sphere)
        {
            Vector3 radius = new Vector3(sphere.Radius);
            return new BoundingBox(sphere.Center - radius, sphere.Center + radius);
        }
        public static BoundingBox CreateMerged(BoundingBox original, BoundingBox additional)
        {
            return new BoundingBox(Vector3.Min(original.Min, additional.Min), Vector3.Max(original.Max, additional.Max));
        }

        public ContainmentType Contains(Vector3 point)
        {
            if (point.X < Min.X || point.X > Max.X || point.Y < Min.Y || point.Y > Max.Y || point.Z < Min.Z || point.Z > Max.Z)
            {
                return ContainmentType.Disjoint;
            }
            return ContainmentType.Contains;
        }
        public ContainmentType Contains(BoundingBox box)
        {
            if (Max.X < box.Min.X || Min.X > box.Max.X || Max.Y < box.Min.Y || Min.Y > box.Max.Y || Max.Z < box.Min.Z || Min.Z > box.Max.Z)
            {
                return ContainmentType.Disjoint;
            }
            if (Min.X <= box.Min.X && box.Max.X <= Max.X && Min.Y <= box.Min.Y && box.Max.Y <= Max.Y && Min.Z <= box.Min.Z && box.Max.Z <= Max.Z)
            {
                return ContainmentType.Contains;
            }
            return ContainmentType.Intersects;
        }
        public bool Intersects(BoundingBox box) { return Contains(box) != ContainmentType.Disjoint; }
        public bool Intersects(BoundingSphere sphere)
        {
            Vector3 nearest = Vector3.Clamp(sphere.Center, Min, Max);
            return Vector3.DistanceSquared(sphere.Center, nearest) <= sphere.Radius * sphere.Radius;
        }
        public float? Intersects(Ray ray) { return ray.Intersects(this); }

        public static bool operator ==(BoundingBox a, BoundingBox b) { return a.Min == b.Min && a.Max == b.Max; }
        public static bool operator !=(BoundingBox a, BoundingBox b) { return !(a == b); }
        public bool Equals(BoundingBox other) { return this == other; }
        public override bool Equals(object obj) { return obj is BoundingBox && this == (BoundingBox)obj; }
        public override int GetHashCode() { return Min.GetHashCode() + Max.GetHashCode(); }
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{Min:{0} Max:{1}}}", Min.ToString(), Max.ToString());
        }
    }
}
