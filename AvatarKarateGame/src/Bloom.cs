#region File Description
//-----------------------------------------------------------------------------
// Gameplay mechanics for Karate (Avatar) game using the new Avatar models for XNA.
//-----------------------------------------------------------------------------
#endregion
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endregion
namespace AvatarKarateGame
{
    /// <summary>
    /// Draw is empty, so the component draws nothing by itself. DrawBloom must be called after the
    /// scene is in the backbuffer and before it is presented.
    /// </summary>
    public class Bloom : DrawableGameComponent
    {
        #region Fields
        private ContentManager contentManager;

        private GraphicsDevice graphicsDevice;

        private SpriteBatch spriteBatch;

        /// <summary>
        /// Inside this class, Settings refers to this field, not to the game's Settings class.
        /// </summary>
        public BloomSettings Settings = BloomSettings.PresetSettings[0];

        public IntermediateBuffer ShowBuffer = IntermediateBuffer.FinalResult;

        private Effect bloomExtractEffect;

        private Effect bloomCombineEffect;

        private Effect gaussianBlurEffect;

        private ResolveTexture2D resolveTarget;

        private RenderTarget2D renderTarget1;

        private RenderTarget2D renderTarget2;

        /// <summary>
        /// Blur weights and offsets are computed only on the first DrawBloom. Later changes to
        /// BlurAmount take effect only if this is set back to true.
        /// </summary>
        public bool isInitial = true;

        private EffectParameter weightsParameter;

        private EffectParameter offsetsParameter;

        private float[] sampleWeightsHorizontal;

        private float[] sampleWeithtsVertical;

        private Vector2[] sampleOffsetsHorizontal;

        private Vector2[] sampleOffsetsVertical;
        #endregion

        #region Methods
        public Bloom(Game game, ref ContentManager contentManager, ref GraphicsDevice graphicsDevice) : base(game)
        {
            this.contentManager = contentManager;
            this.graphicsDevice = graphicsDevice;
        }

        protected override void LoadContent()
        {
            // Create sprite batch
            spriteBatch = new SpriteBatch(graphicsDevice);

            // Load effects
            bloomExtractEffect = contentManager.Load<Effect>("Effect\\BloomExtract");
            bloomCombineEffect = contentManager.Load<Effect>("Effect\\BloomCombine");
            gaussianBlurEffect = contentManager.Load<Effect>("Effect\\GaussianBlur");

            // Look up the resolution and format of our main backbuffer.
            PresentationParameters pp = graphicsDevice.PresentationParameters;
            Int32 width = pp.BackBufferWidth;
            Int32 height = pp.BackBufferHeight;
            SurfaceFormat format = pp.BackBufferFormat;

            // Create a texture for rendering the main scene
            resolveTarget = new ResolveTexture2D(graphicsDevice, width, height, 1, format);

            // Example: a 1280x720 backbuffer gives 640x360 bloom targets.
            width /= 2;
            height /= 2;

            // Create two rendertargets for the bloom processing. These are half
            // the size of the backbuffer, in order to minimize fillrate costs.
            renderTarget1 = new RenderTarget2D(graphicsDevice, width, height, 1, format, pp.MultiSampleType, pp.MultiSampleQuality);
            renderTarget2 = new RenderTarget2D(graphicsDevice, width, height, 1, format, pp.MultiSampleType, pp.MultiSampleQuality);
        }

        protected override void UnloadContent()
        {
            resolveTarget.Dispose();
            renderTarget1.Dispose();
            renderTarget2.Dispose();
        }
        
        public override void Draw(GameTime gameTime)
        {   
        }

        public void DrawBloom(GameTime gameTime)
        {
            // Resolve the scene into a texture, so we can 
            // use it as input data for the bloom processing.
            graphicsDevice.ResolveBackBuffer(resolveTarget);

            // Pass 1: draw the scene into rendertarget 1, using a
            // shader that extracts only the brightest parts of the image.
            bloomExtractEffect.Parameters["BloomThreshold"].SetValue(Settings.BloomThreshold);

            DrawFullscreenQuad(resolveTarget, renderTarget1, bloomExtractEffect, IntermediateBuffer.PreBloom);

            // Pass 2: draw from rendertarget 1 into rendertarget 2, using a shader to apply a horizontal gaussian blur filter.
            if (isInitial)
            {
                SetBlurEffectParameters(1.0f / (float)renderTarget1.Width, 0, ref sampleWeightsHorizontal, ref sampleOffsetsHorizontal);
            }

            // These parameters are looked up in SetBlurEffectParameters, so they exist only after
            // the first call to it, which isInitial provides.
            weightsParameter.SetValue(sampleWeightsHorizontal);
            offsetsParameter.SetValue(sampleOffsetsHorizontal);

            DrawFullscreenQuad(renderTarget1.GetTexture(), renderTarget2, gaussianBlurEffect, IntermediateBuffer.BlurredHorizontally);

            // Pass 3: draw from rendertarget 2 back into rendertarget 1, using a shader to apply a vertical gaussian blur filter.
            if (isInitial)
            {
                SetBlurEffectParameters(0, 1.0f / (float)renderTarget1.Height, ref sampleWeithtsVertical, ref sampleOffsetsVertical);
            }

            weightsParameter.SetValue(sampleWeithtsVertical);
            offsetsParameter.SetValue(sampleOffsetsVertical);

            DrawFullscreenQuad(renderTarget2.GetTexture(), renderTarget1, gaussianBlurEffect, IntermediateBuffer.BlurredBothWays);

            // Pass 4: draw both rendertarget 1 and the original scene
            // image back into the main backbuffer, using a shader that
            // combines them to produce the final bloomed result.
            graphicsDevice.SetRenderTarget(0, null);

            EffectParameterCollection parameters = bloomCombineEffect.Parameters;

            parameters["BloomIntensity"].SetValue(Settings.BloomIntensity);
            parameters["BaseIntensity"].SetValue(Settings.BaseIntensity);
            parameters["BloomSaturation"].SetValue(Settings.BloomSaturation);
            parameters["BaseSaturation"].SetValue(Settings.BaseSaturation);

            // Sampler 1 receives the original scene. Sampler 0 receives the blurred bloom through
            // SpriteBatch.
            graphicsDevice.Textures[1] = resolveTarget;

            Viewport viewport = graphicsDevice.Viewport;

            DrawFullscreenQuad(renderTarget1.GetTexture(), viewport.Width, viewport.Height, bloomCombineEffect, IntermediateBuffer.FinalResult);
        
            // Cleared only after both blur setups have run once.
            isInitial = false;
        }

        private void DrawFullscreenQuad(Texture2D texture, RenderTarget2D renderTarget, Effect effect, IntermediateBuffer currentBuffer)
        {
            graphicsDevice.SetRenderTarget(0, renderTarget);

            DrawFullscreenQuad(texture, renderTarget.Width, renderTarget.Height, effect, currentBuffer);

            graphicsDevice.SetRenderTarget(0, null);
        }

        private void DrawFullscreenQuad(Texture2D texture, int width, int height, Effect effect, IntermediateBuffer currentBuffer)
        {
            // SpriteBlendMode.None forces SpriteBatch to draw directly into the render target.
            // Immediate mode draws each sprite at its Draw call, under the effect pass begun below.
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            
            // Begin effect if shader enabled
            if (ShowBuffer >= currentBuffer)
            {
                effect.Begin();

                // The begin and end calls are able to change graphicsDeviceIn render states, ie 
                // alphablend is off after Begin() is called, and is enabled again during End()
                effect.CurrentTechnique.Passes[0].Begin();
            }

            // Draw texture fullscreen
            spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);

            spriteBatch.End();

            if (ShowBuffer >= currentBuffer)
            {
                effect.CurrentTechnique.Passes[0].End();
                effect.End();
            }
        }

        private void SetBlurEffectParameters(float dx, float dy, ref float[] sampleWeights, ref Vector2[] sampleOffsets)
        {
            // Look up the sample weight and offset effect parameters.
            weightsParameter = gaussianBlurEffect.Parameters["SampleWeights"];
            offsetsParameter = gaussianBlurEffect.Parameters["SampleOffsets"];

            // Look up how many samples our gaussian blur effect supports.
            int sampleCount = weightsParameter.Elements.Count;

            // Create temporary arrays for computing our filter settings.
            sampleWeights = new float[sampleCount];

            sampleOffsets = new Vector2[sampleCount];

            // The first sample always has a zero offset.
            sampleWeights[0] = ComputeGaussian(0);

            sampleOffsets[0] = new Vector2(0);

            // Maintain a sum of all the weighting values.
            float totalWeights = sampleWeights[0];

            // Add pairs of additional sample taps, positioned 
            // along a line in both directions from the center.
            for (int i = 0; i < sampleCount / 2; i++)
            {
                // Store weights for the positive and negative taps.
                float weight = ComputeGaussian(i + 1);

                sampleWeights[i * 2 + 1] = weight;
                sampleWeights[i * 2 + 2] = weight;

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

                Vector2 delta = new Vector2(dx, dy) * sampleOffset;

                // Store texture coordinate offsets for the positive and negative taps.
                sampleOffsets[i * 2 + 1] = delta;
                sampleOffsets[i * 2 + 2] = -delta;
            }

            // Normalize the list of sample weightings, so they will always sum to one.
            for (int i = 0; i < sampleWeights.Length; i++)
            {
                sampleWeights[i] /= totalWeights;
            }
        }

        private float ComputeGaussian(float n)
        {
            float sigma = Settings.BlurAmount;

            // The leading factor is the same for every tap and cancels in the normalisation, so
            // only the exponent shapes the blur. BlurAmount must not be zero, or the result is
            // NaN.
            return (float)((1.0 / Math.Sqrt(2 * Math.PI * sigma)) * Math.Exp(-(n * n) / (2 * sigma * sigma)));
        }

        /// <summary>
        /// The order is significant because DrawFullscreenQuad compares these values with &gt;=.
        /// </summary>
        public enum IntermediateBuffer
        {
            PreBloom,
            BlurredHorizontally,
            BlurredBothWays,
            FinalResult,
        }
        #endregion
    }
}
