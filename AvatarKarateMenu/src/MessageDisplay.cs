#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// The IMessageDisplay service that MenuSystem registers. NetworkSessionComponent hands it the notices of
    /// gamers who join or leave the session; each one is drawn in the upper right corner, under the ones before
    /// it, until its time is up.
    /// </summary>
    class MessageDisplay : DrawableGameComponent, IMessageDisplay
    {
        #region Fields
        /// <summary>
        /// How long a notice stays on the screen.
        /// </summary>
        static readonly TimeSpan messageDuration = TimeSpan.FromSeconds(3);

        /// <summary>
        /// A notice on the screen and the time it has left.
        /// </summary>
        class Message
        {
            public string Text;
            public TimeSpan TimeLeft;
        }

        /// <summary>
        /// The notices on the screen, oldest first.
        /// </summary>
        List<Message> messages = new List<Message>();

        SpriteBatch spriteBatch;
        #endregion Fields

        #region Initialization
        public MessageDisplay(Game game)
            : base(game)
        {
            DrawOrder = (int)GlobalSettings.ComponentDrawOrder.MessageDisplay;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }
        #endregion Initialization

        #region Update and Draw
        /// <summary>
        /// Counts down the time of every notice and drops those whose time is up.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            foreach (Message message in messages)
            {
                message.TimeLeft -= gameTime.ElapsedGameTime;
            }

            messages.RemoveAll(message => message.TimeLeft <= TimeSpan.Zero);
        }

        /// <summary>
        /// Draws the notices with the menu's medium font, one line each.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (messages.Count == 0)
                return;

            Viewport viewport = GraphicsDevice.Viewport;
            Vector2 position = new Vector2(viewport.Width * 0.9f, viewport.Height * 0.1f);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            foreach (Message message in messages)
            {
                // Right-aligned, so the notices stay clear of the screen titles on the left.
                Vector2 size = GlobalSettings.FontMedium.MeasureString(message.Text);
                spriteBatch.DrawString(GlobalSettings.FontMedium, message.Text, new Vector2(position.X - size.X, position.Y), Color.White);
                position.Y += size.Y;
            }

            spriteBatch.End();
        }
        #endregion Update and Draw

        #region IMessageDisplay
        /// <summary>
        /// Puts the message, filled in with its parameters, under the notices already shown.
        /// </summary>
        public void ShowMessage(string message, params object[] parameters)
        {
            messages.Add(new Message { Text = string.Format(message, parameters), TimeLeft = messageDuration });
        }
        #endregion IMessageDisplay
    }
}
