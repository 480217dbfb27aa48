#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using UtilityLib;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen. It also loads the menu fonts and owns the sprite
    /// batch that every screen shares.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// The screens in the order they were added; the last one is on top.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// The screens still to be updated in the current Update. A screen removed during the
        /// update is taken out of this list too, so it is not updated again in that frame.
        /// </summary>
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        /// <summary>
        /// The manager reads the pads and keyboards itself, once per Update, for the screens.
        /// </summary>
        InputState input;

        /// <summary>
        /// Static because BeginRenderToTexture and EndRenderToTexture are static and draw with it.
        /// </summary>
        static SpriteBatch spriteBatch;

        /// <summary>
        /// Screens added before Initialize get their content when the manager loads its own.
        /// </summary>
        bool isInitialized;

        #endregion

        #region Properties

        /// <summary>
        /// A default SpriteBatch shared by all the screens. This saves
        /// each screen having to bother creating their own local instance.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
            input = new InputState(game);
            DrawOrder = (int)GlobalSettings.ComponentDrawOrder.ScreenManager;
        }

        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            isInitialized = true;
        }

        /// <summary>
        /// Loads the shared sprite batch, the menu fonts and the blank texture, then the content
        /// of every screen added so far.
        /// </summary>
        protected override void LoadContent()
        {
            ContentManager content = Game.Content;

            spriteBatch = new SpriteBatch(GraphicsDevice);

            GlobalSettings.FontController = content.Load<SpriteFont>(GlobalSettings.FilenameFontController);
            GlobalSettings.FontSmall = content.Load<SpriteFont>(GlobalSettings.FilenameFontSmall);
            GlobalSettings.FontMedium = content.Load<SpriteFont>(GlobalSettings.FilenameFontMedium);
            GlobalSettings.FontLarge = content.Load<SpriteFont>(GlobalSettings.FilenameFontLarge);
            GlobalSettings.FontBoldMedium = content.Load<SpriteFont>(GlobalSettings.FilenameFontBoldMedium);
            GlobalSettings.FontBoldLarge = content.Load<SpriteFont>(GlobalSettings.FilenameFontBoldLarge);
            GlobalSettings.FontBoldBig = content.Load<SpriteFont>(GlobalSettings.FilenameFontBoldBig);

            // The blank texture is what FadeBackBufferToBlack stretches over the screen.
            MenuSettings.textureBlank = content.Load<Texture2D>(MenuSettings.filenameBlank);

            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        /// <summary>
        /// Unloads the content of every screen.
        /// </summary>
        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Allows each screen to run logic. The screens are updated from the top down; only the
        /// topmost screen that is transitioning on or active gets the input, and every screen
        /// below a screen that is not a popup is told it is covered.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.
            input.Update(gameTime);

            // Screens add and remove screens while they update, so the update runs over a copy.
            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // The first active screen we find gets the input, and it keeps the focus
                    // from every screen below it.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        otherScreenHasFocus = true;
                    }

                    // A screen that is not a popup covers all the screens below it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        /// <summary>
        /// Tells each screen that is not hidden to draw itself, from the bottom up.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens.ToArray())
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new screen to the screen manager, on top of the others. A null controlling
        /// player lets the screen take input from every player.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        /// <summary>
        /// Adds a new screen that takes input from every player.
        /// </summary>
        public void AddScreen(GameScreen screen)
        {
            AddScreen(screen, null);
        }

        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed. The screen keeps its ScreenManager, because
        /// screens remove themselves and then go on to add others.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// Returns a copy of the screens, bottom first. It is a copy because callers exit and
        /// add screens while they go through it.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// The alpha runs from 0 (nothing) to 255 (black).
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            spriteBatch.Draw(MenuSettings.textureBlank,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color((byte)0, (byte)0, (byte)0, (byte)alpha));

            spriteBatch.End();
        }

        #endregion

        #region Render To Texture

        /// <summary>
        /// Starts drawing a menu into the game's menu render target, which the scene shows on its
        /// screens. Everything drawn until EndRenderToTexture goes into the target. Before the
        /// game has made its render target, the menu is drawn straight to the back buffer.
        /// </summary>
        public static void BeginRenderToTexture(GraphicsDevice graphicsDevice)
        {
            if (GlobalSettings.AvatarKarate == null || GlobalSettings.AvatarKarate.MenuScreenRenderTarget == null)
                return;

            graphicsDevice.SetRenderTarget(0, GlobalSettings.AvatarKarate.MenuScreenRenderTarget);
            // Cleared to transparent, so the target holds only this screen when it is laid over
            // the back buffer.
            graphicsDevice.Clear(new Color((byte)0, (byte)0, (byte)0, (byte)0));

            MenuSettings.IsMenuRenderingToTexture = true;
        }

        /// <summary>
        /// Ends drawing into the menu render target, names it "inititalized" so that the scene
        /// and the menu camera use it, and lays it over the back buffer, so the menu is also seen
        /// on the screen.
        /// </summary>
        public static void EndRenderToTexture(GraphicsDevice graphicsDevice)
        {
            if (!MenuSettings.IsMenuRenderingToTexture)
                return;

            RenderTarget2D renderTarget = GlobalSettings.AvatarKarate.MenuScreenRenderTarget;

            graphicsDevice.SetRenderTarget(0, null);
            // The name is the flag AvatarKarate and Scene check before they use the target.
            renderTarget.Name = "inititalized";

            MenuSettings.IsMenuRenderingToTexture = false;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(renderTarget.GetTexture(), Vector2.Zero, Color.White);
            spriteBatch.End();
        }

        #endregion
    }
}
