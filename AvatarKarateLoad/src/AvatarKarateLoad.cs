/*
 * Shows a loading screen while the main game component is built, then hands drawing over to the
 * game components. On the first Update, the main thread starts a worker thread and then constructs
 * AvatarKarate. While that runs, the worker wakes about every 100 ms, picks a logo from the
 * elapsed time, and calls Draw and Present itself. When construction ends,
 * AvatarKarate.IsGameLoaded is set, the worker is signalled and joined, and the menu is added.
 * Draw reads that flag to choose between the logo screen and base.Draw, and reads the logo choice
 * the worker writes.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using AvatarKarateGame;
using AvatarKarateMenu;
using UtilityLib;

namespace AvatarKarateLoad
{
    public class AvatarKarateLoad : Game
    {
        ContentManager contentManager = null;
        GraphicsDeviceManager graphicsDeviceManager = null;
        PrepareGraphicsDevice prepareGraphicsDevice = null;

        GraphicsDevice graphicsDevice = null;

        AvatarKarate avatarKarate = null;
        MenuSystem menuSystem = null;
        SpriteBatch spriteBatch = null;

        Texture2D[] textureLogo = null;
        /// <summary>
        /// Built from the enum so that each name sits at its enum value's index; Draw indexes
        /// textureLogo by casting logoEnum to int.
        /// </summary>
        String[] textureLogoName = new String[] { LogoEnum.PriroFen.ToString(), LogoEnum.Bradeto.ToString() };
        LogoEnum logoEnum = LogoEnum.PriroFen;

        Vector2 logoPosition = Vector2.Zero;

        TimeSpan showLogoTimer = TimeSpan.Zero;
        /// <summary>
        /// While the shared timer is below 8 seconds the worker shows the first logo, after that
        /// the second.
        /// </summary>
        TimeSpan showLogoPriroFen = TimeSpan.FromSeconds(8);
        TimeSpan showLogoBradeto = TimeSpan.FromSeconds(20);

        Texture2D textureLoadingAnimation = null;
        Thread backgroundThread = null;
        EventWaitHandle backgroundThreadExit = null;
        GameTime loadStartTime = null;
        /// <summary>
        /// Advanced by 0.04 on every loading-screen Draw rather than by real time, so the animation
        /// speed follows the draw rate.
        /// </summary>
        float animationTimer = 0;

        /// <summary>
        /// When false, Back on the first pad exits, no menu is created, and the game becomes
        /// visible as soon as it is loaded.
        /// </summary>
        bool withMenu = true;
        bool isInitialized = false;

        SoundEffect loading = null;
        SoundEffect gong = null;
        bool isIntroPlayed = false;

        /// <summary>
        /// Graphics preferences are set here because PrepareGraphicsDevice only changes the
        /// manager's preferred settings, which must be in place before Initialize creates the
        /// device.
        /// </summary>
        public AvatarKarateLoad()
            : base()
        {
            contentManager = this.Content;
            contentManager.RootDirectory = "Content";

            graphicsDeviceManager = new GraphicsDeviceManager(this);
            prepareGraphicsDevice = new PrepareGraphicsDevice(this, graphicsDeviceManager);

            if (Settings.WithTrialMode)
            {
                Guide.SimulateTrialMode = true;
            }

            Utility.Game = this;

            // Drawn after the screens so the counter overlays them.
            Utility.FrameRateCounter.DrawOrder = (int)GlobalSettings.ComponentDrawOrder.FrameRateCounter;

            Utility.FrameRateCounter.showFPS = Settings.showFPS;
            Utility.FrameRateCounter.showGC = Settings.showGC;
            Utility.FrameRateCounter.showMemory = Settings.showMemory;
            Utility.FrameRateCounter.showSafeArea = Settings.showSafeArea;

            // Binds the console's show_svn command.
            Utility.ReadSvnInformation();

            XmlSerializer XmlSettings = new XmlSerializer(typeof(int));
        }

        protected override void Initialize()
        {
            graphicsDevice = graphicsDeviceManager.GraphicsDevice;
            // Created but not started; Update starts it on its first call. The event starts
            // unsignalled, so the worker's loop runs until Update sets it.
            backgroundThread = new Thread(BackgroundWorkerThread);
            backgroundThreadExit = new ManualResetEvent(false);
            // base.Initialize calls LoadContent, so the sprite batch and textures exist before the
            // first Update or Draw.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(graphicsDevice);
            textureLogo = new Texture2D[textureLogoName.Length];

            for (int i = 0; i < textureLogoName.Length; ++i)
            {
                // Loaded in name order so textureLogo matches the enum indices.
                textureLogo[i] = contentManager.Load<Texture2D>(@"Logo\" + textureLogoName[i]);
            }

            textureLoadingAnimation = contentManager.Load<Texture2D>(@"Logo\LoadingAnimation");

            loading = contentManager.Load<SoundEffect>(@"Sound\loading");
            // Plays at 60% volume during loading; Update disposes it once the intro gong plays.
            loading.Play(0.6f, 0.0f, 0.0f);

            gong = contentManager.Load<SoundEffect>(@"Sound\intro");

            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            Components.Remove(avatarKarate);
        }

        protected override void Update(GameTime gameTime)
        {
            if (!withMenu)
            {
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                {
                    this.Exit();
                }
            }
            
            // Runs only on the first Update: the whole load happens inside this call, blocking the
            // main thread while the worker keeps drawing.
            if (!isInitialized)
            {
                if (backgroundThread != null)
                {
                    backgroundThread.Start();
                    // GetGameTime adds its elapsed times onto this snapshot's totals.
                    loadStartTime = gameTime;
                }

                // The long-running step: the worker thread presents loading frames while this
                // constructor runs.
                avatarKarate = new AvatarKarate(this, contentManager, graphicsDeviceManager, Settings.withAntiAliasing);
                avatarKarate.Visible = false;
                avatarKarate.Enabled = true;
                Components.Add(avatarKarate);

                AvatarKarateGame.Settings.RenderScene = false;
                // Once set, Draw, including calls from the worker, switches to base.Draw.
                AvatarKarate.IsGameLoaded = true;

                if (backgroundThread != null)
                {
                    // Signal, then join, so the worker has stopped touching the graphics device
                    // before the menu and later frames use it.
                    backgroundThreadExit.Set();
                    backgroundThread.Join();
                }

                if (withMenu)
                {
                    menuSystem = new MenuSystem(this, ref contentManager, ref graphicsDeviceManager, ref avatarKarate);
                    Components.Add(menuSystem);

                    SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(menuSystem.SignedInGamer_SignedOut);
                    SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(menuSystem.SignedInGamer_SignedIn);
                }

                isInitialized = true;
            }
            else
            {
                // After loading, the main thread keeps advancing the same timer the worker
                // advanced during loading.
                showLogoTimer += gameTime.ElapsedGameTime;
            }

            base.Update(gameTime);

            if (AvatarKarate.IsGameLoaded)
            {
                if (!withMenu)
                {
                    avatarKarate.Visible = true;
                }
                else
                {
                    // Guarded by isIntroPlayed, so the gong plays and the loading sound is
                    // disposed only on the first loaded frame.
                    if (!isIntroPlayed)
                    {
                        isIntroPlayed = true;
                        gong.Play(0.4f, 0.0f, 0.0f);
                        loading.Dispose();
                    }

                    // With the menu, the game only updates while it is visible, so hiding it also
                    // stops its updates.
                    if (avatarKarate.Visible)
                    {
                        avatarKarate.Enabled = true;
                    }
                    else
                    {
                        avatarKarate.Enabled = false;
                    }
                }
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            if (!AvatarKarate.IsGameLoaded)
            {
                // Centers the current logo: at 1280 wide, a 640-pixel logo gets X = (1280 - 640) /
                // 2 = 320.
                logoPosition.X = (graphicsDeviceManager.PreferredBackBufferWidth - textureLogo[(int)logoEnum].Width) / 2.0f;
                logoPosition.Y = (graphicsDeviceManager.PreferredBackBufferHeight - textureLogo[(int)logoEnum].Height) / 2.0f;

                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                spriteBatch.Draw(textureLogo[(int)logoEnum],
                    logoPosition,
                    Color.White);

                animationTimer += 0.04f;
                // The strip holds 32 frames side by side; each draw adds 0.04 * 32 = 1.28 frames,
                // so after 10 draws the timer is 0.4 and the frame is (int)12.8 = 12.
                var frame = (int)(animationTimer * 32) % 32;

                // At 1280x720 the destination's left edge is 153.6 minus a 64th of the strip
                // width, truncated, and its top is 648 minus the strip height, so its bottom sits
                // at 90% down. Source X steps by one frame width, and source Y stays 0 because
                // frame is below 32.
                spriteBatch.Draw(textureLoadingAnimation,
                    new Rectangle(
                        (int)((graphicsDeviceManager.PreferredBackBufferWidth * 0.12) - (textureLoadingAnimation.Width / 64)),
                        (int)((graphicsDeviceManager.PreferredBackBufferHeight * 0.90) - (textureLoadingAnimation.Height / 1)),
                        textureLoadingAnimation.Width / 32,
                        textureLoadingAnimation.Height / 1),
                    new Rectangle(
                        (int)(textureLoadingAnimation.Width / 32.0f) * (frame % 32),
                        (int)(textureLoadingAnimation.Height / 1.0f) * (frame / 32),
                        textureLoadingAnimation.Width / 32,
                        textureLoadingAnimation.Height / 1),
                    Color.White);

                spriteBatch.End();
            }
            else
            {
                base.Draw(gameTime);
            }
        }

        /// <summary>
        /// Runs on the worker until backgroundThreadExit is set. WaitOne returns false after each
        /// 100 ms timeout, so each pass draws one loading frame, about ten per second, and a true
        /// return ends the loop.
        /// </summary>
        void BackgroundWorkerThread()
        {
            long lastTime = Stopwatch.GetTimestamp();

            while (!backgroundThreadExit.WaitOne(100, false))
            {
                // lastTime is updated by ref, so each pass measures only the time since the
                // previous pass.
                GameTime gameTime = GetGameTime(ref lastTime);

                showLogoTimer += gameTime.ElapsedGameTime;

                if (showLogoTimer < showLogoPriroFen)
                {
                    logoEnum = LogoEnum.PriroFen;
                }
                else
                {
                    logoEnum = LogoEnum.Bradeto;
                }

                DrawLoadAnimation(gameTime);
            }
        }

        /// <summary>
        /// Clears, draws and presents outside the framework's own loop, since the main thread is
        /// held in Update. Any exception nulls graphicsDevice, after which every later call returns
        /// at the first check.
        /// </summary>
        void DrawLoadAnimation(GameTime gameTime)
        {
            if (graphicsDevice == null || graphicsDevice.IsDisposed)
            {
                return;
            }

            try
            {
                graphicsDevice.Clear(ClearOptions.Target, Color.White, 0, 0);

                Draw(gameTime);

                graphicsDevice.Present();
            }
            catch
            {
                graphicsDevice = null;
            }
        }

        /// <summary>
        /// Converts Stopwatch ticks to TimeSpan ticks: with a 3,000,000 Hz stopwatch, a delta of
        /// 300,000 gives 300,000 * 10,000,000 / 3,000,000 = 1,000,000 ticks, or 0.1 s. The totals
        /// are loadStartTime's totals plus this one step, not a running sum.
        /// </summary>
        GameTime GetGameTime(ref long lastTime)
        {
            long currentTime = Stopwatch.GetTimestamp();

            long deltaTicks = currentTime - lastTime;

            lastTime = currentTime;

            TimeSpan elapsedTime = TimeSpan.FromTicks(deltaTicks * TimeSpan.TicksPerSecond / Stopwatch.Frequency);

            return new GameTime(loadStartTime.TotalRealTime + elapsedTime, elapsedTime, loadStartTime.TotalGameTime + elapsedTime, elapsedTime);
        }
    }
}
