// Stand-in for XNA Framework 3.1: the Microsoft.Xna.Framework.Input.Touch namespace, which the game only names in a using.
namespace Microsoft.Xna.Framework.Input.Touch
{
    internal static class NamespacePlaceholder
    {
    }
}
