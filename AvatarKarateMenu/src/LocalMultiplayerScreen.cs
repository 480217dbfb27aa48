/*
 * Lets players set how many signed-in gamers play and which stage to use, then starts a match. The
 * constructor builds three entries: start, player amount and stage. Their labels are built by
 * SetMenuEntryText from the shared Settings.Scene and the current sign-in count. HandleInput moves
 * the selection with wrap-around and steps the stage with left and right. It also rebuilds the
 * labels whenever they differ from the current values. Selecting start checks the stage against
 * StagesUnlocked, then either shows a message box or records the player count and hands off to
 * GameplayLoadingScreen.Load with a new GameplayScreen.
 */
#region Using Statements

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using UtilityLib;
using AvatarKarateGame;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// The local multiplayer menu lets the players pick the
    /// player amount and the stage before starting the game.
    /// </summary>
    class LocalMultiplayerScreen : MenuScreen
    {
        // Player amount menu entry
        MenuEntry AvatarAmountMenuEntry;
        // Scene select menu entry
        MenuEntry SceneSelectionMenuEntry;
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public LocalMultiplayerScreen()
            : base(Resources.title_LocalMultiplayer)
        {
            // Fix trial game bug!          
            if (Guide.IsTrialMode)
                Settings.Scene = SceneEnum.Urban_City;
           
            // Menu entry goes as following:
            // Start the game / Avatar Amount / Scene selection

            // Play Menu sound
            MenuSoundSystem.PlaySound(MenuSettings.soundMenuEnter);

            // Create our menu entries.
            MenuEntry startGameMenuEntry = new MenuEntry("Start Game", "Start the game");

            // Hook up menu event handlers.
            startGameMenuEntry.Selected += StartGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(startGameMenuEntry);

            // The text starts empty and is filled in by the SetMenuEntryText call at the end of
            // the constructor.
            AvatarAmountMenuEntry = new MenuEntry("", "to add more players");
            AvatarAmountMenuEntry.Selected += AvatarAmountMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(AvatarAmountMenuEntry);

            // No Selected handler is attached, so this entry is changed only with left and right
            // in HandleInput.
            SceneSelectionMenuEntry = new MenuEntry("", "Select a stage");

            // Add entries to the menu.
            MenuEntries.Add(SceneSelectionMenuEntry);

            SetMenuEntryText();
            
        }

        #endregion

        void SetMenuEntryText()
        {
            AvatarAmountMenuEntry.Text = "Player Amount: " + XboxManger.NumberOfSignedInGamers();
            // Underscores in the enum name become spaces, so Urban_City shows as "Stage: Urban
            // City".
            SceneSelectionMenuEntry.Text = "Stage: " + AvatarKarateGame.Settings.Scene.ToString().Replace('_', ' ');
        }

        #region Handle Input

        public override void HandleInput(InputState input)
        {
            if (input.IsMenuUp(ControllingPlayer))
            {
                // Selection wraps around: with three entries, Up from entry 0 goes to entry 2, and
                // Down from entry 2 goes back to 0.
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;

                MenuSoundSystem.PlaySound(MenuSettings.soundMenuMoveNext);
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;

                MenuSoundSystem.PlaySound(MenuSettings.soundMenuMoveNext);
            }

            PlayerIndex playerIndex;

            // Change input
            if (input.IsMenuLeft(ControllingPlayer))
            {
                switch (selectedEntry)
                {
                    // Index 2 is the stage entry. Stepping below the first scene clamps to 0: from
                    // 0, the decrement gives -1, which is reset to 0.
                    case 2: Settings.Scene--;
                        if ((int)Settings.Scene < 0)
                        { Settings.Scene = 0; }
                           
                        break;
 
                }
                SetMenuEntryText();
            }

            // Change input
            if (input.IsMenuRight(ControllingPlayer))
            {
                switch (selectedEntry)
                {
                    case 2: Settings.Scene++;
                        // Stepping past the last scene clamps to 3: from 3, the increment gives 4,
                        // which is reset to 3. Only scene values 0 to 3 are reachable here.
                        if ((int)Settings.Scene >= 4)
                         {Settings.Scene = (SceneEnum)3;}
                        break;
                }
                SetMenuEntryText();
            }
            
            // Trigger Input: If User presses "X"
            if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
            {
                // Opens the game settings screen on top of this menu. Using .Value requires this
                // screen to have a controlling player.
                this.ScreenManager.AddScreen(new GameSettingsMenuScreen(false), ControllingPlayer.Value);
            }
            // The labels are compared against freshly built strings each time input is handled.
            // This way, changes made elsewhere, such as new sign-ins or a scene set on the
            // settings screen, appear without any event.
            if (SceneSelectionMenuEntry.Text != "Stage: " + AvatarKarateGame.Settings.Scene.ToString().Replace('_', ' '))
            {
                SetMenuEntryText();
            }
            if (AvatarAmountMenuEntry.Text != "Player Amount: " + XboxManger.NumberOfSignedInGamers())
            {
                SetMenuEntryText();
            }
            if (input.IsMenuSelect(ControllingPlayer))
            {
                OnSelectEntry(selectedEntry, ControllingPlayer.Value);
            }
            else if (input.IsMenuCancel(ControllingPlayer))
            {
                OnCancel();
            }
                        
        }


        void AvatarAmountMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
                // The player count label is refreshed later by the comparison in HandleInput once
                // the sign-in count changes.
                XboxManger.ShowSignInDialog(4, false);
        }

        void StartGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (Guide.IsTrialMode)
            {
                // StagesUnlocked is indexed by the scene's integer value, so it needs an entry for
                // each reachable scene from 0 to 3.
                if (!GlobalSettings.PlayerSettings.StagesUnlocked[(int)AvatarKarateGame.Settings.Scene])
                {
                    MessageBoxScreen confirmBuyGameMessageBox = new MessageBoxScreen("This stage is locked in the trial game.\nDo you want to buy this game?");
                    // Accepting the box opens the marketplace through BuyGameMessageBoxAccepted.
                    confirmBuyGameMessageBox.Accepted += BuyGameMessageBoxAccepted;
                    ScreenManager.AddScreen(confirmBuyGameMessageBox, e.PlayerIndex);
                }
                else
                {
                    // The count is stored just before loading, so the gameplay screen sees the
                    // players signed in at that moment. Passing true makes the loading screen draw
                    // its animation.
                    Settings.AvatarAmount = XboxManger.NumberOfSignedInGamers();
                    GameplayLoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(null));
                }
            }
            else
            {
                if (!GlobalSettings.PlayerSettings.StagesUnlocked[(int)AvatarKarateGame.Settings.Scene])
                {

                    string message = "This stage is locked.";
                    // Unlike the trial branch, the box carries only the locked notice. It still
                    // routes Accepted to the marketplace handler, and the invalid-selection sound
                    // also plays.
                    MessageBoxScreen confirmBuyGameMessageBox = new MessageBoxScreen(message, false);
                    confirmBuyGameMessageBox.Accepted += BuyGameMessageBoxAccepted;
                    ScreenManager.AddScreen(confirmBuyGameMessageBox, e.PlayerIndex);
                    MenuSoundSystem.PlaySound(MenuSettings.soundMenuInvalidSelection);
                }
                else
                {
                    Settings.AvatarAmount = XboxManger.NumberOfSignedInGamers();
                    GameplayLoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(null));
                }
            }
        }

       

        void BuyGameMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            XboxManger.ShowMarketPlace(ControllingPlayer.Value);
        }

        void TeamSelectionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new TeamSelectionMenuScreen(), e.PlayerIndex);
        }
        #endregion
    }
}
