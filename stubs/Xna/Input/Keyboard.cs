// Stand-in for XNA Framework 3.1: Keyboard and KeyboardState; the keys come from typed `key`/`text` lines.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    public struct KeyboardState
    {
        private Keys[] pressedKeys;

        public KeyboardState(params Keys[] keys)
        {
            pressedKeys = keys == null ? new Keys[0] : (Keys[])keys.Clone();
        }

        public KeyState this[Keys key] { get { return IsKeyDown(key) ? KeyState.Down : KeyState.Up; } }

        public bool IsKeyDown(Keys key)
        {
            return pressedKeys != null && Array.IndexOf(pressedKeys, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }

        public Keys[] GetPressedKeys()
        {
            return pressedKeys == null ? new Keys[0] : (Keys[])pressedKeys.Clone();
        }

        public static bool operator ==(KeyboardState a, KeyboardState b)
        {
            Keys[] keysA = a.GetPressedKeys();
            Keys[] keysB = b.GetPressedKeys();
            if (keysA.Length != keysB.Length)
            {
                return false;
            }
            foreach (Keys key in keysA)
            {
                if (!b.IsKeyDown(key))
                {
                    return false;
                }
            }
            return true;
        }
        public static bool operator !=(KeyboardState a, KeyboardState b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is KeyboardState && this == (KeyboardState)obj; }
        public override int GetHashCode()
        {
            int hash = 0;
            foreach (Keys key in GetPressedKeys())
            {
                hash ^= (int)key;
            }
            return hash;
        }
    }

    public static class Keyboard
    {
        /// <summary>The keyboard of player one.</summary>
        public static KeyboardState GetState()
        {
            return GetState(PlayerIndex.One);
        }

        /// <summary>The keyboard (chatpad) of a player.</summary>
        public static KeyboardState GetState(PlayerIndex playerIndex)
        {
            return new KeyboardState(TypedInput.GetKeys(playerIndex));
        }
    }
}
