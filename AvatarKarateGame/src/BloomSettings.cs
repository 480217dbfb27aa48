namespace AvatarKarateGame
{
    /// <summary>
    /// One set of bloom values: how bright a pixel must be to glow, how far the glow spreads, and
    /// how strong and how colourful glow and scene are when they are combined again.
    /// </summary>
    public class BloomSettings
    {
        #region Fields

        /// <summary>
        /// Brightness from 0 to 1 below which a pixel does not glow.
        /// </summary>
        public readonly float BloomThreshold;

        /// <summary>
        /// Sigma of the gaussian blur in texels; it must not be zero.
        /// </summary>
        public readonly float BlurAmount;

        /// <summary>
        /// Weights of the glow and of the scene in the combined image.
        /// </summary>
        public readonly float BloomIntensity;
        public readonly float BaseIntensity;

        /// <summary>
        /// Colour saturation of the glow and of the scene; 0 is grey, 1 is unchanged.
        /// </summary>
        public readonly float BloomSaturation;
        public readonly float BaseSaturation;

        /// <summary>
        /// The presets BloomInput steps through; the first one is the default.
        /// </summary>
        public static BloomSettings[] PresetSettings =
        {
            //                threshold  blur  bloom  base  bloomSat  baseSat
            new BloomSettings(0.35f,     3.0f, 0.9f,  1.0f, 1.0f,     1.0f),
            new BloomSettings(0.6f,      2.0f, 0.6f,  1.0f, 0.8f,     1.0f),
            new BloomSettings(0.15f,     5.0f, 1.4f,  0.8f, 1.3f,     0.9f),
        };

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public BloomSettings(float bloomThreshold, float blurAmount, float bloomIntensity, float baseIntensity, float bloomSaturation, float baseSaturation)
        {
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }
    }
}
