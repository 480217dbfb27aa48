// Stand-in for XNA Framework 3.1: MathHelper.
using System;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float PiOver2 = (float)(Math.PI / 2.0);
        public const float PiOver4 = (float)(Math.PI / 4.0);
        public const float TwoPi = (float)(Math.PI * 2.0);

        public static float ToRadians(float degrees) { return degrees * (Pi / 180f); }
        public static float Clamp(float value, float min, float max)
        {
            value = (value > max) ? max : value;
            value = (value < min) ? min : value;
            return value;
        }
        public static float Hermite(float value1, float tangent1, float value2, float tangent2, float amount)
        {
            float s = amount, s2 = s * s, s3 = s2 * s;
            if (amount == 0f) return value1;
            if (amount == 1f) return value2;
            return (2f * s3 - 3f * s2 + 1f) * value1 + (s3 - 2f * s2 + s) * tangent1 + (-2f * s3 + 3f * s2) * value2 + (s3 - s2) * tangent2;
        }
    }
}
