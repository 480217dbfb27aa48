// Stand-in for XNA Framework 3.1: the controllers and keyboard, played from typed lines (see DESIGN.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Typed lines are queued and played one after another, one step per frame:
    /// `[pad] BUTTON[+BUTTON…] [frames]` (held 2 frames or the frames given, then released 2 frames),
    /// `[pad] stick L|R x y frames`, `[pad] key NAME[+NAME…]`, `[pad] text WORDS` (one key press per character),
    /// `signin N`, `signout N`, `wait F`, `close`. Pad 1 is always connected, another once a line names it.
    /// </summary>
    internal static class TypedInput
    {
        #region Steps

        /// <summary>One step of the queue: a state held for some frames, or an action done at once.</summary>
        private class Step
        {
            public int Pad;
            public Buttons Buttons;
            public Vector2 LeftStick;
            public Vector2 RightStick;
            public float LeftTrigger;
            public float RightTrigger;
            public Keys[] Keys = new Keys[0];
            public int Frames;
            public Action Action;
        }

        private const int PressFrames = 2;
        private const int ReleaseFrames = 2;

        private static readonly object sync = new object();
        private static Queue<Step> queue = new Queue<Step>();
        private static Step current;
        /// <summary>
        /// Pad 1 starts connected, and any pad a typed line connects stays connected until
        /// ResetHost; nothing here ever unplugs a pad, unlike real controllers.
        /// </summary>
        private static bool[] connected = { true, false, false, false };
        private static PlayerIndex? lastPressedPad;

        #endregion

        #region Host hooks

        /// <summary>Queues one typed line (any thread).</summary>
        public static void Feed(string line)
        {
            List<Step> steps = Parse(line);
            if (steps == null)
            {
                HostOutput.WriteLine("input: not understood: " + line.Trim());
                return;
            }
            lock (sync)
            {
                foreach (Step step in steps)
                {
                    queue.Enqueue(step);
                }
            }
        }

        /// <summary>Moves the queue on by one frame; the actions met on the way are done after.</summary>
        public static void NextFrame()
        {
            List<Action> actions = new List<Action>();
            lock (sync)
            {
                current = null;
                while (queue.Count > 0)
                {
                    Step step = queue.Peek();
                    if (step.Action != null)
                    {
                        queue.Dequeue();
                        actions.Add(step.Action);
                        continue;
                    }
                    if (step.Frames <= 0)
                    {
                        queue.Dequeue();
                        continue;
                    }
                    current = step;
                    if (!IsEmpty(step))
                    {
                        lastPressedPad = (PlayerIndex)step.Pad;
                    }
                    step.Frames--;
                    if (step.Frames == 0)
                    {
                        queue.Dequeue();
                    }
                    break;
                }
            }
            // Done outside the lock: sign-in and Exit call into the rest of the stand-in and the game.
            foreach (Action action in actions)
            {
                action();
            }
        }

        /// <summary>True when nothing is queued or held.</summary>
        public static bool IsIdle
        {
            get
            {
                lock (sync)
                {
                    return queue.Count == 0 && (current == null || IsEmpty(current));
                }
            }
        }

        public static bool IsConnected(PlayerIndex playerIndex)
        {
            lock (sync)
            {
                return connected[(int)playerIndex];
            }
        }

        /// <summary>The pad of the last typed press, or null before any.</summary>
        public static PlayerIndex? LastPressedPad
        {
            get
            {
                lock (sync)
                {
                    return lastPressedPad;
                }
            }
        }

        public static void ResetHost()
        {
            lock (sync)
            {
                queue.Clear();
                current = null;
                lastPressedPad = null;
                connected = new bool[] { true, false, false, false };
            }
            GamePad.ResetVibration();
        }

        internal static GamePadState GetPadState(PlayerIndex playerIndex)
        {
            lock (sync)
            {
                if (!connected[(int)playerIndex])
                {
                    return new GamePadState();
                }
                // Only the pad of the step now playing can hold anything, so two pads never press
                // in the same frame, unlike real controllers. Every other connected pad reports a
                // neutral state.
                Step step = (current != null && current.Pad == (int)playerIndex) ? current : null;
                if (step == null)
                {
                    return new GamePadState(true, new GamePadThumbSticks(), new GamePadTriggers(), 0);
                }
                // Stick values pass through exactly as typed, with no clamping. For example,
                // "stick L 5 0 10" reports an X of 5, where a real thumbstick stays within -1 to
                // 1.
                return new GamePadState(true, new GamePadThumbSticks(step.LeftStick, step.RightStick),
                    new GamePadTriggers(step.LeftTrigger, step.RightTrigger), step.Buttons);
            }
        }

        internal static Keys[] GetKeys(PlayerIndex playerIndex)
        {
            lock (sync)
            {
                // Keys follow the same rule as the pad state: they are held only for the pad of
                // the current step. Any other pad, or a frame with no step, reads an empty set.
                if (current == null || current.Pad != (int)playerIndex)
                {
                    return new Keys[0];
                }
                return current.Keys;
            }
        }

        #endregion

        #region Parsing

        private static bool IsEmpty(Step step)
        {
            return step.Buttons == 0 && step.Keys.Length == 0 && step.LeftStick == Vector2.Zero && step.RightStick == Vector2.Zero;
        }

        /// <summary>The steps a line stands for; none for a blank line or a # comment, null when it cannot be read.</summary>
        private static List<Step> Parse(string line)
        {
            List<Step> steps = new List<Step>();
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return steps;
            }
            string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int pad = 0;
            int first = 0;
            int number;
            if (words.Length > 1 && int.TryParse(words[0], out number))
            {
                if (number < 1 || number > 4)
                {
                    return null;
                }
                pad = number - 1;
                first = 1;
            }
            string command = words[first].ToLowerInvariant();
            int count = words.Length - first - 1;
            switch (command)
            {
                case "stick":
                    {
                        float x, y;
                        int frames;
                        if (count != 4 || !float.TryParse(words[first + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                            || !float.TryParse(words[first + 3], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
                            || !int.TryParse(words[first + 4], out frames))
                        {
                            return null;
                        }
                        Step step = new Step { Pad = pad, Frames = frames };
                        string side = words[first + 1].ToUpperInvariant();
                        if (side == "L")
                        {
                            step.LeftStick = new Vector2(x, y);
                        }
                        else if (side == "R")
                        {
                            step.RightStick = new Vector2(x, y);
                        }
                        else
                        {
                            return null;
                        }
                        AddPress(steps, step, pad);
                        break;
                    }
                case "key":
                    {
                        List<Keys> keys = new List<Keys>();
                        if (count != 1)
                        {
                            return null;
                        }
                        foreach (string name in words[first + 1].Split('+'))
                        {
                            Keys key;
                            if (!Enum.TryParse<Keys>(name, true, out key) || int.TryParse(name, out number))
                            {
                                return null;
                            }
                            keys.Add(key);
                        }
                        AddPress(steps, new Step { Pad = pad, Keys = keys.ToArray(), Frames = PressFrames }, pad);
                        break;
                    }
                case "text":
                    {
                        int start = line.IndexOf(words[first], StringComparison.Ordinal) + words[first].Length + 1;
                        string text = start < line.Length ? line.Substring(start) : "";
                        foreach (char c in text)
                        {
                            Keys[] keys = KeysOf(c);
                            if (keys != null)
                            {
                                AddPress(steps, new Step { Pad = pad, Keys = keys, Frames = PressFrames }, pad);
                            }
                        }
                        break;
                    }
                case "signin":
                case "signout":
                    {
                        if (first != 0 || count != 1 || !int.TryParse(words[1], out number) || number < 1 || number > 4)
                        {
                            return null;
                        }
                        PlayerIndex playerIndex = (PlayerIndex)(number - 1);
                        lock (sync)
                        {
                            connected[(int)playerIndex] = true;
                        }
                        if (command == "signin")
                        {
                            steps.Add(new Step { Action = delegate { SignedInGamer.HostSignIn(playerIndex); } });
                        }
                        else
                        {
                            steps.Add(new Step { Action = delegate { SignedInGamer.HostSignOut(playerIndex); } });
                        }
                        break;
                    }
                case "wait":
                    {
                        if (first != 0 || count != 1 || !int.TryParse(words[1], out number))
                        {
                            return null;
                        }
                        steps.Add(new Step { Frames = number });
                        break;
                    }
                case "close":
                    {
                        if (first != 0 || count != 0)
                        {
                            return null;
                        }
                        steps.Add(new Step { Action = delegate { if (Game.HostInstance != null) Game.HostInstance.Exit(); } });
                        break;
                    }
                default:
                    {
                        Step step = new Step { Pad = pad, Frames = PressFrames };
                        if (count > 1 || (count == 1 && !int.TryParse(words[first + 1], out step.Frames)))
                        {
                            return null;
                        }
                        foreach (string name in words[first].Split('+'))
                        {
                            if (!AddButton(step, name))
                            {
                                return null;
                            }
                        }
                        AddPress(steps, step, pad);
                        break;
                    }
            }
            return steps;
        }

        /// <summary>Queues a held step and its release, and connects its pad.</summary>
        private static void AddPress(List<Step> steps, Step step, int pad)
        {
            lock (sync)
            {
                connected[pad] = true;
            }
            steps.Add(step);
            steps.Add(new Step { Pad = pad, Frames = ReleaseFrames });
        }

        private static bool AddButton(Step step, string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "LB": step.Buttons |= Buttons.LeftShoulder; return true;
                case "RB": step.Buttons |= Buttons.RightShoulder; return true;
                // Triggers are all or nothing in this stub, 0 or 1, unlike a real analog trigger,
                // and only a typed button line can set them.
                case "LT": step.LeftTrigger = 1f; return true;
                case "RT": step.RightTrigger = 1f; return true;
                case "LS": step.Buttons |= Buttons.LeftStick; return true;
                case "RS": step.Buttons |= Buttons.RightStick; return true;
                case "UP": step.Buttons |= Buttons.DPadUp; return true;
                case "DOWN": step.Buttons |= Buttons.DPadDown; return true;
                case "LEFT": step.Buttons |= Buttons.DPadLeft; return true;
                case "RIGHT": step.Buttons |= Buttons.DPadRight; return true;
            }
            Buttons button;
            int number;
            if (!Enum.TryParse<Buttons>(name, true, out button) || int.TryParse(name, out number))
            {
                return false;
            }
            step.Buttons |= button;
            return true;
        }

        /// <summary>The keys typed for a character: letters (shift for capitals), digits, space and , . -</summary>
        private static Keys[] KeysOf(char c)
        {
            if (c >= 'a' && c <= 'z')
            {
                return new Keys[] { (Keys)(c - 32) };
            }
            if (c >= 'A' && c <= 'Z')
            {
                return new Keys[] { Keys.LeftShift, (Keys)c };
            }
            if (c >= '0' && c <= '9')
            {
                return new Keys[] { (Keys)c };
            }
            switch (c)
            {
                case ' ': return new Keys[] { Keys.Space };
                case ',': return new Keys[] { Keys.OemComma };
                case '.': return new Keys[] { Keys.OemPeriod };
                case '-': return new Keys[] { Keys.OemMinus };
            }
            // Characters other than letters, digits, space, comma, period and minus give null. The
            // "text" command skips them, so they never reach the game as key presses.
            return null;
        }

        #endregion
    }
}
