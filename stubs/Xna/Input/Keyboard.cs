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
