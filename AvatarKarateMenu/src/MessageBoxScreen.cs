#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UtilityLib;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// A box over the screens below it, with a question or a notice. Select raises Accepted and back raises
    /// Cancelled; either closes the box.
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
        /// A box with the select and back hints.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, true)
        { }

        /// <summary>
        /// A box with or without the select and back hints.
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
        /// Only the controlling pad answers, or every pad when there is none; the events name the pad that did.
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

            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // The text block is the message and, one empty line under it, the hints; it sits in the middle of the
            // screen, and the box reaches 32 pixels beyond it to the sides and 16 above and below.
            Vector2 textSize = font.MeasureString(message);
            if (includeUsageText)
                textSize.Y += font.LineSpacing * 2;

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 textPosition = (new Vector2(viewport.Width, viewport.Height) - textSize) / 2;

            Rectangle box = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16,
                                          (int)textSize.X + 64, (int)textSize.Y + 32);

            // The box fades in and out with the screen's transition.
            Color color = new Color(Color.White, TransitionAlpha);
            Color colorBlack = new Color((byte)0, (byte)0, (byte)0, TransitionAlpha);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            spriteBatch.Draw(MenuSettings.textureMessageBoxBackground, box, color);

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
