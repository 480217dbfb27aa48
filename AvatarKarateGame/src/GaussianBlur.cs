#region Using Directives

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

#endregion Using Directives

namespace AvatarKarateGame
{
    /// <summary>
    /// Helper class which encapsulates the logic for performing a Gaussian blur on a
    /// texture. The Gaussian blur algorithm is well known, but in brief, it works by
    /// blurring horizontally, then blurring the horizontally blurred textured vertically.
    /// As far as the hardware is concerned, this is a pixel shader which is applied
    /// separately twice, with two different input textures, one render target, and which
    /// uses a couple of different input parameters.
    /// </summary>
    internal class GaussianBlur
    {
        public RenderTarget2D RenderTarget;
        public SpriteBatch spriteBatch;

        static Effect effect;
        #region Fields

        EffectParameter weightsParameter;
        EffectParameter offsetsParameter;
        float[] sampleWeights;
        Vector2[] sampleOffsets;
        int width, height;

        #endregion

        public GaussianBlur()
        {

        }

        public void Initialize(ref GraphicsDevice grpahicsDevice, ref EffectManager effectManager, int width, int height, SurfaceFormat surfaceFormat, PresentationParameters presentationParameters)
        {
            this.width = width;
            this.height = height;
            spriteBatch = new SpriteBatch(grpahicsDevice);
            // The render target matches the blur size and the back buffer's multisampling, so both
            // blur passes can draw into it without a size or format mismatch.
            RenderTarget = new RenderTarget2D(grpahicsDevice, width, height, 1, surfaceFormat, presentationParameters.MultiSampleType, presentationParameters.MultiSampleQuality);
            // The effect is static, so every GaussianBlur instance shares whichever "Blur" shader
            // was loaded last.
            effect = effectManager.effectShader[effectManager.GetEffectNumber("Blur")];
        }

        /// <summary>
        /// Draws the specified texture over the whole screen, applying every pass
        /// of the blur effect with the current filter settings.
        /// </summary>
        public void DrawQuad(ref GraphicsDevice device, ref Texture2D texture)
        {
            // SetBlurEffectParameters must run before this, since it assigns both parameters and
            // arrays; otherwise these calls hit null references.
            weightsParameter.SetValue(sampleWeights);
            offsetsParameter.SetValue(sampleOffsets);

            // In immediate mode each quad is drawn at its Draw call, so it is shaded by the pass
            // begun just before it rather than by the default sprite shader.
            effect.Begin();
            // Draw using the spritebatch, which draws the texture as a quad
            // that fills the screen.
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.SaveState); 
            // Each pass draws the whole texture again, so an effect with several passes draws the
            // quad several times.
            for (int i = 0; i < effect.CurrentTechnique.Passes.Count; i++)
            {
                effect.CurrentTechnique.Passes[i].Begin();
                spriteBatch.Draw(texture, Vector2.Zero, Color.White);
                effect.CurrentTechnique.Passes[i].End();
            }
            spriteBatch.End();
            effect.End();
        }

        /// <summary>
        /// dx and dy are the texel step in one direction; a horizontal pass typically uses
        /// (1/width, 0) and a vertical pass uses (0, 1/height).
        /// </summary>
        public void SetBlurEffectParameters(float dx, float dy)
        {
            // Look up the sample weight and offset effect parameters.
            weightsParameter = effect.Parameters["SampleWeights"];
            // The shader's array length sets the tap count, so changing the shader changes the
            // filter without touching this code.
            offsetsParameter = effect.Parameters["SampleOffsets"];

            // Look up how many samples our Gaussian blur effect supports.
            int sampleCount = weightsParameter.Elements.Count;

            // Create temporary arrays for computing our filter settings.
            sampleWeights = new float[sampleCount];
            // With an odd count such as 15, one centre tap and 7 mirrored pairs fill every slot;
            // an even count would leave the last weight at zero and index past no slot.
            sampleOffsets = new Vector2[sampleCount];

            // The first sample always has a zero offset.
            sampleWeights[0] = ComputeGaussian(0);
            // The centre tap has a weight but no offset, and it is counted only once in the total.
            sampleOffsets[0] = new Vector2(0);

            // Maintain a sum of all the weighting values.
            float totalWeights = sampleWeights[0];

            // Add pairs of additional sample taps, positioned
            // along a line in both directions from the center.
            for (int i = 0; i < sampleCount / 2; i++)
            {
                // Store weights for the positive and negative taps.
                float weight = ComputeGaussian(i + 1);

                // Slots 2i+1 and 2i+2 hold the positive and negative taps at the same distance, so
                // the kernel stays symmetric.
                sampleWeights[i * 2 + 1] = weight;
                sampleWeights[i * 2 + 2] = weight;

                // Each weight is added twice because two taps share it.
                totalWeights += weight * 2;

                // To get the maximum amount of blurring from a limited number of
                // pixel shader samples, we take advantage of the bilinear filtering
                // hardware inside the texture fetch unit. If we position our texture
                // coordinates exactly halfway between two texels, the filtering unit
                // will average them for us, giving two samples for the price of one.
                // This allows us to step in units of two texels per sample, rather
                // than just one at a time. The 1.5 offset kicks things off by
                // positioning us nicely in between two texels.
                float sampleOffset = i * 2 + 1.5f;

                // For i = 0 the taps land 1.5 texels away, for i = 1 at 3.5, then 5.5, so each
                // fetch covers two texels.
                Vector2 delta = new Vector2(dx, dy) * sampleOffset;

                // Store texture coordinate offsets for the positive and negative taps.
                sampleOffsets[i * 2 + 1] = delta;
                sampleOffsets[i * 2 + 2] = -delta;
            }

            // Normalize the list of sample weightings, so they will always sum to one.
            for (int i = 0; i < sampleWeights.Length; i++)
            {
                // Normalizing keeps image brightness unchanged; without it the sum of these raw
                // Gaussian values would darken or brighten the result.
                sampleWeights[i] /= totalWeights;
            }

            // Tell the effect about our new filter settings.
            weightsParameter.SetValue(sampleWeights);
            offsetsParameter.SetValue(sampleOffsets);
        }

        /// <summary>
        /// Helper used by SetBlurEffectParameters - computes a single value from a
        /// Gaussian distribution. It's convenient that this function needs to work
        /// both at the pixel level and also at the texel level, because you can call
        /// it with whole number x values to compute pixel-space weights, or alternate
        /// between whole and half values for SetBlurEffectParameters for computing
        /// texel-space weights that take advantage of hardware texture filtering to
        /// sample multiple pixels at a time. This would not work if the code did any
        /// rounding internally.
        /// </summary>
        private float ComputeGaussian(float n)
        {
            // The spread is fixed at 4, so the blur width can only change through the sample count
            // or dx/dy.
            float standardDeviation = 4.0f;

            // The leading factor uses sqrt(2*pi*sigma) instead of sigma*sqrt(2*pi), but because
            // the weights are normalized afterwards only the exponential term affects the result.
            return (float)((1.0 / Math.Sqrt(2 * Math.PI * standardDeviation))
                * Math.Exp(-(n * n) / (2 * standardDeviation * standardDeviation)));
        }
    }
}
