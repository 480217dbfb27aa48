using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace UtilityLib
{
    /// <summary>
    /// Game component that reads the four pads and their keyboards once per Update and keeps the
    /// current and the last state of each. The game asks it for held buttons, new presses, sticks
    /// and triggers; the menus ask it for menu actions, where a null controlling player means any
    /// player and the out parameter names the player who pressed.
    /// </summary>
    public class InputState : GameComponent
    {
        #region Fields

        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        /// <summary>
        /// True for a pad that was connected at the poll before the current one, so a pad that
        /// is gone now but was there then has just been disconnected.
        /// </summary>
        public readonly bool[] GamePadWasConnected;

        #endregion

        #region Initialization

        public InputState(Game game)
            : base(game)
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];
        }

        #endregion

        #region Update

        /// <summary>
        /// Moves the current states to the last states and reads new ones.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                GamePadWasConnected[i] = LastGamePadStates[i].IsConnected;
            }

            base.Update(gameTime);
        }

        #endregion

        #region Game input

        /// <summary>
        /// A key that went down since the last Update, on any keyboard.
        /// </summary>
        public bool IsKeyPress(Keys key)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(key, null, out playerIndex);
        }

        /// <summary>
        /// A button held on the player's pad.
        /// </summary>
        public bool IsButtonDown(Buttons button, PlayerIndex playerIndex)
        {
            return CurrentGamePadStates[(int)playerIndex].IsButtonDown(button);
        }

        /// <summary>
        /// A button that went down on the player's pad since the last Update.
        /// </summary>
        public bool IsButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            return IsNewButtonPress(button, playerIndex);
        }

        /// <summary>
        /// A button that went down on any pad since the last Update.
        /// </summary>
        public bool IsButtonPress(Buttons button)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(button, null, out playerIndex);
        }

        public Vector2 LeftThumbStick(PlayerIndex playerIndex)
        {
            return CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left;
        }

        public Vector2 RightThumbStick(PlayerIndex playerIndex)
        {
            return CurrentGamePadStates[(int)playerIndex].ThumbSticks.Right;
        }

        public float LeftTrigger(PlayerIndex playerIndex)
        {
            return CurrentGamePadStates[(int)playerIndex].Triggers.Left;
        }

        public float RightTrigger(PlayerIndex playerIndex)
        {
            return CurrentGamePadStates[(int)playerIndex].Triggers.Right;
        }

        #endregion

        #region New presses

        /// <summary>
        /// A key that went down since the last Update on the controlling player's keyboard, or on
        /// any keyboard when controllingPlayer is null; playerIndex names the keyboard.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key);
            }

            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewKeyPress(key, (PlayerIndex)i, out playerIndex))
                {
                    return true;
                }
            }
            playerIndex = PlayerIndex.One;
            return false;
        }

        /// <summary>
        /// A button that went down since the last Update on the controlling player's pad, or on
        /// any pad when controllingPlayer is null; playerIndex names the pad.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
            }

            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button, (PlayerIndex)i, out playerIndex))
                {
                    return true;
                }
            }
            playerIndex = PlayerIndex.One;
            return false;
        }

        public bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            PlayerIndex pressingIndex;
            return IsNewButtonPress(button, playerIndex, out pressingIndex);
        }

        #endregion

        #region Menu input

        /// <summary>
        /// A or Start on the pad, Space or Enter on the keyboard.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        public bool IsMenuSelect(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsMenuSelect(controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// B or Back on the pad, Escape on the keyboard.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        public bool IsMenuCancel(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsMenuCancel(controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// D-pad or left stick up, or the Up key.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewDirectionPress(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// D-pad or left stick down, or the Down key.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewDirectionPress(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// D-pad or left stick left, or the Left key.
        /// </summary>
        public bool IsMenuLeft(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewDirectionPress(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex);
        }

        public bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsMenuLeft(controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// D-pad or left stick right, or the Right key.
        /// </summary>
        public bool IsMenuRight(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewDirectionPress(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex);
        }

        public bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsMenuRight(controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// A new press of one direction: its key, its D-pad button or the left stick tilted that way.
        /// </summary>
        bool IsNewDirectionPress(Keys key, Buttons dPad, Buttons thumbstick, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(key, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(dPad, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(thumbstick, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Start or Back on the pad, Escape on the keyboard.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Menu select by any player.
        /// </summary>
        public bool MenuSelect
        {
            get { return IsMenuSelect(null); }
        }

        /// <summary>
        /// Menu cancel by any player.
        /// </summary>
        public bool MenuCancel
        {
            get { return IsMenuCancel(null); }
        }

        /// <summary>
        /// Pause by any player.
        /// </summary>
        public bool PauseGame
        {
            get { return IsPauseGame(null); }
        }

        #endregion
    }
}
