// Stand-in for XNA Framework 3.1: Quaternion (real math; System.Numerics does the work).
using System;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// No operators are defined here, unlike XNA, so quaternions cannot be multiplied, added or
    /// compared with ==.
    /// </summary>
    [Serializable]
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        internal N.Quaternion ToNumerics() { return new N.Quaternion(X, Y, Z, W); }
        internal static Quaternion FromNumerics(N.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }

        public static Quaternion Identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle) { return FromNumerics(N.Quaternion.CreateFromAxisAngle(axis.ToNumerics(), angle)); }
        public static Quaternion CreateFromRotationMatrix(Matrix matrix) { return FromNumerics(N.Quaternion.CreateFromRotationMatrix(matrix.ToNumerics())); }
        public static Quaternion Slerp(Quaternion quaternion1, Quaternion quaternion2, float amount)
        {
            return FromNumerics(N.Quaternion.Slerp(quaternion1.ToNumerics(), quaternion2.ToNumerics(), amount));
        }
        public static void Slerp(ref Quaternion quaternion1, ref Quaternion quaternion2, float amount, out Quaternion result) { result = Slerp(quaternion1, quaternion2, amount); }
        public static Quaternion Lerp(Quaternion quaternion1, Quaternion quaternion2, float amount)
        {
            return FromNumerics(N.Quaternion.Lerp(quaternion1.ToNumerics(), quaternion2.ToNumerics(), amount));
        }
        public static void Lerp(ref Quaternion quaternion1, ref Quaternion quaternion2, float amount, out Quaternion result) { result = Lerp(quaternion1, quaternion2, amount); }
    }
}
