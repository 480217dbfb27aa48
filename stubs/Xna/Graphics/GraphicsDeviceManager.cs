// Stand-in for XNA Framework 3.1: GraphicsDeviceManager creates the (drawing-nothing) device from the preferences the game sets.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager : IGraphicsDeviceService, IGraphicsDeviceManager, IDisposable
    {
        public static readonly int DefaultBackBufferWidth = 1280;
        public static readonly int DefaultBackBufferHeight = 720;

        /// <summary>
        /// Registers itself in the game's services as IGraphicsDeviceManager and IGraphicsDeviceService.
        /// </summary>
        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = DefaultBackBufferWidth;
            PreferredBackBufferHeight = DefaultBackBufferHeight;
            PreferredDepthStencilFormat = DepthFormat.Depth24;
            SynchronizeWithVerticalRetrace = true;
            game.Services.AddService(typeof(IGraphicsDeviceManager), this);
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        #region Properties
        public GraphicsDevice GraphicsDevice { get; private set; }

        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }

        public DepthFormat PreferredDepthStencilFormat { get; set; }

        public bool PreferMultiSampling { get; set; }

        public bool IsFullScreen { get; set; }

        public bool SynchronizeWithVerticalRetrace { get; set; }
        #endregion

        #region Events
        public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;
        public event EventHandler DeviceCreated;
        public event EventHandler DeviceDisposing;
        #endregion

        #region Device
        /// <summary>
        /// Builds the presentation parameters from the preferences, lets PreparingDeviceSettings edit them, then creates the device.
        /// </summary>
        public void CreateDevice()
        {
            GraphicsDeviceInformation information = PrepareDeviceSettings();
            // The device gets no window handle here. XNA passes the game window's handle.
            GraphicsDevice = new GraphicsDevice(information.Adapter, information.DeviceType, IntPtr.Zero, information.PresentationParameters);
            if (DeviceCreated != null)
                DeviceCreated(this, EventArgs.Empty);
        }

        GraphicsDeviceInformation PrepareDeviceSettings()
        {
            GraphicsDeviceInformation information = new GraphicsDeviceInformation();
            information.Adapter = GraphicsAdapter.DefaultAdapter;
            information.DeviceType = DeviceType.Hardware;
            information.PresentationParameters = CreatePresentationParameters();
            if (PreparingDeviceSettings != null)
                PreparingDeviceSettings(this, new PreparingDeviceSettingsEventArgs(information));
            return information;
        }

        PresentationParameters CreatePresentationParameters()
        {
            PresentationParameters presentationParameters = new PresentationParameters();
            presentationParameters.BackBufferWidth = PreferredBackBufferWidth;
            presentationParameters.BackBufferHeight = PreferredBackBufferHeight;
            presentationParameters.AutoDepthStencilFormat = PreferredDepthStencilFormat;
            // Multisampling is fixed at four samples here. XNA picks the best type the adapter
            // supports.
            presentationParameters.MultiSampleType = PreferMultiSampling ? MultiSampleType.FourSamples : MultiSampleType.None;
            // IsFullScreen and SynchronizeWithVerticalRetrace are never copied into the parameters
            // here. XNA sets the parameters' IsFullScreen and PresentationInterval from them.
            return presentationParameters;
        }

        public bool BeginDraw()
        {
            return GraphicsDevice != null && !GraphicsDevice.IsDisposed;
        }

        public void EndDraw()
        {
            GraphicsDevice.Present();
        }
        #endregion

        public void Dispose()
        {
            if (GraphicsDevice != null)
            {
                if (DeviceDisposing != null)
                    DeviceDisposing(this, EventArgs.Empty);
                GraphicsDevice.Dispose();
            }
        }
    }
}
