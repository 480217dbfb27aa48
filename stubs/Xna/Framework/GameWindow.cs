// Stand-in for XNA Framework 3.1: GameWindow (there is no window; the bounds follow the device's viewport).
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public abstract class GameWindow
    {
        public abstract Rectangle ClientBounds { get; }
        public string Title { get; set; }
        public bool AllowUserResizing { get; set; }
    }

    internal sealed class HeadlessGameWindow : GameWindow
    {
        private Game game;

        public HeadlessGameWindow(Game game)
        {
            this.game = game;
        }

        public override Rectangle ClientBounds
        {
            get
            {
                GraphicsDevice device = game.GraphicsDevice;
                if (device == null)
                {
                    return new Rectangle(0, 0, 1280, 720);
                }
                return new Rectangle(0, 0, device.Viewport.Width, device.Viewport.Height);
            }
        }
    }
}
