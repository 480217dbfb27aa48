#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
#endregion // Using Statements

namespace AvatarKarateMenu
{
    /// <summary>
    /// If the game is busy performing a long operation such as signing in,
    /// this screen is activated, and the user can't interact with the menu
    /// </summary>
    internal class NetworkBusyScreen : GameScreen
    {
        #region Properties

        IAsyncResult asyncResult;
        public event EventHandler<OperationCompletedEventArgs> OperationCompleted;

        Texture2D gradientTexture;
        Texture2D progressTexture;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="asyncResult">The IAsyncResult to poll</param>
        public NetworkBusyScreen(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;
            IsPopup = true;
            this.TransitionOnTime = TimeSpan.FromSeconds(0.1);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        string message;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="asyncResult">The IAyncResult to poll</param>
        public NetworkBusyScreen(string message, IAsyncResult asyncResult)
        {
            this.message = message;
            this.asyncResult = asyncResult;
            IsPopup = true;
            this.TransitionOnTime = TimeSpan.FromSeconds(0.1);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// The textures come from the game's shared ContentManager, so this screen never unloads
        /// them.
        /// </summary>
        public override void LoadContent()
        {
          ContentManager content = ScreenManager.Game.Content;
          gradientTexture = content.Load<Texture2D>("Texture/Menu/Background_MessageBox");
          progressTexture = content.Load<Texture2D>("Texture/NetworkIcons/connecting");
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the busy screen and polls the IAsyncResult
        /// </summary>
        /// <param name="gameTime">The current GameTime</param>
        /// <param name="otherScreenHasFocus">Whether another screen has the focus</param>
        /// <param name="coveredByOtherScreen">Whether another screen is covering this one</param>
        public override void Update(GameTime gameTime,
                        bool otherScreenHasFocus,
                        bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Polled every frame; once handled, asyncResult becomes null, so completion is raised
            // exactly once.
            if (asyncResult != null && asyncResult.IsCompleted)
            {
                if (OperationCompleted != null)
                {
                    // Subscribers run before ExitScreen, while the screen is still in the manager.
                    OperationCompleted(this, new OperationCompletedEventArgs(asyncResult));
                }
                ExitScreen();
                // Cleared so the frames that run during the transition off do not raise the event
                // again.
                asyncResult = null;
            }
        }

        /// <summary>
        /// Draws the busy screen and a prompt informing the user what the game
        /// is waiting for.
        /// </summary>
        /// <param name="gameTime">The current GameTime</param>
        public override void Draw(GameTime gameTime)
        {
          // All drawing for this popup is wrapped in the manager's render-to-texture begin and end
          // calls.
          AvatarKarateMenu.ScreenManager.BeginRenderToTexture(ScreenManager.GraphicsDevice);

          SpriteBatch SB = this.ScreenManager.SpriteBatch;
          SpriteFont font = GlobalSettings.FontBoldBig;

          // The text passed to the constructor, or the generic busy text when none was given.
          string message = this.message ?? Resources.NetworkBusy;

          Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;
          Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

          // loading image
          Vector2 messageSize = font.MeasureString(message);
          // The icon is treated as square, using its width for both dimensions.
          Vector2 progressSize = new Vector2(progressTexture.Width);
          messageSize.X = Math.Max(messageSize.X, progressSize.X);
          // The box height is text plus icon plus a 16 px gap.
          messageSize.Y += progressSize.Y + 16;

          Vector2 textPosition = (viewportSize - messageSize) / 2;

          // Padding of 32 px left and right and 16 px top and bottom around the content.
          Rectangle background = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16,
                  (int)messageSize.X + 64, (int)messageSize.Y + 32);

          Color color = new Color(255, 255, 255, this.TransitionAlpha);


          // Draw the background rectangle.
          SB.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
          SB.Draw(gradientTexture, background, color);

          // Draw the message box text.
          SB.DrawString(font, message, textPosition, color);

          // Draw the progress indicator
          float angle = (float)gameTime.TotalGameTime.TotalSeconds * 3;

          // The icon is centred horizontally and sits at the bottom of the content area.
          Vector2 progressCenter =
              new Vector2(textPosition.X + messageSize.X / 2,
                          textPosition.Y + messageSize.Y - progressSize.Y / 2);
          // The angle value is passed as rotation, so the icon spins at 3 radians per second of
          // total game time; its origin is the icon centre.
          SB.Draw(progressTexture, progressCenter, null, color,
                                    angle,
                                    progressSize / 2, 1,
                                    SpriteEffects.None, 0);

          SB.End();

          AvatarKarateMenu.ScreenManager.EndRenderToTexture(ScreenManager.GraphicsDevice);
        } // Draw

        #endregion

    } // NetworkBusyScreen
}
