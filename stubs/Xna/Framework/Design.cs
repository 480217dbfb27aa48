// Stand-in for XNA Framework 3.1: the Microsoft.Xna.Framework.Design namespace, which the game only names in a using.
namespace Microsoft.Xna.Framework.Design
{
    internal static class NamespacePlaceholder
    {
    }
}
