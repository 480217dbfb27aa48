// Stand-in for XNA Framework 3.1: GraphicsDeviceInformation and PreparingDeviceSettingsEventArgs.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceInformation
    {
        private PresentationParameters presentationParameters = new PresentationParameters();

        /// <summary>
        /// This starts null here, whereas XNA starts it at the default adapter.
        /// </summary>
        public GraphicsAdapter Adapter { get; set; }
        public DeviceType DeviceType { get; set; }
        public PresentationParameters PresentationParameters
        {
            get { return presentationParameters; }
            set { presentationParameters = value; }
        }
    }

    public class PreparingDeviceSettingsEventArgs : EventArgs
    {
        private GraphicsDeviceInformation graphicsDeviceInformation;

        public PreparingDeviceSettingsEventArgs(GraphicsDeviceInformation graphicsDeviceInformation)
        {
            this.graphicsDeviceInformation = graphicsDeviceInformation;
        }

        public GraphicsDeviceInformation GraphicsDeviceInformation { get { return graphicsDeviceInformation; } }
    }
}
