// Stand-in for XNA Framework 3.1: the Keys the game reads (the Windows virtual-key codes XNA uses) and KeyState.
namespace Microsoft.Xna.Framework.Input
{
    public enum KeyState
    {
        Up,
        Down,
    }

    /// <summary>
    /// Only a subset of XNA's Keys members; Tab, F4 and above, the number pad and many others are
    /// absent in this stub.
    /// </summary>
    public enum Keys
    {
        Back = 8,
        Enter = 13,
        Escape = 27,
        Space = 32,
        End = 35,
        Home = 36,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        D0 = 48, D1 = 49, D2 = 50, D3 = 51, D4 = 52, D5 = 53, D6 = 54, D7 = 55, D8 = 56, D9 = 57,
        A = 65, B = 66, C = 67, D = 68, E = 69, F = 70, G = 71, H = 72, I = 73, J = 74, K = 75, L = 76, M = 77,
        N = 78, O = 79, P = 80, Q = 81, R = 82, S = 83, T = 84, U = 85, V = 86, W = 87, X = 88, Y = 89, Z = 90,
        F1 = 112, F2 = 113, F3 = 114,
        LeftShift = 160,
        RightShift = 161,
        LeftAlt = 164,
        RightAlt = 165,
        OemPlus = 187,
        OemComma = 188,
        OemMinus = 189,
        OemPeriod = 190,
        OemQuestion = 191,
        OemTilde = 192,
        OemOpenBrackets = 219,
        OemPipe = 220,
        OemCloseBrackets = 221,
        OemBackslash = 226,
    }
}
