/*
 * Polls the keyboard on each call and changes bloom post-processing on key presses: F1 steps
 * through the preset settings, F2 steps through the intermediate buffers shown, and F3 flips the
 * global bloom flag. The previous keyboard state and the preset index live in static fields, so
 * each action fires only on the frame a key goes down.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace AvatarKarateGame
{
    class BloomInput
    {
        public static void InputHandler(ref Bloom bloom)
        {
            KeyboardState currentKeyboardState = Keyboard.GetState();
            // ***************To change Bloom******************
            if (currentKeyboardState.IsKeyDown(Keys.F1) &&
                lastKeyboardState.IsKeyUp(Keys.F1))
            {
                // Modulo wraps the index, so with N presets the index N-1 goes back to 0.
                bloomSettingsIndex = (bloomSettingsIndex + 1) % BloomSettings.PresetSettings.Length;

                bloom.Settings = BloomSettings.PresetSettings[bloomSettingsIndex];
                bloom.Visible = true;
            }
            // ******************Shows Buffer changes **********************
            if (currentKeyboardState.IsKeyDown(Keys.F2) &&
				lastKeyboardState.IsKeyUp(Keys.F2))
            {				
                bloom.Visible = true;
				bloom.ShowBuffer++;
				
					// Stepping past FinalResult wraps to PreBloom.
					if ((int)bloom.ShowBuffer > (int)Bloom.IntermediateBuffer.FinalResult)
					{
						bloom.ShowBuffer = Bloom.IntermediateBuffer.PreBloom;
					}
            }
            
			if (currentKeyboardState.IsKeyDown(Keys.F3) && lastKeyboardState.IsKeyUp(Keys.F3))
			{
				Settings.WithBloom = !Settings.WithBloom;
			}
			
			// Stored last so the next call compares against this frame; without it a held key
			// would fire every frame.
			lastKeyboardState = currentKeyboardState;
        }
        static KeyboardState lastKeyboardState = new KeyboardState();
        static int bloomSettingsIndex = 0;

    }
}
