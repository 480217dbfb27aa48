#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AvatarKarateGame;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// The background screen sits behind all the other menu screens.
    /// It draws a background image that remains fixed in place regardless
    /// of whatever transitions the screens on top of it may be doing.
    /// </summary>
    class MainMenuBackgroundScreen : GameScreen
    {
        SpriteBatch spriteBatch;

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MainMenuBackgroundScreen()
        {
            // Not a popup, so it stays underneath every other menu screen.
            this.IsPopup = false;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

 

        /// <summary>
        /// Gets the shared SpriteBatch from the ScreenManager.
        /// </summary>
        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        public override void UnloadContent()
        {
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the background screen. Unlike most screens, this should not
        /// transition off even if it has been covered by another screen: it is
        /// supposed to be covered, after all! This overload forces the
        /// coveredByOtherScreen parameter to false in order to stop the base
        /// Update method wanting to transition off.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            byte fade = TransitionAlpha;

            Vector2 imagePosition = Vector2.Zero;
            // The overlay drifts one pixel right every 50 ms and one pixel down every 100 ms.
            // After 10 s it sits at (200, 100).
            imagePosition.X = (int)(gameTime.TotalGameTime.TotalMilliseconds / 50);
            imagePosition.Y = (int)(gameTime.TotalGameTime.TotalMilliseconds / 100);

            // The third and fourth Rectangle arguments are width and height, so the source area
            // grows with time as well as moving.
            Rectangle imageRect = new Rectangle((int)imagePosition.X, (int)imagePosition.Y, viewport.Width + (int)imagePosition.X, viewport.Height + (int)imagePosition.Y);

            // dont' draw when GPU needs to clear a channel
            if (!MenuSettings.IsMenuRenderingToTexture && TransitionAlpha > 1)
            {
                ScreenManager.GraphicsDevice.Clear(Color.Black);

                // SaveState restores the device states changed below when End is called.
                // Immediate draws each sprite at its Draw call, under the sampler states set
                // after Begin; a Deferred batch would set its own states at End.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend,SpriteSortMode.Immediate, SaveStateMode.SaveState);

                // Wrap makes a source area past the texture edge repeat the image instead of
                // stretching the edge pixels.
                ScreenManager.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
                ScreenManager.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

                spriteBatch.Draw(MenuSettings.textureMenuBackground, fullscreen, Color.White);

                // The overlay's alpha follows TransitionAlpha, so it fades in and out with the
                // screen.
                spriteBatch.Draw(MenuSettings.textureMenuBackgroundOverlay, Vector2.Zero, imageRect, new Color(Color.White, fade));

                spriteBatch.End();
            }
        }


        #endregion

   }
}
