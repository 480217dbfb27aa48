// Stand-in for XNA Framework 3.1: GamePad and its state types; the pads are driven by typed lines (TypedInput).
using System;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState
    {
        Released,
        Pressed,
    }

    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        LeftStick = 64,
        RightStick = 128,
        LeftShoulder = 256,
        RightShoulder = 512,
        BigButton = 2048,
        A = 4096,
        B = 8192,
        X = 16384,
        Y = 32768,
        LeftThumbstickLeft = 2097152,
        RightTrigger = 4194304,
        LeftTrigger = 8388608,
        RightThumbstickUp = 16777216,
        RightThumbstickDown = 33554432,
        RightThumbstickRight = 67108864,
        RightThumbstickLeft = 134217728,
        LeftThumbstickUp = 268435456,
        LeftThumbstickDown = 536870912,
        LeftThumbstickRight = 1073741824,
    }

    public struct GamePadButtons
    {
        internal Buttons buttons;

        public GamePadButtons(Buttons buttons) { this.buttons = buttons; }

        private ButtonState Get(Buttons button) { return (buttons & button) == button ? ButtonState.Pressed : ButtonState.Released; }

        /// <summary>
        /// Only Back is exposed here. XNA's GamePadButtons also has A, B, Start, the shoulders and
        /// the other buttons as properties.
        /// </summary>
        public ButtonState Back { get { return Get(Buttons.Back); } }
    }

    public struct GamePadThumbSticks
    {
        private Vector2 left, right;

        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
        {
            left = Vector2.Clamp(leftThumbstick, -Vector2.One, Vector2.One);
            right = Vector2.Clamp(rightThumbstick, -Vector2.One, Vector2.One);
        }

        public Vector2 Left { get { return left; } }
        public Vector2 Right { get { return right; } }
    }

    public struct GamePadTriggers
    {
        private float left, right;

        public GamePadTriggers(float leftTrigger, float rightTrigger)
        {
            left = MathHelper.Clamp(leftTrigger, 0f, 1f);
            right = MathHelper.Clamp(rightTrigger, 0f, 1f);
        }

        public float Left { get { return left; } }
        public float Right { get { return right; } }
    }

    public struct GamePadState
    {
        /// <summary>A stick or trigger past this counts as its direction or trigger button.</summary>
        private const float ButtonThreshold = 0.5f;

        private bool isConnected;
        private GamePadThumbSticks thumbSticks;
        private GamePadTriggers triggers;
        private GamePadButtons buttons;

        /// <summary>The state the stand-in reports: buttons as held, plus the stick and trigger buttons their values imply.</summary>
        internal GamePadState(bool isConnected, GamePadThumbSticks thumbSticks, GamePadTriggers triggers, Buttons held)
        {
            this.isConnected = isConnected;
            this.thumbSticks = thumbSticks;
            this.triggers = triggers;
            Vector2 left = thumbSticks.Left, right = thumbSticks.Right;
            if (left.X < -ButtonThreshold) held |= Input.Buttons.LeftThumbstickLeft;
            if (left.X > ButtonThreshold) held |= Input.Buttons.LeftThumbstickRight;
            if (left.Y > ButtonThreshold) held |= Input.Buttons.LeftThumbstickUp;
            if (left.Y < -ButtonThreshold) held |= Input.Buttons.LeftThumbstickDown;
            if (right.X < -ButtonThreshold) held |= Input.Buttons.RightThumbstickLeft;
            if (right.X > ButtonThreshold) held |= Input.Buttons.RightThumbstickRight;
            if (right.Y > ButtonThreshold) held |= Input.Buttons.RightThumbstickUp;
            if (right.Y < -ButtonThreshold) held |= Input.Buttons.RightThumbstickDown;
            if (triggers.Left > ButtonThreshold) held |= Input.Buttons.LeftTrigger;
            if (triggers.Right > ButtonThreshold) held |= Input.Buttons.RightTrigger;
            buttons = new GamePadButtons(held);
        }

        public bool IsConnected { get { return isConnected; } }
        public GamePadButtons Buttons { get { return buttons; } }
        public GamePadThumbSticks ThumbSticks { get { return thumbSticks; } }
        public GamePadTriggers Triggers { get { return triggers; } }

        public bool IsButtonDown(Buttons button) { return (buttons.buttons & button) == button; }
        public bool IsButtonUp(Buttons button) { return (buttons.buttons & button) != button; }
    }

    public static class GamePad
    {
        private static float[] leftMotor = new float[4];
        private static float[] rightMotor = new float[4];

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return TypedInput.GetPadState(playerIndex);
        }

        /// <summary>Keeps the motor speeds (nothing vibrates); false for a pad that is not connected.</summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            lock (GamePad.leftMotor)
            {
                GamePad.leftMotor[(int)playerIndex] = MathHelper.Clamp(leftMotor, 0f, 1f);
                GamePad.rightMotor[(int)playerIndex] = MathHelper.Clamp(rightMotor, 0f, 1f);
            }
            return TypedInput.IsConnected(playerIndex);
        }

        internal static void ResetVibration()
        {
            lock (leftMotor)
            {
                Array.Clear(leftMotor, 0, 4);
                Array.Clear(rightMotor, 0, 4);
            }
        }
    }
}
