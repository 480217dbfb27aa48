#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UtilityLib;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages and notices. Select accepts it, cancel cancels it, and either way
    /// it closes.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;
        /// <summary>
        /// Whether the select and back hints are drawn under the message. Plain notices leave
        /// them out.
        /// </summary>
        bool includeUsageText;

        #endregion

        #region Events

        /// <summary>
        /// Raised with the pad that accepted the box.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;
        /// <summary>
        /// Raised with the pad that cancelled the box.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor automatically includes the select and back hints.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, true)
        { }

        /// <summary>
        /// Constructor lets the caller leave out the select and back hints.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            this.message = message;
            this.includeUsageText = includeUsageText;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, accepting or cancelling the message box. A null controlling
        /// player lets every pad answer, and the events name the pad that did.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                MenuSoundSystem.PlaySound(MenuSettings.soundMenuLeave);

                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Darkens the screens below and draws the message box centred on the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.BeginRenderToTexture(ScreenManager.GraphicsDevice);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = GlobalSettings.FontBoldMedium;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            // The hint line sits one line below the message.
            if (includeUsageText)
                textSize.Y += font.LineSpacing * 2;
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 32;
            const int vPad = 16;

            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                          (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          (int)textSize.Y + vPad * 2);

            // Fade the popup alpha during transitions.
            Color color = new Color(Color.White, TransitionAlpha);
            Color colorBlack = new Color((byte)0, (byte)0, (byte)0, TransitionAlpha);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // Draw the background rectangle.
            spriteBatch.Draw(MenuSettings.textureMessageBoxBackground, backgroundRectangle, color);

            // Draw the message box text.
            spriteBatch.DrawString(font, message, textPosition + Vector2.One * GlobalSettings.ShadowOffset, colorBlack);
            spriteBatch.DrawString(font, message, textPosition, color);

            if (includeUsageText)
            {
                // select and back hints, with the controller glyphs MenuScreen uses
                Vector2 hintPosition = new Vector2(textPosition.X, textPosition.Y + textSize.Y - font.LineSpacing);

                spriteBatch.DrawString(GlobalSettings.FontController, ((char)('\b' + 'S')).ToString(),
                    hintPosition, color, 0, Vector2.Zero, 0.36f, SpriteEffects.None, 0);
                hintPosition.X += 36;
                spriteBatch.DrawString(font, Resources.GUI_Select, hintPosition, color);
                hintPosition.X += font.MeasureString(" " + Resources.GUI_Select + " ").X + 20;

                spriteBatch.DrawString(GlobalSettings.FontController, ((char)('\b' + 'T')).ToString(),
                    hintPosition, color, 0, Vector2.Zero, 0.36f, SpriteEffects.None, 0);
                hintPosition.X += 36;
                spriteBatch.DrawString(font, Resources.GUI_Back, hintPosition, color);
            }

            spriteBatch.End();

            ScreenManager.EndRenderToTexture(ScreenManager.GraphicsDevice);
        }

        #endregion
    }
}
