#region Using Statements
using System;
using Microsoft.Xna.Framework;
using UtilityLib;
using AvatarKarateGame;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// The game settings menu sets the rules of a multiplayer match: rounds,
    /// knockouts, time limit and power-ups. For a network session the host
    /// also picks the stage here, since the lobby has no stage entry.
    /// </summary>
    class GameSettingsMenuScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// The highest number of rounds, knockouts and minutes that can be chosen; 0 means no
        /// limit.
        /// </summary>
        const int maximumLimit = 10;

        MenuEntry RoundsMenuEntry;
        MenuEntry KnockoutsMenuEntry;
        MenuEntry TimeLimitMenuEntry;
        MenuEntry PowerUpsMenuEntry;
        // Only in a network session
        MenuEntry StageMenuEntry;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor. With isNetwork the stage entry is added as well.
        /// </summary>
        public GameSettingsMenuScreen(bool isNetwork)
            : base("Game Settings")
        {
            // Play Menu sound
            MenuSoundSystem.PlaySound(MenuSettings.soundMenuEnter);

            // Every entry changes with left and right.
            RoundsMenuEntry = new MenuEntry(string.Empty, "Use left/right to adjust");
            KnockoutsMenuEntry = new MenuEntry(string.Empty, "Use left/right to adjust");
            TimeLimitMenuEntry = new MenuEntry(string.Empty, "Use left/right to adjust");
            PowerUpsMenuEntry = new MenuEntry(string.Empty, "Use left/right to adjust");

            MenuEntries.Add(RoundsMenuEntry);
            MenuEntries.Add(KnockoutsMenuEntry);
            MenuEntries.Add(TimeLimitMenuEntry);
            MenuEntries.Add(PowerUpsMenuEntry);

            if (isNetwork)
            {
                StageMenuEntry = new MenuEntry(string.Empty, "Use left/right to select stage");
                MenuEntries.Add(StageMenuEntry);
            }

            SetMenuEntryText();
        }

        /// <summary>
        /// Fills in the current rules; a limit of 0 reads "No limit".
        /// </summary>
        void SetMenuEntryText()
        {
            RoundsMenuEntry.Text = "Rounds: " + LimitText(Settings.numberOfRounds);
            KnockoutsMenuEntry.Text = "Knockouts: " + LimitText(Settings.numberOfKnockouts);
            TimeLimitMenuEntry.Text = "Time Limit: " + (Settings.timeLimit == 0 ? "No limit" : Settings.timeLimit + " min");
            PowerUpsMenuEntry.Text = "Power-Ups: " + (Settings.UsePowerUps ? "On" : "Off");

            if (StageMenuEntry != null)
            {
                // Underscores in the enum name are shown as spaces.
                StageMenuEntry.Text = "Stage: " + Settings.Scene.ToString().Replace('_', ' ');
            }
        }

        static string LimitText(int limit)
        {
            return limit == 0 ? "No limit" : limit.ToString();
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Left and right lower and raise the selected rule, between 0 and maximumLimit; moving
        /// and cancelling work as in every menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            int change = 0;

            if (input.IsMenuLeft(ControllingPlayer))
                change = -1;
            if (input.IsMenuRight(ControllingPlayer))
                change = 1;

            if (change != 0)
            {
                MenuSoundSystem.PlaySound(MenuSettings.soundMenuScroll);

                MenuEntry selected = menuEntries[selectedEntry];
                if (selected == RoundsMenuEntry)
                    Settings.numberOfRounds = (int)MathHelper.Clamp(Settings.numberOfRounds + change, 0, maximumLimit);
                else if (selected == KnockoutsMenuEntry)
                    Settings.numberOfKnockouts = (int)MathHelper.Clamp(Settings.numberOfKnockouts + change, 0, maximumLimit);
                else if (selected == TimeLimitMenuEntry)
                    Settings.timeLimit = (int)MathHelper.Clamp(Settings.timeLimit + change, 0, maximumLimit);
                else if (selected == PowerUpsMenuEntry)
                    Settings.UsePowerUps = !Settings.UsePowerUps;
                else if (selected == StageMenuEntry)
                    Settings.Scene = (SceneEnum)MathHelper.Clamp((int)Settings.Scene + change, 0, (int)SceneEnum._EnumLength - 1);

                SetMenuEntryText();
            }

            base.HandleInput(input);
        }

        #endregion
    }
}
