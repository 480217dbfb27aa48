// Stand-in for XNA Framework 3.1: Ray (real math).
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Ray : IEquatable<Ray>
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction) { Position = position; Direction = direction; }

        public float? Intersects(BoundingSphere sphere)
        {
            Vector3 offset = sphere.Center - Position;
            float lengthSquared = offset.LengthSquared();
            float radiusSquared = sphere.Radius * sphere.Radius;
            if (lengthSquared <= radiusSquared)
            {
                return 0f;
            }
            float along = Vector3.Dot(Direction, offset);
            if (along < 0f)
            {
                return null;
            }
            float distanceSquared = lengthSquared - along * along;
            if (distanceSquared > radiusSquared)
            {
                return null;
            }
            return along - (float)Math.Sqrt(radiusSquared - distanceSquared);
        }
        public float? Intersects(BoundingBox box)
        {
            float near = float.MinValue;
            float far = float.MaxValue;
            float[] position = { Position.X, Position.Y, Position.Z };
            float[] direction = { Direction.X, Direction.Y, Direction.Z };
            float[] min = { box.Min.X, box.Min.Y, box.Min.Z };
            float[] max = { box.Max.X, box.Max.Y, box.Max.Z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(direction[i]) < 1e-6f)
                {
                    if (position[i] < min[i] || position[i] > max[i])
                    {
                        return null;
                    }
                    continue;
                }
                float t1 = (min[i] - position[i]) / direction[i];
                float t2 = (max[i] - position[i]) / direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far || far < 0f)
                {
                    return null;
                }
            }
            return Math.Max(near, 0f);
        }
        public float? Intersects(Plane plane)
        {
            float along = Vector3.Dot(plane.Normal, Direction);
            if (Math.Abs(along) < 1e-5f)
            {
                return null;
            }
            float distance = -plane.DotCoordinate(Position) / along;
            if (distance < 0f)
            {
                return null;
            }
            return distance;
        }

        public static bool operator ==(Ray a, Ray b) { return a.Position == b.Position && a.Direction == b.Direction; }
        public static bool operator !=(Ray a, Ray b) { return !(a == b); }
        public bool Equals(Ray other) { return this == other; }
        public override bool Equals(object obj) { return obj is Ray && this == (Ray)obj; }
        public override int GetHashCode() { return Position.GetHashCode() + Direction.GetHashCode(); }
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{Position:{0} Direction:{1}}}", Position.ToString(), Direction.ToString());
        }
    }
}
