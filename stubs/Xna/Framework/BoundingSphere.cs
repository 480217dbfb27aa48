// Stand-in for XNA Framework 3.1: BoundingSphere and ContainmentType (real math).
using System;

namespace Microsoft.Xna.Framework
{
    public enum ContainmentType
    {
        Disjoint,
        Contains,
        Intersects,
    }

    [Serializable]
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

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
        public bool Intersects(BoundingSphere sphere)
        {
            float radii = Radius + sphere.Radius;
            return Vector3.DistanceSquared(Center, sphere.Center) <= radii * radii;
        }
    }
}
