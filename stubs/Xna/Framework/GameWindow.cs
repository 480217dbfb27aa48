// Stand-in for XNA Framework 3.1: GameWindow (there is no window, so none is made).

namespace Microsoft.Xna.Framework
{
    public abstract class GameWindow
    {
        public abstract Rectangle ClientBounds { get; }
    }
}
