#region Using Statements
using System;
using System.Threading;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using UtilityLib;
using AvatarKarateGame;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself. Normally one screen will transition off at the same time as
    /// the next screen is transitioning on, but for larger transitions that can
    /// take a longer time to load their data, we want the menu system to be entirely
    /// gone before we start loading the game. This is done as follows:
    /// 
    /// - Tell all the existing screens to transition off.
    /// - Activate a loading screen, which will transition on at the same time.
    /// - The loading screen watches the state of the previous screens.
    /// - When it sees they have finished transitioning off, it activates the real
    ///   next screen, which may take a long time to load its data. The loading
    ///   screen will be the only thing displayed while this load is taking place.
    /// </summary>
    public class GameplayLoadingScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Borrowed from the ScreenManager; this screen never creates or disposes it.
        /// </summary>
        SpriteBatch spriteBatch;

        /// <summary>
        /// When false, Draw only clears to black and shows no background or animation.
        /// </summary>
        bool loadingIsSlow;
        /// <summary>
        /// Set in Draw and read in Update, so the load begins on the first Update after a frame
        /// drawn with no other screens.
        /// </summary>
        bool otherScreensAreGone;

        Texture2D textureLoadingAnimation;

        /// <summary>
        /// Null entries are skipped when the screens are added.
        /// </summary>
        GameScreen[] screensToLoad;

        //Variables to run the animation in another thread in parallell to the main thread.
        Thread backgroundThread;
        /// <summary>
        /// A manual-reset event stays signalled once set, so every later WaitOne in the worker loop
        /// returns true at once and the loop ends.
        /// </summary>
        EventWaitHandle backgroundThreadExit;
        /// <summary>
        /// The main-thread time at the moment the load starts. Worker-thread GameTimes are built as
        /// offsets from it.
        /// </summary>
        GameTime loadStartTime;
        TimeSpan elapsedGameTime = TimeSpan.Zero;
        /// <summary>
        /// Captured here so the worker thread can draw and present without going through
        /// ScreenManager. It is set to null after a failed draw, which stops all further worker
        /// drawing.
        /// </summary>
        GraphicsDevice graphicsDevice;
     

        #endregion
        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        private GameplayLoadingScreen(ScreenManager screenManager, bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;
            
            this.ScreenRemoved=false;
            this.TransitionOnTime = TimeSpan.FromSeconds(1.0);
            this.TransitionOffTime = TimeSpan.FromSeconds(5.0);

            // Created now but started only when the load begins. A Thread can be started only
            // once, and the screen removes itself in the same pass that starts it.
            this.backgroundThread = new Thread(BackgroundWorkerThread);
            this.backgroundThreadExit = new ManualResetEvent(false);
            this.graphicsDevice = screenManager.GraphicsDevice;

           
        }

        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow, 
                                PlayerIndex? controllingPlayer, params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            GameplayLoadingScreen loadingScreen = new GameplayLoadingScreen(screenManager, loadingIsSlow, screensToLoad);
            
            // The exiting screens stay in the manager until their transitions finish. Draw waits
            // for this screen to be the only one left.
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }


        #region Update and Draw

        public override void LoadContent()
        {
            spriteBatch = this.ScreenManager.SpriteBatch;
            textureLoadingAnimation = MenuSettings.textureLoadingAnimation;
            
            base.LoadContent();
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone)
            {
                
                // Start the background thread.
                if (this.backgroundThread != null)
                {
                    // Must be assigned before Start so the worker's first GetGameTime reads this
                    // value.
                    loadStartTime = gameTime;
                    // Started before the new screens are added, so the animation keeps running
                    // while those AddScreen calls block the main thread.
                    backgroundThread.Start();
                }

                // Removed before the new screens are added. The worker keeps calling Draw
                // directly, so the loading image stays on screen after removal.
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                    {
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // Shut down the background thread.
                if (this.backgroundThread != null)
                {
                    // Set ends the worker loop within one 100 ms wait. Join then keeps the worker
                    // from presenting once the main thread resumes drawing.
                    backgroundThreadExit.Set();
                    backgroundThread.Join();
                }

                // The load took a long frame, so tell the game's timing
                // not to try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Clears only the colour target. Depth and stencil are untouched.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the
            // screens to be gone: in order for the transition to look good we must
            // have actually drawn a frame without them before we perform the load.
            if ((ScreenState == ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }


            // Only draw loading symbol if loading is slow.
            if (loadingIsSlow)
            {
                #region Draw background, text and loadanimation
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

                // TransitionAlpha runs from 0 to 255. Putting it in every channel darkens the
                // images toward black as well as making them transparent.
                byte fade = TransitionAlpha;

                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                spriteBatch.Draw(MenuSettings.textureMenuBackground, fullscreen, new Color(fade, fade, fade, fade));

   
                // Full-screen overlay drawn on top of the background, with the same fade.
                spriteBatch.Draw(MenuSettings.textureControllerDescription, fullscreen,
                                new Color(fade, fade, fade, fade));  

                // The timer advances per Draw call, not per unit of time, so the speed depends on
                // how often Draw runs, on either thread. Each call moves 0.04 * 32 = 1.28 frames,
                // e.g. timer 0.04 gives frame 1 and 0.12 gives frame 3. The frame wraps after 32.
                animationTimer += 0.04f;
                int frame = (int)(animationTimer*32)% (32);
                // The texture is one row of 32 equal frames, so frame / 32 is always 0. The frame
                // is centred at 12% of the width with its bottom at 90% of the height. It is drawn
                // in plain white, so it does not follow the transition fade.
                spriteBatch.Draw(textureLoadingAnimation,
                    new Rectangle((int)(viewport.Width * 0.12 - textureLoadingAnimation.Width / (32 * 2)),
                        (int)(viewport.Height * 0.9 - textureLoadingAnimation.Height / (1 * 1)),
                        textureLoadingAnimation.Width / (32), textureLoadingAnimation.Height / (1)),
                    new Rectangle((int)(textureLoadingAnimation.Width / 32f) * (frame % 32),
                                  (int)(textureLoadingAnimation.Height / 1f) * (frame / 32),
                                  textureLoadingAnimation.Width / (32),
                                  textureLoadingAnimation.Height / (1)),
                     Color.White);

                spriteBatch.End();
                #endregion
            }
        }

        /// <summary>
        /// This separate background thread runs the loading animation to make it 
        /// smooth while the next screens are being added. This thread
        /// calls Draw explicitly and presents the result itself.
        /// </summary>
        void BackgroundWorkerThread()
        {
            // The first elapsed time is measured from the moment the thread starts.
            long frameStartTime = Stopwatch.GetTimestamp();

            // WaitOne returns false on the 100 ms timeout, so a frame is drawn roughly every 100
            // ms plus the time Draw takes.
            while (!backgroundThreadExit.WaitOne(100))
            {
                GameTime gameTime = GetGameTime(ref frameStartTime);


                // The value is in seconds, so RotationAngle advances one radian per second of wall
                // time.
                float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

                RotationAngle += elapsedSeconds;

                // Keeps the angle within one turn, [0, 2π).
                RotationAngle = RotationAngle % MathHelper.TwoPi;

                // Draw the animation. This is done in the background thread because there's
                // no need to synchronize with the main thread since we don't modify any
                // state on the screens. We just want to smoothly animate.


                DrawLoadAnimation(gameTime);
            }
        }

        /// <summary>
        /// Gets a GameTime to represent the loading screen thread.
        /// </summary>
        GameTime GetGameTime(ref long lastTime)
        {
            long currentTime = Stopwatch.GetTimestamp();
            // Elapsed time in Stopwatch ticks, whose rate is Stopwatch.Frequency, not TimeSpan
            // ticks.
            long delta = currentTime - lastTime;
            lastTime = currentTime;
            // Multiplying before dividing keeps sub-tick precision. Example: with Frequency
            // 3,000,000 and delta 300,000, the result is 300,000 * 10,000,000 / 3,000,000 =
            // 1,000,000 ticks, which is 0.1 s.
            TimeSpan elapsedGameTime = TimeSpan.FromTicks(
                (delta * TimeSpan.TicksPerSecond) / Stopwatch.Frequency);
            // Totals are loadStartTime plus only this frame's delta and are not accumulated across
            // frames. Real and game time get the same values.
            return new GameTime(loadStartTime.TotalRealTime + elapsedGameTime,
                elapsedGameTime, loadStartTime.TotalGameTime + elapsedGameTime, elapsedGameTime);
        }
        float RotationAngle;
        /// <summary>
        /// Draws the loading animation.
        /// </summary>
        void DrawLoadAnimation(GameTime gameTime)
        {
            // Nothing is drawn once the device is gone or a previous worker draw has failed.
            if (graphicsDevice == null || graphicsDevice.IsDisposed)
                return;

            try
            {
                graphicsDevice.Clear(Color.Black);

                // Runs on the worker thread while the main thread is inside AddScreen. Draw also
                // writes otherScreensAreGone and animationTimer from here.
                Draw(gameTime);

                // Presented explicitly because the game loop does not present while the main
                // thread is blocked.
                graphicsDevice.Present();
            }
            catch
            {
                // Any exception turns off worker drawing for the rest of the load. The loop keeps
                // waiting until it is signalled.
                graphicsDevice = null;
            }
        }

        float animationTimer;
    }
    #endregion
}
