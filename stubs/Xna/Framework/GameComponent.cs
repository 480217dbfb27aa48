// Stand-in for XNA Framework 3.1: GameComponent and DrawableGameComponent.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GameComponent : IGameComponent, IUpdateable, IDisposable
    {
        private Game game;

        public GameComponent(Game game)
        {
            this.game = game;
        }

        public Game Game { get { return game; } }

        /// <summary>
        /// Setting it raises no event here; XNA raises EnabledChanged, and UpdateOrderChanged for
        /// UpdateOrder.
        /// </summary>
        public bool Enabled { get; set; } = true;

        public int UpdateOrder { get; set; }

        public virtual void Initialize() { }

        public virtual void Update(GameTime gameTime) { }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing takes the component out of its game's Components, as XNA does.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this)
                {
                    if (Game != null)
                    {
                        Game.Components.Remove(this);
                    }
                }
            }
        }
    }

    public class DrawableGameComponent : GameComponent, IDrawable
    {
        private bool initialized;
        private IGraphicsDeviceService deviceService;

        public DrawableGameComponent(Game game)
            : base(game)
        {
        }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                if (deviceService == null && Game != null)
                {
                    deviceService = Game.Services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
                }
                return deviceService == null ? null : deviceService.GraphicsDevice;
            }
        }

        /// <summary>
        /// Setting it raises no event here; XNA raises VisibleChanged, and DrawOrderChanged for
        /// DrawOrder.
        /// </summary>
        public bool Visible { get; set; } = true;

        public int DrawOrder { get; set; }

        /// <summary>
        /// The first call loads the content when the device exists already, otherwise once it is created.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (!initialized)
            {
                deviceService = Game.Services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
                if (deviceService == null)
                {
                    throw new InvalidOperationException("The game has no IGraphicsDeviceService.");
                }
                deviceService.DeviceCreated += new EventHandler(DeviceCreated);
                if (deviceService.GraphicsDevice != null)
                {
                    LoadContent();
                }
            }
            initialized = true;
        }

        private void DeviceCreated(object sender, EventArgs e)
        {
            LoadContent();
        }

        public virtual void Draw(GameTime gameTime) { }

        protected virtual void LoadContent() { }

        protected virtual void UnloadContent() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnloadContent();
                if (deviceService != null)
                {
                    deviceService.DeviceCreated -= new EventHandler(DeviceCreated);
                }
            }
            base.Dispose(disposing);
        }
    }
}
