/*
 * Runs a standalone XNA game whose only job is to show one exception's message and stack trace on
 * a black screen. The constructor stores the exception and asks for a 1280x720 back buffer.
 * LoadContent then loads the "Font" sprite font and creates the sprite batch that Draw depends on.
 * Each frame, Update checks the gamepads for Back to exit, and Draw writes the text lines.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace UtilityLib
{
	/// <summary>
	/// Minimal game that displays the message and stack trace of an exception.
	/// </summary>
	public class ShowCrashInformation : Game
	{

        #region Fields
        GraphicsDeviceManager graphicsDeviceManager;
        SpriteBatch spriteBatch;
        SpriteFont font;
        readonly Exception exception;
        Vector2 drawPosition;
        #endregion
        #region Methods
        public ShowCrashInformation(Exception exception)
        {
            this.exception = exception;

            graphicsDeviceManager = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // Draw places its text using these preferred sizes, not the actual viewport size.
            graphicsDeviceManager.PreferredBackBufferWidth = 1280;
            graphicsDeviceManager.PreferredBackBufferHeight = 720;
        }
        protected override void LoadContent()
        {
            font = Content.Load<SpriteFont>("Font");
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }
        protected override void Update(GameTime gameTime)
        {
            // Casts 0 to 3 onto PlayerIndex so that Back on any of the four controller slots
            // exits.
            for (int i = 0; i < 4; i++)
            {
                if (GamePad.GetState((PlayerIndex)i).Buttons.Back == ButtonState.Pressed)
                {
                    Exit();
                }
            }
            base.Update(gameTime);
        }
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black); 

            // Reset every frame because the lines below move it down. At 1280x720 it starts at
            // (64, 72), and each line sits 40 pixels lower.
            drawPosition = new Vector2(graphicsDeviceManager.PreferredBackBufferWidth * 0.05f, graphicsDeviceManager.PreferredBackBufferHeight * 0.1f);

            spriteBatch.Begin();
            spriteBatch.DrawString(font, "Press Back to Exit", drawPosition, Color.White);
            drawPosition.Y += 40;
            spriteBatch.DrawString(font, "Crash log:", drawPosition, Color.White);
            drawPosition.Y += 40;
            spriteBatch.DrawString(font, string.Format("Exception: {0}", exception.Message), drawPosition, Color.White);
            drawPosition.Y += 40;
            // Drawn last because the stack trace runs over several lines.
            spriteBatch.DrawString(font, string.Format("Stack Trace:\n{0}", exception.StackTrace), drawPosition, Color.White);
            spriteBatch.End();

            base.Draw(gameTime);
        }
        #endregion
    }
}
