// Stand-in for XNA Framework 3.1: BoundingSphere and ContainmentType (real math).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    public enum ContainmentType
    {
        Disjoint,
        Contains,
        Intersects,
    }

    [Serializable]
    public struct BoundingSphere : IEquatable<BoundingSphere>
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }

        /// <summary>
        /// The smallest sphere holding both; returns one of them when it already holds the other.
        /// </summary>
        public static BoundingSphere CreateMerged(BoundingSphere original, BoundingSphere additional)
        {
            Vector3 difference = additional.Center - original.Center;
            float distance = difference.Length();
            float radius1 = original.Radius;
            float radius2 = additional.Radius;
            if (radius1 + radius2 >= distance)
            {
                if (radius1 - radius2 >= distance)
                {
                    return original;
                }
                if (radius2 - radius1 >= distance)
                {
                    return additional;
                }
            }
            Vector3 direction = difference * (1f / distance);
            float near = Math.Min(-radius1, distance - radius2);
            float radius = (Math.Max(radius1, distance + radius2) - near) * 0.5f;
            BoundingSphere result;
            result.Center = original.Center + direction * (radius + near);
            result.Radius = radius;
            return result;
        }
        public static void CreateMerged(ref BoundingSphere original, ref BoundingSphere additional, out BoundingSphere result) { result = CreateMerged(original, additional); }

        public static BoundingSphere CreateFromPoints(IEnumerable<Vector3> points)
        {
            List<Vector3> list = new List<Vector3>(points);
            if (list.Count == 0)
            {
                throw new ArgumentException("points");
            }
            // Ritter's sphere: start from the two points farthest apart along the extreme axis, then grow.
            Vector3 first = list[0];
            Vector3 far1 = first;
            foreach (Vector3 point in list) if (Vector3.DistanceSquared(point, first) > Vector3.DistanceSquared(far1, first)) far1 = point;
            Vector3 far2 = far1;
            foreach (Vector3 point in list) if (Vector3.DistanceSquared(point, far1) > Vector3.DistanceSquared(far2, far1)) far2 = point;
            Vector3 center = (far1 + far2) * 0.5f;
            float radius = Vector3.Distance(far1, far2) * 0.5f;
            foreach (Vector3 point in list)
            {
                float distance = Vector3.Distance(point, center);
                if (distance > radius)
                {
                    float newRadius = (radius + distance) * 0.5f;
                    center += (point - center) * ((newRadius - radius) / distance);
                    radius = newRadius;
                }
            }
            return new BoundingSphere(center, radius);
        }
        public static BoundingSphere CreateFromBoundingBox(BoundingBox box)
        {
            return new BoundingSphere(Vector3.Lerp(box.Min, box.Max, 0.5f), Vector3.Distance(box.Min, box.Max) * 0.5f);
        }

        public BoundingSphere Transform(Matrix matrix)
        {
            float scaleX = matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12 + matrix.M13 * matrix.M13;
            float scaleY = matrix.M21 * matrix.M21 + matrix.M22 * matrix.M22 + matrix.M23 * matrix.M23;
            float scaleZ = matrix.M31 * matrix.M31 + matrix.M32 * matrix.M32 + matrix.M33 * matrix.M33;
            float scale = Math.Max(scaleX, Math.Max(scaleY, scaleZ));
            return new BoundingSphere(Vector3.Transform(Center, matrix), Radius * (float)Math.Sqrt(scale));
        }
        public void Transform(ref Matrix matrix, out BoundingSphere result) { result = Transform(matrix); }

        public ContainmentType Contains(BoundingSphere sphere)
        {
            float distance = Vector3.Distance(Center, sphere.Center);
            if (Radius + sphere.Radius < distance)
            {
                return ContainmentType.Disjoint;
            }
            if (Radius - sphere.Radius < distance)
            {
                return ContainmentType.Intersects;
            }
            return ContainmentType.Contains;
        }
        public ContainmentType Contains(Vector3 point)
        {
            return Vector3.DistanceSquared(point, Center) < Radius * Radius ? ContainmentType.Contains : ContainmentType.Disjoint;
        }
        public bool Intersects(BoundingSphere sphere)
        {
            float radii = Radius + sphere.Radius;
            return Vector3.DistanceSquared(Center, sphere.Center) <= radii * radii;
        }
        public bool Intersects(BoundingBox box) { return box.Intersects(this); }
        public float? Intersects(Ray ray) { return ray.Intersects(this); }
        public PlaneIntersectionType Intersects(Plane plane) { return plane.Intersects(this); }

        public static bool operator ==(BoundingSphere a, BoundingSphere b) { return a.Center == b.Center && a.Radius == b.Radius; }
        public static bool operator !=(BoundingSphere a, BoundingSphere b) { return !(a == b); }
        public bool Equals(BoundingSphere other) { return this == other; }
        public override bool Equals(object obj) { return obj is BoundingSphere && this == (BoundingSphere)obj; }
        public override int GetHashCode() { return Center.GetHashCode() + Radius.GetHashCode(); }
        public override string ToString()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            return string.Format(culture, "{{Center:{0} Radius:{1}}}", Center.ToString(), Radius.ToString(culture));
        }
    }
}
