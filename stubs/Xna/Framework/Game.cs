// Stand-in for XNA Framework 3.1: Game, run headless (no window): fixed 1/60 s frames, paced to real time only by Run.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        #region Fields

        /// <summary>The last game constructed; typed `close` lines and the tests reach it here.</summary>
        internal static Game HostInstance;

        /// <summary>Set by Exit; Run stops after the current frame.</summary>
        internal bool IsExiting;

        private static readonly TimeSpan frameTime = TimeSpan.FromTicks(166667);
        private static Thread inputReader;

        private GameComponentCollection components = new GameComponentCollection();
        private GameServiceContainer services = new GameServiceContainer();
        private List<IGameComponent> notYetInitialized = new List<IGameComponent>();
        private bool componentsInitialized;
        private bool started;
        private ContentManager content;
        private IGraphicsDeviceManager graphicsDeviceManager;
        private IGraphicsDeviceService graphicsDeviceService;
        private GameTime gameTime = new GameTime();
        private TimeSpan targetElapsedTime = frameTime;

        #endregion

        public Game()
        {
            HostInstance = this;
            components.ComponentAdded += new EventHandler<GameComponentCollectionEventArgs>(GameComponentAdded);
            components.ComponentRemoved += new EventHandler<GameComponentCollectionEventArgs>(GameComponentRemoved);
            content = new ContentManager(services);
            IsFixedTimeStep = true;
        }

        #region Properties

        public GameComponentCollection Components { get { return components; } }
        public GameServiceContainer Services { get { return services; } }
        public ContentManager Content { get { return content; } }
        public GraphicsDevice GraphicsDevice
        {
            get
            {
                if (graphicsDeviceService == null)
                {
                    graphicsDeviceService = services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
                }
                return graphicsDeviceService == null ? null : graphicsDeviceService.GraphicsDevice;
            }
        }
        /// <summary>
        /// Never read in this stub: every frame is the fixed 1/60 s step, and a late frame is not
        /// caught up with extra updates as XNA's fixed step does.
        /// </summary>
        public bool IsFixedTimeStep { get; set; }
        public TimeSpan TargetElapsedTime
        {
            get { return targetElapsedTime; }
            // This stub stores the value, but Tick and Run keep using the fixed 1/60 s frame and a
            // value of zero or less is accepted; XNA uses it as the frame length and throws
            // ArgumentOutOfRangeException for zero or less.
            set
            {
                targetElapsedTime = value;
            }
        }

        #endregion

        #region Run and frames

        /// <summary>
        /// Starts the game, reads typed input lines from standard input on a background thread and runs frames at 60 Hz until Exit.
        /// </summary>
        public void Run()
        {
            StartHeadless();
            StartInputReader();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan nextFrame = TimeSpan.Zero;
            while (!IsExiting)
            {
                Tick();
                nextFrame += frameTime;
                TimeSpan wait = nextFrame - clock.Elapsed;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
                else
                {
                    // Behind (a long load): no catching up, the next frame starts now.
                    nextFrame = clock.Elapsed;
                }
            }
            EndRun();
            UnloadContent();
        }

        private static void StartInputReader()
        {
            if (inputReader != null)
            {
                return;
            }
            inputReader = new Thread(delegate()
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    TypedInput.Feed(line);
                }
            });
            inputReader.IsBackground = true;
            inputReader.Name = "Typed input";
            inputReader.Start();
        }

        /// <summary>
        /// Creates the device, initialises the game and its components and loads content; later calls do nothing.
        /// </summary>
        internal void StartHeadless()
        {
            if (started)
            {
                return;
            }
            started = true;
            graphicsDeviceManager = services.GetService(typeof(IGraphicsDeviceManager)) as IGraphicsDeviceManager;
            if (graphicsDeviceManager != null)
            {
                graphicsDeviceManager.CreateDevice();
            }
            Initialize();
            BeginRun();
        }

        /// <summary>
        /// Runs one frame at once: 1/60 s of game and real time, the typed input and Guide advanced first.
        /// </summary>
        public void Tick()
        {
            StartHeadless();
            HostOutput.Frame++;
            TypedInput.NextFrame();
            Guide.NextFrame();
            gameTime.ElapsedGameTime = frameTime;
            gameTime.TotalGameTime += frameTime;
            // Real time advances by the fixed frame here, unlike XNA, which measures it with its
            // clock.
            gameTime.ElapsedRealTime = frameTime;
            gameTime.TotalRealTime += frameTime;
            Update(gameTime);
            if (BeginDraw())
            {
                Draw(gameTime);
                EndDraw();
            }
        }

        /// <summary>Only sets the flag: Run stops after the current frame.</summary>
        public void Exit()
        {
            IsExiting = true;
        }

        /// <summary>
        /// Does nothing here; XNA makes the next update skip catching up, which has no effect in
        /// this stub because elapsed time is always one frame.
        /// </summary>
        public void ResetElapsedTime() { }

        #endregion

        #region Virtuals

        /// <summary>
        /// Initialises every component added so far (and those they add); later ones are initialised when added. Then loads content.
        /// </summary>
        protected virtual void Initialize()
        {
            HookDeviceEvents();
            while (notYetInitialized.Count != 0)
            {
                IGameComponent component = notYetInitialized[0];
                notYetInitialized.RemoveAt(0);
                component.Initialize();
            }
            componentsInitialized = true;
            if (graphicsDeviceService != null && graphicsDeviceService.GraphicsDevice != null)
            {
                LoadContent();
            }
        }

        protected virtual void LoadContent() { }

        protected virtual void UnloadContent() { }

        protected virtual void BeginRun() { }

        protected virtual void EndRun() { }

        /// <summary>Updates the enabled components in UpdateOrder, from a copy, so a frame may add or remove components.</summary>
        protected virtual void Update(GameTime gameTime)
        {
            IUpdateable[] updateables = components.Snapshot().OfType<IUpdateable>().OrderBy(u => u.UpdateOrder).ToArray();
            foreach (IUpdateable updateable in updateables)
            {
                if (updateable.Enabled)
                {
                    updateable.Update(gameTime);
                }
            }
        }

        /// <summary>Draws the visible components in DrawOrder, from a copy.</summary>
        protected virtual void Draw(GameTime gameTime)
        {
            IDrawable[] drawables = components.Snapshot().OfType<IDrawable>().OrderBy(d => d.DrawOrder).ToArray();
            foreach (IDrawable drawable in drawables)
            {
                if (drawable.Visible)
                {
                    drawable.Draw(gameTime);
                }
            }
        }

        protected virtual bool BeginDraw()
        {
            if (graphicsDeviceManager != null && !graphicsDeviceManager.BeginDraw())
            {
                return false;
            }
            return true;
        }

        protected virtual void EndDraw()
        {
            if (graphicsDeviceManager != null)
            {
                graphicsDeviceManager.EndDraw();
            }
        }

        #endregion

        #region Components and device

        private void GameComponentAdded(object sender, GameComponentCollectionEventArgs e)
        {
            if (componentsInitialized)
            {
                e.GameComponent.Initialize();
            }
            else
            {
                notYetInitialized.Add(e.GameComponent);
            }
        }

        private void GameComponentRemoved(object sender, GameComponentCollectionEventArgs e)
        {
            if (!componentsInitialized)
            {
                notYetInitialized.Remove(e.GameComponent);
            }
        }

        private void HookDeviceEvents()
        {
            graphicsDeviceService = services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
            if (graphicsDeviceService != null)
            {
                graphicsDeviceService.DeviceCreated += new EventHandler(DeviceCreated);
            }
        }

        private void DeviceCreated(object sender, EventArgs e)
        {
            LoadContent();
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Disposes the components, then the graphics device manager.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this)
                {
                    IGameComponent[] array = components.Snapshot();
                    foreach (IGameComponent component in array)
                    {
                        IDisposable disposable = component as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                    IDisposable manager = graphicsDeviceManager as IDisposable;
                    if (manager != null)
                    {
                        manager.Dispose();
                    }
                    if (graphicsDeviceService != null)
                    {
                        graphicsDeviceService.DeviceCreated -= new EventHandler(DeviceCreated);
                    }
                }
            }
        }

        #endregion
    }
}
