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
    /// Holds the menu's screens, one over the other, as the game component that MenuSystem adds. Each frame it
    /// reads the input once, lets every screen update with what lies above it, hands the input to the top screen
    /// that is shown, and draws the screens from the bottom up. It loads the menu fonts, and its sprite batch is the
    /// one every screen draws with.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// The screens in the order they were added; the last one is on top.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();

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
        /// The sprite batch the screens draw with; the manager makes it when it loads its content.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// The manager draws at the screen manager's place in the components' draw order.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
            input = new InputState(game);
            DrawOrder = (int)GlobalSettings.ComponentDrawOrder.ScreenManager;
        }

        /// <summary>
        /// From here on, a screen that is added loads its content at once.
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
        /// Updates the screens from the top one down. The first screen that is coming on or shown takes the input,
        /// and the screens below it are told that another screen has the focus; a screen that is not a popup
        /// covers all the screens below it.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            input.Update(gameTime);

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            // Screens add and remove screens while they update: a screen added now waits for the next frame, and
            // one removed by a screen above it is not updated any more.
            GameScreen[] screensThisFrame = screens.ToArray();

            for (int i = screensThisFrame.Length - 1; i >= 0; i--)
            {
                GameScreen screen = screensThisFrame[i];

                if (!screens.Contains(screen))
                    continue;

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        otherScreenHasFocus = true;
                    }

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
        /// Puts the screen on top, controlled by the given pad, or by every pad when it is null. Once the manager
        /// has its content, the screen loads its own at once.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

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
        /// Takes the screen out at once, as a screen does when its exit has faded out and a loading screen when it
        /// is done. The screen keeps its ScreenManager, because screens remove themselves and then go on to add
        /// others.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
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
        /// Lays black over the whole screen, from 0 (not at all) to 255 (all black): screens fade with it, and
        /// popups dim what lies under them.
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
