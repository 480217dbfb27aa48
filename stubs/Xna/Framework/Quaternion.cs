// Stand-in for XNA Framework 3.1: Quaternion (real math; System.Numerics does the work).
using System;
using System.Globalization;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Quaternion(Vector3 vectorPart, float scalarPart) { X = vectorPart.X; Y = vectorPart.Y; Z = vectorPart.Z; W = scalarPart; }

        internal N.Quaternion ToNumerics() { return new N.Quaternion(X, Y, Z, W); }
        internal static Quaternion FromNumerics(N.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }

        public static Quaternion Identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public float Length() { return ToNumerics().Length(); }
        public float LengthSquared() { return ToNumerics().LengthSquared(); }
        public void Normalize() { this = FromNumerics(N.Quaternion.Normalize(ToNumerics())); }
        public void Conjugate() { X = -X; Y = -Y; Z = -Z; }

        public static Quaternion Normalize(Quaternion quaternion) { return FromNumerics(N.Quaternion.Normalize(quaternion.ToNumerics())); }
        public static Quaternion Conjugate(Quaternion value) { return new Quaternion(-value.X, -value.Y, -value.Z, value.W); }
        public static Quaternion Inverse(Quaternion quaternion) { return FromNumerics(N.Quaternion.Inverse(quaternion.ToNumerics())); }
        public static float Dot(Quaternion quaternion1, Quaternion quaternion2) { return N.Quaternion.Dot(quaternion1.ToNumerics(), quaternion2.ToNumerics()); }
        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle) { return FromNumerics(N.Quaternion.CreateFromAxisAngle(axis.ToNumerics(), angle)); }
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll) { return FromNumerics(N.Quaternion.CreateFromYawPitchRoll(yaw, pitch, roll)); }
        public static Quaternion CreateFromRotationMatrix(Matrix matrix) { return FromNumerics(N.Quaternion.CreateFromRotationMatrix(matrix.ToNumerics())); }
        public static void CreateFromRotationMatrix(ref Matrix matrix, out Quaternion result) { result = CreateFromRotationMatrix(matrix); }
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
        public static Quaternion Concatenate(Quaternion value1, Quaternion value2) { return FromNumerics(N.Quaternion.Concatenate(value1.ToNumerics(), value2.ToNumerics())); }
        public static Quaternion Multiply(Quaternion quaternion1, Quaternion quaternion2) { return quaternion1 * quaternion2; }

        public static Quaternion operator *(Quaternion quaternion1, Quaternion quaternion2) { return FromNumerics(quaternion1.ToNumerics() * quaternion2.ToNumerics()); }
        public static Quaternion operator *(Quaternion quaternion1, float scaleFactor) { return FromNumerics(quaternion1.ToNumerics() * scaleFactor); }
        public static Quaternion operator +(Quaternion quaternion1, Quaternion quaternion2) { return FromNumerics(quaternion1.ToNumerics() + quaternion2.ToNumerics()); }
        public static Quaternion operator -(Quaternion quaternion1, Quaternion quaternion2) { return FromNumerics(quaternion1.ToNumerics() - quaternion2.ToNumerics()); }
        public static Quaternion operator -(Quaternion quaternion) { return FromNumerics(-quaternion.ToNumerics()); }
        public static bool operator ==(Quaternion quaternion1, Quaternion quaternion2)
        {
            return quaternion1.X == quaternion2.X && quaternion1.Y == quaternion2.Y && quaternion1.Z == quaternion2.Z && quaternion1.W == quaternion2.W;
        }
        public static bool operator !=(Quaternion quaternion1, Quaternion quaternion2) { return !(quaternion1 == quaternion2); }

        public bool Equals(Quaternion other) { return this == other; }
        public override bool Equals(object obj) { return obj is Quaternion && this == (Quaternion)obj; }
        public override int GetHashCode() { return X.GetHashCode() + Y.GetHashCode() + Z.GetHashCode() + W.GetHashCode(); }
        public override string ToString()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            return string.Format(culture, "{{X:{0} Y:{1} Z:{2} W:{3}}}", X.ToString(culture), Y.ToString(culture), Z.ToString(culture), W.ToString(culture));
        }
    }
}
