#region Using Statements
using System;
using Microsoft.Xna.Framework;
using UtilityLib;
using AvatarKarateGame;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// The single player menu lets the player pick the computer opponent and
    /// the stage before starting the fight.
    /// </summary>
    class SinglePlayerScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// Set after an unlock or a purchase; the screen then rebuilds its entry texts and clears
        /// it.
        /// </summary>
        public static bool IsSetMenuEntryText = false;

        // Opponent menu entry
        MenuEntry OpponentMenuEntry;
        // Stage menu entry
        MenuEntry StageMenuEntry;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public SinglePlayerScreen()
            : base(Resources.title_SinglePlayer)
        {
            // Menu entry goes as following:
            // Opponent / Stage / Start the game

            // Play Menu sound
            MenuSoundSystem.PlaySound(MenuSettings.soundMenuEnter);

            // Opponent and stage have no Selected handler; they change with left and right.
            OpponentMenuEntry = new MenuEntry(string.Empty);
            MenuEntries.Add(OpponentMenuEntry);

            StageMenuEntry = new MenuEntry(string.Empty);
            MenuEntries.Add(StageMenuEntry);

            MenuEntry startGameMenuEntry = new MenuEntry("Start Game", "Start the fight");
            startGameMenuEntry.Selected += StartGameMenuEntrySelected;
            MenuEntries.Add(startGameMenuEntry);

            SetMenuEntryText();
        }

        /// <summary>
        /// Fills in the opponent's name and the stage, with a description that tells whether the
        /// choice is unlocked.
        /// </summary>
        void SetMenuEntryText()
        {
            OpponentMenuEntry.Text = "Opponent: " + AiManager.aiPlayers[AiManager.CurrentAiIndex].name;
            OpponentMenuEntry.Description = GlobalSettings.PlayerSettings.OpponentsUnlocked[AiManager.CurrentAiIndex] ?
                "Use left/right to choose opponent" : "Win matches to unlock opponent";

            // Underscores in the enum name are shown as spaces.
            StageMenuEntry.Text = "Stage: " + Settings.Scene.ToString().Replace('_', ' ');
            StageMenuEntry.Description = GlobalSettings.PlayerSettings.StagesUnlocked[(int)Settings.Scene] ?
                "Use left/right to select stage" : "Win matches to unlock stage";
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Left and right change the opponent or the stage; moving and selecting work as in every
        /// menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuLeft(ControllingPlayer))
            {
                switch (selectedEntry)
                {
                    case 0:
                        if (AiManager.CurrentAiIndex > 0)
                            AiManager.CurrentAiIndex--;
                        break;
                    case 1:
                        if ((int)Settings.Scene > 0)
                            Settings.Scene--;
                        break;
                }
                // The start entry does not scroll.
                if (selectedEntry != menuEntries.Count - 1)
                    MenuSoundSystem.PlaySound(MenuSettings.soundMenuScroll);
                SetMenuEntryText();
            }

            if (input.IsMenuRight(ControllingPlayer))
            {
                switch (selectedEntry)
                {
                    case 0:
                        if (AiManager.CurrentAiIndex < AiManager.aiPlayers.Count - 1)
                            AiManager.CurrentAiIndex++;
                        break;
                    case 1:
                        if ((int)Settings.Scene < (int)SceneEnum._EnumLength - 1)
                            Settings.Scene++;
                        break;
                }
                if (selectedEntry != menuEntries.Count - 1)
                    MenuSoundSystem.PlaySound(MenuSettings.soundMenuScroll);
                SetMenuEntryText();
            }

            base.HandleInput(input);
        }

        /// <summary>
        /// Starts the fight against the chosen opponent on the chosen stage. A locked opponent or
        /// stage is refused.
        /// </summary>
        void StartGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (!GlobalSettings.PlayerSettings.OpponentsUnlocked[AiManager.CurrentAiIndex] ||
                !GlobalSettings.PlayerSettings.StagesUnlocked[(int)Settings.Scene])
            {
                MenuSoundSystem.PlaySound(MenuSettings.soundMenuInvalidSelection);
                return;
            }

            Settings.useArtificialIntelligence = true;
            // The player count is restored from this when the fight is quit.
            Settings.AvatarAmountOriginal = Settings.AvatarAmount;
            Settings.AvatarAmount = 2;

            GameplayLoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen(null));
        }

        #endregion

        #region Update

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Unlocks change the opponent and stage shown, so the texts are rebuilt.
            if (IsSetMenuEntryText)
            {
                SetMenuEntryText();
                IsSetMenuEntryText = false;
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        #endregion
    }
}
