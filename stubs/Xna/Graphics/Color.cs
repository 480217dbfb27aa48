// Stand-in for XNA Framework 3.1: Color (in Graphics in 3.1), a packed 8-bit RGBA value with the named colours in use.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Four bytes packed as ARGB in one uint, as in XNA 3.1.
    /// </summary>
    [Serializable]
    public struct Color
    {
        #region Fields
        uint packedValue;
        #endregion

        #region Constructors
        private Color(uint packedValue)
        {
            this.packedValue = packedValue;
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            packedValue = ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | b;
        }

        public Color(float r, float g, float b, float a)
            : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a))
        {
        }

        public Color(Vector3 vector)
            : this(vector.X, vector.Y, vector.Z, 1.0f)
        {
        }

        public Color(Color rgb, byte a)
            : this(rgb.R, rgb.G, rgb.B, a)
        {
        }

        public Color(Color rgb, float a)
            : this(rgb.R, rgb.G, rgb.B, ToByte(a))
        {
        }

        static byte ToByte(float value)
        {
            if (float.IsNaN(value))
                return 0;
            return (byte)Math.Round(Math.Clamp(value, 0.0f, 1.0f) * 255.0f);
        }
        #endregion

        #region Properties
        public byte R
        {
            get { return (byte)(packedValue >> 16); }
            set { packedValue = (packedValue & 0xFF00FFFF) | ((uint)value << 16); }
        }

        public byte G
        {
            get { return (byte)(packedValue >> 8); }
            set { packedValue = (packedValue & 0xFFFF00FF) | ((uint)value << 8); }
        }

        public byte B
        {
            get { return (byte)packedValue; }
            set { packedValue = (packedValue & 0xFFFFFF00) | value; }
        }

        public byte A
        {
            get { return (byte)(packedValue >> 24); }
            set { packedValue = (packedValue & 0x00FFFFFF) | ((uint)value << 24); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// XNA's Color also offers ToVector4, a PackedValue property and the == and != operators,
        /// none of which exist in this stub.
        /// </summary>
        public Vector3 ToVector3()
        {
            return new Vector3(R / 255.0f, G / 255.0f, B / 255.0f);
        }

        public static Color Lerp(Color value1, Color value2, float amount)
        {
            return new Color(LerpByte(value1.R, value2.R, amount), LerpByte(value1.G, value2.G, amount),
                             LerpByte(value1.B, value2.B, amount), LerpByte(value1.A, value2.A, amount));
        }

        static byte LerpByte(byte value1, byte value2, float amount)
        {
            return (byte)Math.Clamp((int)Math.Round(value1 + (value2 - value1) * amount), 0, 255);
        }
        #endregion

        #region Named colours
        /// <summary>
        /// This stub defines only these named colours; XNA's Color also has the rest of its named
        /// set, such as Blue, Green and TransparentBlack, so code using those will not compile
        /// against it.
        /// </summary>
        public static Color Black { get { return new Color(0xFF000000); } }
        public static Color Coral { get { return new Color(0xFFFF7F50); } }
        public static Color Cyan { get { return new Color(0xFF00FFFF); } }
        public static Color DarkGreen { get { return new Color(0xFF006400); } }
        public static Color DarkRed { get { return new Color(0xFF8B0000); } }
        public static Color GreenYellow { get { return new Color(0xFFADFF2F); } }
        public static Color Indigo { get { return new Color(0xFF4B0082); } }
        public static Color LawnGreen { get { return new Color(0xFF7CFC00); } }
        public static Color LightBlue { get { return new Color(0xFFADD8E6); } }
        public static Color LightGreen { get { return new Color(0xFF90EE90); } }
        public static Color LightPink { get { return new Color(0xFFFFB6C1); } }
        public static Color LightYellow { get { return new Color(0xFFFFFFE0); } }
        public static Color Lime { get { return new Color(0xFF00FF00); } }
        public static Color PaleGoldenrod { get { return new Color(0xFFEEE8AA); } }
        public static Color Peru { get { return new Color(0xFFCD853F); } }
        public static Color Red { get { return new Color(0xFFFF0000); } }
        public static Color White { get { return new Color(0xFFFFFFFF); } }
        public static Color WhiteSmoke { get { return new Color(0xFFF5F5F5); } }
        public static Color Yellow { get { return new Color(0xFFFFFF00); } }
        #endregion
    }
}
