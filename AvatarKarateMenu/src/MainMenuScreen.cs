/*
 * Builds the game's top-level menu and sends each selection to another screen or to a Guide-based
 * action. The constructor adds entries in a fixed display order. In trial mode, the highscores
 * entry is wired to a purchase prompt and an extra purchase entry is added; UpdateAfterPurchase
 * later finds that highscores entry by its text and rewires it. Quitting in trial mode leads to a
 * purchase screen instead of a confirmation box. Cancelling clears the chosen-player flag and goes
 * back to the press-start screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using UtilityLib;

namespace AvatarKarateMenu
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Initialization


        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base(Resources.title_MainMenu)
        {
            // With a zero off-transition, the menu spends no time fading out when it transitions
            // off.
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
            // Create our menu entries.
            MenuEntry singlePlayerGameMenuEntry = new MenuEntry(Resources.MenuEntry_singleplayer, Resources.MenuEntry_singleplayer_comment);
            singlePlayerGameMenuEntry.Selected += SinglePlayerMenuEntrySelected;
            MenuEntries.Add(singlePlayerGameMenuEntry);

            MenuEntry multiplayerMenuEntry = new MenuEntry(Resources.MenuEntry_multiplayer, Resources.MenuEntry_multiplayer_comment);           
            multiplayerMenuEntry.Selected += MultiplayerMenuEntrySelected;
            menuEntries.Add(multiplayerMenuEntry);

            // In trial mode the highscores entry keeps its normal title but opens a marketplace
            // confirmation instead of the table.
            if (Guide.IsTrialMode)
            {
                MenuEntry purchaseHighscoreMenuEntry = new MenuEntry(Resources.MenuEntry_highscores, Resources.MenuEntry_highscores_purchase_comment);
                purchaseHighscoreMenuEntry.Selected += PurchaseHighscoreEntrySelected;
                MenuEntries.Add(purchaseHighscoreMenuEntry);
            }
            else
            {
                MenuEntry highscoresMenuEntry = new MenuEntry(Resources.MenuEntry_highscores, Resources.MenuEntry_highscores_comment);
                highscoresMenuEntry.Selected += HighscoreMenuEntrySelected;
                MenuEntries.Add(highscoresMenuEntry);
            }

            MenuEntry optionsMenuEntry = new MenuEntry(Resources.MenuEntry_helpAndOptions, Resources.MenuEntry_helpAndOptions_comment);
            optionsMenuEntry.Selected += HelpMenuEntrySelected;
            MenuEntries.Add(optionsMenuEntry);

            MenuEntry tellAFriendMenuEntry = new MenuEntry("Tell a friend", "Tell a friend about this game");
            tellAFriendMenuEntry.Selected += TellAFriendMenuEntrySelected;
            MenuEntries.Add(tellAFriendMenuEntry);

            // The purchase entry exists only in trial mode and sits between tell-a-friend and
            // quit.
            if (Guide.IsTrialMode)
            {
                MenuEntry purchaseMenuEntry = new MenuEntry(Resources.MenuEntry_purchase, Resources.MenuEntry_purchase_comment);
                purchaseMenuEntry.Selected += PurchaseMenuEntrySelected;
                MenuEntries.Add(purchaseMenuEntry);
            }

            MenuEntry exitMenuEntry = new MenuEntry(Resources.MenuEntry_quit, Resources.MenuEntry_quit_comment);
            exitMenuEntry.Selected += QuitGameMenuEntrySelected;
            MenuEntries.Add(exitMenuEntry);
                        
        }

        /// <summary>
        /// After a purchase, finds the trial highscores entry by its text, replaces its description
        /// and swaps the purchase handler for the highscores handler, then lets the base class
        /// finish.
        /// </summary>
        public override void UpdateAfterPurchase()
        {
            foreach (MenuEntry menuEntry in MenuEntries)
            {
                // Matching works because both constructor branches give the highscores entry the
                // same title resource, so trial and full entries share this text.
                if (menuEntry.Text == Resources.MenuEntry_highscores)
                {
                    menuEntry.Description = Resources.MenuEntry_highscores_comment;
                    menuEntry.Selected -= PurchaseHighscoreEntrySelected;
                    menuEntry.Selected += HighscoreMenuEntrySelected;
                }
            }

            base.UpdateAfterPurchase();
        }

        #endregion


        #region Handle Input

        /// <summary>
        /// Event handler for when the Single player menu entry is selected.
        /// </summary>
        void SinglePlayerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
           ScreenManager.AddScreen(new SinglePlayerScreen(), e.PlayerIndex);
        }


        /// <summary>
        /// Event handler for when the Multiplayer menu entry is selected.
        /// </summary>
        void MultiplayerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
           ScreenManager.AddScreen(new MultiplayerMenuScreen(), e.PlayerIndex);           
        }

        /// <summary>
        /// Event handler for when the Highscores menu entry is selected.
        /// </summary>
        void HighscoreMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HighscoreScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void HelpMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Tell a friend menu entry is selected
        /// </summary>
        void TellAFriendMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            string message = "Check out Avatar Karate, a game using the Xbox Avatars! It features 20 different opponents, "
                + "local multiplayer and even Xbox LIVE multiplayer. You can find Avatar Karate in the Indie Games section of the Marktetplace. It's fun!";
            // Hands the fixed promotional text to the message composer for the controller that
            // selected the entry.
            XboxManger.ComposeMessage(e.PlayerIndex, message);
        }

        /// <summary>
        /// Event handler for when the Purchase game menu entry is selected
        /// </summary>
        void PurchaseMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            XboxManger.ShowMarketPlace(e.PlayerIndex);
        }

        /// <summary>
        /// Trial-mode handler for the highscores entry: asks for confirmation first and opens the
        /// marketplace only if the message box is accepted.
        /// </summary>
        void PurchaseHighscoreEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            
            MessageBoxScreen confirmShowMarketPlace = new MessageBoxScreen(Resources.ConfirmMarketplaceHighscore);
            confirmShowMarketPlace.Accepted += delegate(object s, PlayerIndexEventArgs t)
            {
                XboxManger.ShowMarketPlace(e.PlayerIndex);
            };
            // The box is shown for this screen's controlling player, while the marketplace call in
            // the callback uses the index captured from the original selection.
            ScreenManager.AddScreen(confirmShowMarketPlace, this.ControllingPlayer);
        }

        /// <summary>
        /// Event handler for when the Quit game menu entry is selected
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Trial players get the purchase screen instead of the quit confirmation, so the game
            // exits only through ConfirmExitMessageBoxAccepted.
            if (Guide.IsTrialMode)
            {
                ScreenManager.AddScreen(new PurchaseGameScreen(true), e.PlayerIndex);

            }
            else
            {
                string message = Resources.ConfirmQuitGame;

                MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);
                confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

                ScreenManager.AddScreen(confirmExitMessageBox, e.PlayerIndex);
            }
        }

        /// <summary>
        /// Backing out of the main menu clears the chosen-player flag and returns to the
        /// press-start screen with no controlling player, so any controller can start again.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            GlobalSettings.playerIndexChoosen = false;
            ScreenManager.AddScreen(new PressStartScreen(), null);
        }

        /// <summary>
        /// Runs only when the quit confirmation is accepted and closes the game through the screen
        /// manager.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        #endregion
    }
}
