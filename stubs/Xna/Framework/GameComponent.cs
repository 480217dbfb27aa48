// Stand-in for XNA Framework 3.1: GameComponent and DrawableGameComponent.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GameComponent : IGameComponent, IUpdateable, IDisposable
    {
        private Game game;
        private bool enabled = true;
        private int updateOrder;

        public GameComponent(Game game)
        {
            this.game = game;
        }

        public Game Game { get { return game; } }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    OnEnabledChanged(this, EventArgs.Empty);
                }
            }
        }

        public int UpdateOrder
        {
            get { return updateOrder; }
            set
            {
                if (updateOrder != value)
                {
                    updateOrder = value;
                    OnUpdateOrderChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler EnabledChanged;
        public event EventHandler UpdateOrderChanged;
        public event EventHandler Disposed;

        public virtual void Initialize() { }

        public virtual void Update(GameTime gameTime) { }

        protected virtual void OnEnabledChanged(object sender, EventArgs args)
        {
            if (EnabledChanged != null)
            {
                EnabledChanged(this, args);
            }
        }

        protected virtual void OnUpdateOrderChanged(object sender, EventArgs args)
        {
            if (UpdateOrderChanged != null)
            {
                UpdateOrderChanged(this, args);
            }
        }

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
                    if (Disposed != null)
                    {
                        Disposed(this, EventArgs.Empty);
                    }
                }
            }
        }
    }

    public class DrawableGameComponent : GameComponent, IDrawable
    {
        private bool initialized;
        private bool visible = true;
        private int drawOrder;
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

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    OnVisibleChanged(this, EventArgs.Empty);
                }
            }
        }

        public int DrawOrder
        {
            get { return drawOrder; }
            set
            {
                if (drawOrder != value)
                {
                    drawOrder = value;
                    OnDrawOrderChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler VisibleChanged;
        public event EventHandler DrawOrderChanged;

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

        protected virtual void OnVisibleChanged(object sender, EventArgs args)
        {
            if (VisibleChanged != null)
            {
                VisibleChanged(this, args);
            }
        }

        protected virtual void OnDrawOrderChanged(object sender, EventArgs args)
        {
            if (DrawOrderChanged != null)
            {
                DrawOrderChanged(this, args);
            }
        }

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
