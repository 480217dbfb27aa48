// Stand-in for XNA Framework 3.1: MathHelper.
using System;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float E = (float)Math.E;
        public const float Log10E = 0.4342945f;
        public const float Log2E = 1.442695f;
        public const float Pi = (float)Math.PI;
        public const float PiOver2 = (float)(Math.PI / 2.0);
        public const float PiOver4 = (float)(Math.PI / 4.0);
        public const float TwoPi = (float)(Math.PI * 2.0);

        public static float ToRadians(float degrees) { return degrees * (Pi / 180f); }
        public static float ToDegrees(float radians) { return radians * (180f / Pi); }
        public static float Clamp(float value, float min, float max)
        {
            value = (value > max) ? max : value;
            value = (value < min) ? min : value;
            return value;
        }
        public static float Lerp(float value1, float value2, float amount) { return value1 + (value2 - value1) * amount; }
        public static float Min(float value1, float value2) { return Math.Min(value1, value2); }
        public static float Max(float value1, float value2) { return Math.Max(value1, value2); }
        public static float Distance(float value1, float value2) { return Math.Abs(value1 - value2); }
        public static float SmoothStep(float value1, float value2, float amount)
        {
            float num = Clamp(amount, 0f, 1f);
            return Lerp(value1, value2, num * num * (3f - 2f * num));
        }
        public static float Hermite(float value1, float tangent1, float value2, float tangent2, float amount)
        {
            float s = amount, s2 = s * s, s3 = s2 * s;
            if (amount == 0f) return value1;
            if (amount == 1f) return value2;
            return (2f * s3 - 3f * s2 + 1f) * value1 + (s3 - 2f * s2 + s) * tangent1 + (-2f * s3 + 3f * s2) * value2 + (s3 - s2) * tangent2;
        }
        public static float CatmullRom(float value1, float value2, float value3, float value4, float amount)
        {
            float s2 = amount * amount, s3 = s2 * amount;
            return 0.5f * (2f * value2 + (-value1 + value3) * amount + (2f * value1 - 5f * value2 + 4f * value3 - value4) * s2 + (-value1 + 3f * value2 - 3f * value3 + value4) * s3);
        }
        public static float Barycentric(float value1, float value2, float value3, float amount1, float amount2)
        {
            return value1 + amount1 * (value2 - value1) + amount2 * (value3 - value1);
        }
        public static float WrapAngle(float angle)
        {
            angle = (float)Math.IEEERemainder(angle, 6.2831854820251465);
            if (angle <= -Pi) angle += TwoPi;
            else if (angle > Pi) angle -= TwoPi;
            return angle;
        }
    }
}
