/*
 * Draws a menu background image stretched over the whole viewport, faded in and out with the
 * screen's transitions. Its textures come from a private content manager that is created on first
 * load and released in UnloadContent. Update keeps the screen from counting as covered, so it
 * stays drawn behind other screens.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AvatarKarateMenu
{
    internal class HighscoreBackgroundScreen : GameScreen
    {
        private ContentManager contentManager;
        private SpriteBatch spriteBatch;
        private Texture2D textureBackground;
        private Texture2D pictureBorder;

        public HighscoreBackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;
			// The manager is created only once, so calling LoadContent again reuses it instead of
			// making a second one.
			if (contentManager == null)
            {
				contentManager = new ContentManager(ScreenManager.Game.Services, "Content");
			}
            textureBackground = contentManager.Load<Texture2D>("Texture\\Menu\\Background_Title");
            pictureBorder = contentManager.Load<Texture2D>("Texture\\Effect\\Picture_Border");
        }

        public override void UnloadContent()
        {
			contentManager.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false for coveredByOtherScreen means the base update never treats this
            // screen as covered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            byte fade = TransitionAlpha;

            // The tint's RGB follows TransitionAlpha, from black at 0 to full color at 255. The
            // alpha is fixed at 96, so the image is always drawn partly transparent.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            //Background
            spriteBatch.Draw(textureBackground, fullscreen, new Color(fade, fade, fade, (byte)96));
            spriteBatch.End();
        }
    }
}
