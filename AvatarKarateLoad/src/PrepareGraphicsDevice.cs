/*
 * Applies the Settings flags to the graphics device manager's preferences before the device is
 * created: depth-stencil format, back buffer size, full screen, multisampling and the game's time
 * step. The constructor does all the work, using one helper to pick a supported stencil format and
 * one handler to force the sample count while device settings are prepared.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarKarateLoad
{
    public class PrepareGraphicsDevice
    {
        public PrepareGraphicsDevice(AvatarKarateLoad game, GraphicsDeviceManager graphicsDeviceManager)
        {
            if (Settings.withStencilMode)
            {
                // Only queried when the flag is set; throws if the default adapter supports none
                // of the four formats.
                graphicsDeviceManager.PreferredDepthStencilFormat = enableStencilMode();
            }

            if (Settings.withFullHD)
            {
                graphicsDeviceManager.PreferredBackBufferWidth = 1920;
                graphicsDeviceManager.PreferredBackBufferHeight = 1080;
            }
            else
            {
                graphicsDeviceManager.PreferredBackBufferWidth = 1280;
                graphicsDeviceManager.PreferredBackBufferHeight = 720;
            }

            if (Settings.WithFullscreen)
            {
                graphicsDeviceManager.IsFullScreen = true;
            }

            if (Settings.withAntiAliasing)
            {
                graphicsDeviceManager.PreferMultiSampling = true;
                // PreferMultiSampling alone lets the framework choose the samples; this handler
                // fixes the type at four.
                graphicsDeviceManager.PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(graphicsDeviceManager_PreparingDeviceSettings);
            }

            if (!Settings.withVertSyncOn)
            {
                // Unlocked: Update and Draw run as often as possible without waiting for the
                // retrace.
                game.IsFixedTimeStep = false;
                graphicsDeviceManager.SynchronizeWithVerticalRetrace = false;
            }
            else
            {
                game.IsFixedTimeStep = true;
                // 166667 ticks of 100 ns each is about 16.7 ms, roughly 60 updates per second.
                game.TargetElapsedTime = TimeSpan.FromTicks(166667);
                graphicsDeviceManager.SynchronizeWithVerticalRetrace = true;
            }
        }

        void graphicsDeviceManager_PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            // Quality 0 is the one level every adapter with four samples supports.
            e.GraphicsDeviceInformation.PresentationParameters.MultiSampleQuality = 0;
            e.GraphicsDeviceInformation.PresentationParameters.MultiSampleType = MultiSampleType.FourSamples;
        }

        /// <summary>
        /// Tries formats from most to fewest depth and stencil bits, using the current display
        /// format as both adapter and back buffer format, and returns the first one the hardware
        /// device accepts.
        /// </summary>
        DepthFormat enableStencilMode()
        {
            GraphicsAdapter adapter = GraphicsAdapter.DefaultAdapter;
            SurfaceFormat format = adapter.CurrentDisplayMode.Format;

            if (adapter.CheckDepthStencilMatch(DeviceType.Hardware, format, format, DepthFormat.Depth24Stencil8))
                return DepthFormat.Depth24Stencil8;
            else if (adapter.CheckDepthStencilMatch(DeviceType.Hardware, format, format, DepthFormat.Depth24Stencil8Single))
                return DepthFormat.Depth24Stencil8Single;
            else if (adapter.CheckDepthStencilMatch(DeviceType.Hardware, format, format, DepthFormat.Depth24Stencil4))
                return DepthFormat.Depth24Stencil4;
            else if (adapter.CheckDepthStencilMatch(DeviceType.Hardware, format, format, DepthFormat.Depth15Stencil1))
                return DepthFormat.Depth15Stencil1;
            else
                throw new InvalidOperationException("Could Not Find Stencil Buffer for Default Adapter");
        }
    }
}
