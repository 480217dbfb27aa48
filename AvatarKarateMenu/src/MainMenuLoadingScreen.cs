#region Using Statements
using System;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Diagnostics;
using System.IO.IsolatedStorage;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself.
    /// </summary>
    internal class MainMenuLoadingScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Created on the first LoadContent call only and kept afterwards, so every asset loaded in
        /// Update belongs to this manager rather than to the game's shared content.
        /// </summary>
        ContentManager contentManager;
        SpriteBatch spriteBatch;
        GameScreen[] screensToLoad;
        /// <summary>
        /// Draws the load animation while Update blocks the main thread with content loading; it
        /// never loads anything itself.
        /// </summary>
        Thread backgroundThread;
        /// <summary>
        /// Manual reset, so once set it stays signalled and the worker's wait loop ends at its next
        /// check.
        /// </summary>
        EventWaitHandle backgroundThreadExit;
        GameTime loadStartTime;
        /// <summary>
        /// The Load argument is stored, but the worker thread clears it before each draw and
        /// nothing shown reads it.
        /// </summary>
        bool loadingIsSlow;
        /// <summary>
        /// Set only from Draw, once this screen is Active and is the only screen left; loading
        /// waits for it.
        /// </summary>
        bool otherScreensAreGone;
        /// <summary>
        /// Guards the loading block so textures, avatars and sounds are loaded exactly once, even
        /// though Update keeps running afterwards.
        /// </summary>
        bool isInitialized;

        #endregion

        #region Initialization

        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        private MainMenuLoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                                  GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;
            // Starts false; the removal check in Update depends on ScreenRemoved being set
            // elsewhere once the screen is gone.
            this.ScreenRemoved = false;
            // A long fade in, because Draw derives the logo slide from TransitionAlpha, so this
            // time is also the length of that animation.
            this.TransitionOnTime = System.TimeSpan.FromSeconds(1.5);
            this.TransitionOffTime = System.TimeSpan.FromSeconds(0.1);
        }

        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer,
                                params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            MainMenuLoadingScreen loadingScreen = new MainMenuLoadingScreen(screenManager,
                                                                            loadingIsSlow,
                                                                            screensToLoad);

            // Added while the old screens are still transitioning off; Draw waits for them to
            // leave before otherScreensAreGone is set.
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        /// <summary>
        /// Loads the background screen and sets up the cross-thread communication.
        /// Only runs when a new game is started or loaded, but not the first time the game is started.
        /// </summary>
        public override void LoadContent()
        {
            this.spriteBatch = ScreenManager.SpriteBatch;
            // The thread is only created here; Update starts it so that it runs exactly while the
            // blocking loads are in progress.
            this.backgroundThread = new Thread(BackgroundWorkerThread);
            this.backgroundThreadExit = new ManualResetEvent(false);
            if (contentManager == null)
                contentManager = new ContentManager(ScreenManager.Game.Services, "Content");
            base.LoadContent();
        }

        #endregion

        #region Game Flow

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                    bool coveredByOtherScreen)
        {
          // Runs first so ScreenState and TransitionAlpha are current before the Hidden check
          // below.
          base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

          // Loading starts only once every previous screen has left and this screen is not Hidden.
          if (otherScreensAreGone && ScreenState != ScreenState.Hidden)
          {
            if (!isInitialized)
            {
              // Started the background thread
              if (backgroundThread != null)
              {
                // The first frame of loading is the time base that GetGameTime adds the worker's
                // elapsed time to.
                loadStartTime = gameTime;
                // Start is reached once, because isInitialized becomes true after this block, and
                // a Thread can be started only once.
                backgroundThread.Start();
              }

              // Load the nag screen textures
              MenuSettings.textureNagScreen = new Texture2D[MenuSettings.NagScreenAmount];
              // Nag screen assets use the suffixes _0 to _(NagScreenAmount - 1); zero yields an
              // empty array and loads nothing.
              for (int nagScreenCounter = 0; nagScreenCounter < MenuSettings.textureNagScreen.Length; nagScreenCounter++)
                MenuSettings.textureNagScreen[nagScreenCounter] = contentManager.Load<Texture2D>(MenuSettings.filenameNagScreen + "_" + nagScreenCounter);
              // Load the rest of the menu textures
              MenuSettings.textureLogoAvatarKarate = contentManager.Load<Texture2D>(MenuSettings.filenameLogoAvatarKarate);
              MenuSettings.textureMenuBackground = contentManager.Load<Texture2D>(MenuSettings.filenameMenuBackground);
              MenuSettings.textureMenuBackgroundOverlay = contentManager.Load<Texture2D>(MenuSettings.filenameMenuBackgroundOverlay);
              MenuSettings.textureMenuForeground = contentManager.Load<Texture2D>(MenuSettings.filenameMenuForeground);
              MenuSettings.textureNagScreenBackground = contentManager.Load<Texture2D>(MenuSettings.filenameNagScreenBackground);
              MenuSettings.textureMessageBoxBackground = contentManager.Load<Texture2D>(MenuSettings.filenameMessageBoxBackground);
              MenuSettings.texturePurchaseBackground = contentManager.Load<Texture2D>(MenuSettings.filenamePurchaseBackground);
              MenuSettings.textureControllerDescription = contentManager.Load<Texture2D>(MenuSettings.filenameControllerDescription);
              MenuSettings.textureHowToPlay = contentManager.Load<Texture2D>(MenuSettings.filenameHowToPlay);
              MenuSettings.textureControllerSelection = contentManager.Load<Texture2D>(MenuSettings.filenameControllerSelection);
              MenuSettings.texturePowerBar = contentManager.Load<Texture2D>(MenuSettings.filenamePowerBar);
              MenuSettings.textureVersus = contentManager.Load<Texture2D>(MenuSettings.filenameVersus);
              MenuSettings.textureCredits = contentManager.Load<Texture2D>(MenuSettings.filenameCredits);
              MenuSettings.textureHighscoreCharacter = contentManager.Load<Texture2D>(MenuSettings.filenameHighscoreCharacter);
              MenuSettings.textureHighscoreTable = contentManager.Load<Texture2D>(MenuSettings.filenameHighscoreTable);
              MenuSettings.textureAnaglyphGlasses = contentManager.Load<Texture2D>(MenuSettings.filenameAnaglyphGlasses);
              MenuSettings.textureStageAnaglyphRedCyan = contentManager.Load<Texture2D>(MenuSettings.filenameStageAnaglyphRedCyan);
              MenuSettings.textureStageAnaglyphRedGreen = contentManager.Load<Texture2D>(MenuSettings.filenameStageAnaglyphRedGreen);
              MenuSettings.textureStageAnaglyphRedBlue = contentManager.Load<Texture2D>(MenuSettings.filenameStageAnaglyphRedBlue);
              MenuSettings.textureStageAnaglyphGreenMagenta = contentManager.Load<Texture2D>(MenuSettings.filenameStageAnaglyphGreenMagenta);
              MenuSettings.textureStageLocked = contentManager.Load<Texture2D>(MenuSettings.filenameStageLocked);
              MenuSettings.textureStageRoofDay = contentManager.Load<Texture2D>(MenuSettings.filenameStageRoofDay);
              MenuSettings.textureStageRoofNight = contentManager.Load<Texture2D>(MenuSettings.filenameStageRoofNight);
              MenuSettings.textureStageDojo = contentManager.Load<Texture2D>(MenuSettings.filenameStageDojo);
              MenuSettings.textureStagePlayground = contentManager.Load<Texture2D>(MenuSettings.filenameStagePlayground);
              MenuSettings.textureFrameEmpty = contentManager.Load<Texture2D>(MenuSettings.filenameFrameEmpty);
              MenuSettings.textureFrameFull = contentManager.Load<Texture2D>(MenuSettings.filenameFrameFull);
              MenuSettings.textureFrameTransparent = contentManager.Load<Texture2D>(MenuSettings.filenameFrameTransparent);
              MenuSettings.textureFrameTransparentMirror = contentManager.Load<Texture2D>(MenuSettings.filenameFrameTransparentMirror);
              MenuSettings.textureFrameTransparentMultiple = contentManager.Load<Texture2D>(MenuSettings.filenameFrameTransparentMultiple);
              MenuSettings.textureFrameTransparentMirrorMultiple = contentManager.Load<Texture2D>(MenuSettings.filenameFrameTransparentMirrorMultiple);
              MenuSettings.textureBarHorizontal = contentManager.Load<Texture2D>(MenuSettings.filenameBarHorizontal);
              MenuSettings.textureBarVertical = contentManager.Load<Texture2D>(MenuSettings.filenameBarVertical);
              // The effect is loaded through the same ContentManager as the textures, so it shares
              // their lifetime.
              MenuSettings.effectTransparent = contentManager.Load<Effect>(MenuSettings.filenameEffectTransparent);

              // Create the AI-controlled Avatars
              for (int arrayCounter = 0; arrayCounter < GlobalSettings.aiAvatars.Length; arrayCounter++)
              {
                // Indices below 10 get a leading zero, so index 3 gives
                // "CustomAvatars\EnemyAvatar03" and index 12 gives "EnemyAvatar12".
                string aiAvatarFileName = "CustomAvatars\\EnemyAvatar";
                if (arrayCounter < 10)
                  aiAvatarFileName += "0";
                // The manager is passed by ref, so the avatar loads its content through this
                // screen's manager.
                GlobalSettings.aiAvatars[arrayCounter] = new AvatarKarateGame.Avatar(aiAvatarFileName + arrayCounter, ref contentManager);
              }

              // Assign the enemy Avatars to the AI-controller.
              GlobalSettings.AvatarKarate.aiManager.aiAvatars = GlobalSettings.aiAvatars;

              // The sound system is initialized on the main thread after the textures, while the
              // worker is still animating.
              initializeSoundSystem();

              // Signal the background thread to exit, and wait for it to do so.
              if (backgroundThread != null)
              {
                // The event is signalled before Join; Join alone would block forever, because the
                // worker loops until the event is set.
                this.backgroundThreadExit.Set();
                // After Join, the worker no longer touches the GraphicsDevice, so only the main
                // thread draws from here on.
                this.backgroundThread.Join();
              }

              // Set only after the worker has been joined, so a later Update never reaches Start
              // or Join a second time.
              isInitialized = true;
            }

            // Whenever this point is reached, the block above has already completed, so the exit
            // runs on that same frame.
            if (isInitialized)
            {
              // Make sure the loading screen goes away. Even though someone else may have called ExitScreen on us (for example when the user
              // has pressed "Cancel" while the load thread was activated), we want to get rid of ourselves.
              ExitScreen(false);
              // Or we were removed prematurely.
              if (this.ScreenRemoved)
              {
                // The target screens are added only after the loading screen has been removed, so
                // neither overlaps the other.
                this.ScreenManager.RemoveScreen(this);
                // Null entries are skipped, so a caller may pass null for a screen it does not
                // want.
                foreach (GameScreen screen in this.screensToLoad)
                {
                  // Each screen is added under the player who controls this loading screen.
                  if (screen != null)
                    this.ScreenManager.AddScreen(screen, this.ControllingPlayer);
                }

                // Once the load has finished, we use ResetElapsedTime to tell the game's
                // timing mechanism that we have just finished a very long frame, and that
                // it should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
              }
            }
          } // if
        } // Update()

        #endregion

        #region Utility

        /// <summary>
        /// Initializes the sound system.
        /// </summary>
        private void initializeSoundSystem()
        {
          // Initialize the sound system first
          MenuSoundSystem.Initialize(ScreenManager.Game);
          // Load all menu sounds:
          MenuSoundSystem.LoadSound(MenuSettings.soundMenuMoveNext);
          // The sounds are loaded after Initialize, and all of them are loaded before menu music
          // may start.
          MenuSoundSystem.LoadSound(MenuSettings.soundMenuMovePrevious);
          MenuSoundSystem.LoadSound(MenuSettings.soundMenuEnter);
          MenuSoundSystem.LoadSound(MenuSettings.soundMenuLeave);
          MenuSoundSystem.LoadSound(MenuSettings.soundMenuScroll);
          MenuSoundSystem.LoadSound(MenuSettings.soundMenuInvalidSelection);

          // The track is played with true as the second argument, and only when menu music is
          // enabled.
          if (MenuSettings.playMenuMusic)
            MenuSoundSystem.PlayMusic(MenuSettings.soundMenuMusicTrack, true);
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draw is called both from the main loop and from the worker thread, so everything it
            // does must work in either one.
            ScreenManager.GraphicsDevice.Clear(Color.White);

            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough to just test
            // whether the screen is Active. We request activation of the new loading
            // screen from the ScreenManager draw loop, after all previous screens
            // have finished processing their Update calls, but before the first Update
            // can run for the newly activated screen. Thus, if we checked in Update,
            // we would always see false, because the new screen has not yet had a
            // chance to run. But in Draw, we know that the Update phase has already
            // finished for all screens, and thus if we see Active = true at this point,
            // it means we are the only screen being updated, and all the others must
            // have completed their previous Update.
            if (ScreenState == ScreenState.Active &&
                ScreenManager.GetScreens().Length == 1)
            {
              // Once set it is never reset, so a single frame that meets the condition starts the
              // loading.
              otherScreensAreGone = true;
            }

            // Fade-in ability
            byte alpha = this.TransitionAlpha;

            // Clear the screen
            ScreenManager.GraphicsDevice.Clear(Color.White);

            // The same SpriteBatch may be used by the worker thread, so it must not be in use on
            // the main thread while the worker runs.
            SpriteBatch SB = ScreenManager.SpriteBatch;
            Viewport VP = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(VP.Width, VP.Height);
            Color drawColor = new Color(Color.White, alpha);
            // SaveStateMode.SaveState restores the device state after End, which matters because
            // this Draw runs between other rendering.
            SB.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            // The sun is centred on the viewport and fades in with the transition alpha.
            SB.Draw(MenuSettings.textureLogoSun, new Vector2((viewportSize.X / 2) - (MenuSettings.textureLogoSun.Width / 2), (viewportSize.Y / 2) - (MenuSettings.textureLogoSun.Height / 2)), drawColor);
            Vector2 logoPosition = Vector2.Zero;
            // Both logo halves are centred horizontally on the width of the upper half.
            logoPosition.X = (viewportSize.X - MenuSettings.textureLogoAvatarKarateUpper.Width) / 2;
            logoPosition.Y = (viewportSize.Y - MenuSettings.textureLogoAvatarKarateUpper.Height) / 2;
            float tmpPositionX = logoPosition.X;
            // The halves slide in from opposite sides. At alpha 0 the offset is sin(pi/4)*1000,
            // about 707 px; at 255 it is 0.
            logoPosition.X = tmpPositionX - (float)Math.Sin((1 - (alpha / 255.0f)) * (Math.PI/4)) * 1000;
            // The logo halves are drawn opaque; only their position follows the transition.
            SB.Draw(MenuSettings.textureLogoAvatarKarateUpper, logoPosition, Color.White);
            logoPosition.X = tmpPositionX + (float)Math.Sin((1 - (alpha / 255.0f)) * (Math.PI / 4)) * 1000;
            SB.Draw(MenuSettings.textureLogoAvatarKarateLower, logoPosition, Color.White);

            // This advances once per Draw call, not per elapsed time, so frames from both threads
            // speed up the animation.
            animationTimer += 0.04f;
            // The strip holds 32 frames in a single row; one frame per 0.04 / (1/32) = 1.28 Draw
            // calls.
            int imageIndex = (int)(animationTimer * 32) % 32;
            // The frame is centred horizontally at 12% of the width and its bottom edge sits at
            // 90% of the height. The source row is imageIndex / 32, which is always 0 for a single
            // row.
            SB.Draw(MenuSettings.textureLoadingAnimation, new Rectangle((int)((VP.Width * 0.12) - (MenuSettings.textureLoadingAnimation.Width / (32 * 2))), (int)((VP.Height * 0.9) - (MenuSettings.textureLoadingAnimation.Height / 1)), MenuSettings.textureLoadingAnimation.Width / 32, MenuSettings.textureLoadingAnimation.Height / 1), new Rectangle((int)((float)(MenuSettings.textureLoadingAnimation.Width / 32)) * (imageIndex % 32), (int)((float)(MenuSettings.textureLoadingAnimation.Height / 1)) * (imageIndex / 32), MenuSettings.textureLoadingAnimation.Width / 32, MenuSettings.textureLoadingAnimation.Height / 1), Color.White);
            SB.End();
        }

        /// <summary>
        /// Only the worker thread updates this, and it is kept within 0 to 2*pi.
        /// </summary>
        float RotationAngle;
        private void BackgroundWorkerThread()
        {
          // This is the start of the first interval measured by GetGameTime.
          long timestamp = Stopwatch.GetTimestamp();

          // Keep drawing until we are told to stop
          while (!backgroundThreadExit.WaitOne(100, false))
          {
            // The elapsed value includes the 100 ms wait, so each interval is roughly 100 ms plus
            // the time to draw.
            GameTime gameTime = GetGameTime(ref timestamp);

            float TimeInSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            RotationAngle += TimeInSeconds;
            const float TwoPi = (float)(2.0f*Math.PI);
            // Wrapping keeps the angle from growing without bound over a long load.
            RotationAngle = RotationAngle % TwoPi;

            DrawLoadAnimation(gameTime);

          } // while
        } // BackgroundWorkerThread()

        Microsoft.Xna.Framework.GameTime GetGameTime(ref long lastTime)
        {
          // Stopwatch ticks are converted to TimeSpan ticks; at a 3,000,000 Hz frequency, 300,000
          // elapsed ticks become 1,000,000 TimeSpan ticks, which is 100 ms.
          long currentTime = Stopwatch.GetTimestamp();
          long elapsed = currentTime - lastTime;
          lastTime = currentTime;

          TimeSpan elapsedTimeSpan =
            TimeSpan.FromTicks(elapsed * TimeSpan.TicksPerSecond /
            Stopwatch.Frequency);

          // Totals are the load start plus only this interval, not the sum of all intervals.
          return new Microsoft.Xna.Framework.GameTime(this.loadStartTime.TotalRealTime + elapsedTimeSpan,
                              elapsedTimeSpan,
                              this.loadStartTime.TotalGameTime + elapsedTimeSpan,
                              elapsedTimeSpan);
        } // GetGameTime()


        float animationTimer = 0.0f;

        private void DrawLoadAnimation(GameTime gameTime)
        {
          // If the device is missing or already disposed, this frame is skipped so nothing is
          // presented.
          if ((ScreenManager.GraphicsDevice == null) ||
              (ScreenManager.GraphicsDevice.IsDisposed == true))
            return;

          try
          {
            this.ScreenManager.GraphicsDevice.Clear(Color.White);

            // Written from the worker thread without any synchronization.
            loadingIsSlow = false;
            this.Draw(gameTime);

            // Present the screen
            this.ScreenManager.GraphicsDevice.Present();
          }
          catch (Exception)
          {
            // Because the method runs asynchronously with the main game code,
            // it is entirely possible for it to be running when the game is being
            // shut down. If this happens, there is no point reporting an error
            // because the game is closing anyway, so we just swallow the exception.
          } // try
        } // DrawLoadAnimation()


        #endregion

    }// Loading
}
