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
    /// Renders a shadow map into an off-screen single-float render target with its own depth
    /// buffer, optionally softening it with a horizontal then a vertical Gaussian blur pass. The
    /// constructor sizes these resources from Settings: the back-buffer size when anti-aliasing is
    /// on, otherwise a square of ShadowMapSize. BeginShadowMap goes before drawing shadow casters
    /// and EndShadowMap after, since Begin saves the device's depth buffer and End restores it.
    /// After EndShadowMap, depthTexture holds the texture to sample, blurred or raw, and
    /// depthRenderTargetTexture the raw one.
    /// </summary>
    class Shadow
    {
        #region Fields
        private GraphicsDevice graphicsDevice;

        private EffectManager effectManager;

        /// <summary>
        /// Texture to sample; EndShadowMap points it at the vertical blur result when blurring is
        /// on, otherwise at the raw map. It also carries the input handed to each blur pass.
        /// </summary>
        public Texture2D depthTexture;

        /// <summary>
        /// Unblurred shadow-map texture, refreshed on every EndShadowMap.
        /// </summary>
        public Texture2D depthRenderTargetTexture;

        private RenderTarget2D depthRenderTarget;

        private DepthStencilBuffer depthStencilBuffer;

        /// <summary>
        /// Device depth buffer saved by BeginShadowMap and put back by EndShadowMap.
        /// </summary>
        private DepthStencilBuffer depthStencilBufferOriginal;

        private GaussianBlur gaussianBlurHorizontal;

        private GaussianBlur gaussianBlurVertical;
        #endregion

        #region Methods
        public Shadow(ref GraphicsDevice graphicsDevice, ref EffectManager effectManager)
        {
            this.graphicsDevice = graphicsDevice;
            this.effectManager = effectManager;

            PresentationParameters presentationParameters = graphicsDevice.PresentationParameters;

            // Create RenderTarget and DepthStencilBuffer for Shadow mapping
            if (Settings.WithShadow)
            {
                // With anti-aliasing the map matches the back-buffer size, otherwise it is
                // ShadowMapSize on each side; both paths take the back buffer's multisample type
                // and quality.
                if (Settings.WithAntiAliasing)
                {
                    depthRenderTarget = new RenderTarget2D(graphicsDevice, presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight, 
                        1, SurfaceFormat.Single, presentationParameters.MultiSampleType, presentationParameters.MultiSampleQuality);

                    // The depth buffer mirrors the render target's size and multisampling, as
                    // Direct3D 9 requires to use them together, and reuses the device's current
                    // depth format.
                    depthStencilBuffer = new DepthStencilBuffer(graphicsDevice, presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight, 
                        graphicsDevice.DepthStencilBuffer.Format, presentationParameters.MultiSampleType, presentationParameters.MultiSampleQuality);
                }
                else
                {
                    depthRenderTarget = new RenderTarget2D(graphicsDevice, Settings.ShadowMapSize, Settings.ShadowMapSize, 1, SurfaceFormat.Single, presentationParameters.MultiSampleType,
                        presentationParameters.MultiSampleQuality);

                    depthStencilBuffer = new DepthStencilBuffer(graphicsDevice, Settings.ShadowMapSize, Settings.ShadowMapSize, graphicsDevice.DepthStencilBuffer.Format, presentationParameters.MultiSampleType, 
                        presentationParameters.MultiSampleQuality);
                }

                // Create Gaussian blur object for shadow map to get a softer shadow
                if (Settings.WithShadowBlur)
                {
                    // Both blur passes are sized like the shadow map but write Color format.
                    gaussianBlurHorizontal = new GaussianBlur();
                    gaussianBlurVertical = new GaussianBlur();

                    if (Settings.WithAntiAliasing)
                    {
                        gaussianBlurHorizontal.Initialize(ref graphicsDevice, ref effectManager, presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight, SurfaceFormat.Color, presentationParameters);
                        // Horizontal pass steps one texel in X and vertical one in Y; e.g. a
                        // 1024-wide map gives a step of 1/1024.
                        gaussianBlurHorizontal.SetBlurEffectParameters(1.0f / (float)presentationParameters.BackBufferWidth, 0);

                        gaussianBlurVertical.Initialize(ref graphicsDevice, ref effectManager, presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight, SurfaceFormat.Color, presentationParameters);
                        gaussianBlurVertical.SetBlurEffectParameters(0, 1.0f / (float)presentationParameters.BackBufferHeight);
                    }
                    else
                    {
                        gaussianBlurHorizontal.Initialize(ref graphicsDevice, ref effectManager, Settings.ShadowMapSize, Settings.ShadowMapSize, SurfaceFormat.Color, presentationParameters);
                        gaussianBlurHorizontal.SetBlurEffectParameters(1.0f / (float)Settings.ShadowMapSize, 0);

                        gaussianBlurVertical.Initialize(ref graphicsDevice, ref effectManager, Settings.ShadowMapSize, Settings.ShadowMapSize, SurfaceFormat.Color, presentationParameters);
                        gaussianBlurVertical.SetBlurEffectParameters(0, 1.0f / (float)Settings.ShadowMapSize);

                        
                    }
                }            
            }
        }

        /// <summary>
        /// The current depth buffer must be saved before it is replaced, because EndShadowMap
        /// restores from this saved reference.
        /// </summary>
        public void BeginShadowMap()
        {
            // Store current DepthStencilBuffer
            depthStencilBufferOriginal = graphicsDevice.DepthStencilBuffer;

            // Set new depthStencilBuffer for shadow map
            graphicsDevice.DepthStencilBuffer = depthStencilBuffer;

            // Set RenderTarget
            graphicsDevice.SetRenderTarget(0, depthRenderTarget);

            // Clear current color buffer
            graphicsDevice.Clear(Color.White);
        }

        public void EndShadowMap()
        {
            // Pass one reads the raw map into the horizontal target; pass two reads that result
            // into the vertical target.
            if (Settings.WithShadowBlur)
            {
                // Apply Gaussian blur horizontal
                graphicsDevice.SetRenderTarget(0, gaussianBlurHorizontal.RenderTarget);
                // Switching render target on the line above resolves the depth target, so
                // GetTexture can read it here.
                depthTexture = depthRenderTarget.GetTexture();
                gaussianBlurHorizontal.DrawQuad(ref graphicsDevice, ref depthTexture);

                // Apply Gaussian blur vertical
                graphicsDevice.SetRenderTarget(0, gaussianBlurVertical.RenderTarget);
                depthTexture = gaussianBlurHorizontal.RenderTarget.GetTexture();
                gaussianBlurVertical.DrawQuad(ref graphicsDevice, ref depthTexture);
            }

            // Reset to default RenderTarget and DepthStencilBuffer
            graphicsDevice.SetRenderTarget(0, null);

            // Both branches refresh the raw texture; only the blur branch points depthTexture at
            // the vertical pass result.
            if (Settings.WithShadowBlur)
            {
                depthRenderTargetTexture = depthRenderTarget.GetTexture();
                depthTexture = gaussianBlurVertical.RenderTarget.GetTexture();
            }
            else
            {
                depthRenderTargetTexture = depthRenderTarget.GetTexture();
                depthTexture = depthRenderTargetTexture;
            }

            // Set DepthStencilBuffer
            graphicsDevice.DepthStencilBuffer = depthStencilBufferOriginal;
        }
        #endregion
    }
}
