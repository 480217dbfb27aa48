/*
 * Builds the multiplayer submenu: a local multiplayer entry, plus System Link and Player Match
 * entries whose description and Selected handler are chosen once from Guide.IsTrialMode. In trial
 * mode both network entries open a marketplace confirmation box. Otherwise they push a
 * CreateOrFindSessionScreen for the matching NetworkSessionType. UpdateAfterPurchase later rewires
 * trial entries by comparing each entry's Text with the resource strings, so the entry text must
 * stay equal to those resources.
 */
namespace AvatarKarateMenu {
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Net;
    
    
    // The multiplayer submenu.
    internal class MultiplayerMenuScreen : MenuScreen {
        public MultiplayerMenuScreen() : 
                base(Resources.title_Multiplayer) {
            // The enter sound plays as soon as the screen is constructed, before any entries
            // exist.
            MenuSoundSystem.PlaySound(MenuSettings.soundMenuEnter);
            MenuEntry MenuEntryplayLocalMultiPlayer = new MenuEntry(Resources.MenuEntry_PlayLocalMultiplayer, 
                    Resources.MenuEntry_PlayLocalMultiplayer_Comment);
            MenuEntryplayLocalMultiPlayer.Selected += LocalMultiplayerEntrySelected;
            this.MenuEntries.Add(MenuEntryplayLocalMultiPlayer);
            // Trial state is read only here, so the chosen handlers stay in place until
            // UpdateAfterPurchase swaps them.
            if (Guide.IsTrialMode) {
                // The trial entries keep the same text as the full-version entries, which is what
                // lets UpdateAfterPurchase find them; only the description and handler differ.
                MenuEntry MenuEntrysystemLink = new MenuEntry(Resources.MenuEntry_SystemLink, 
                        Resources.Network_Purchase_Comment);
                MenuEntrysystemLink.Selected += PurchaseMenuEntrySelected;
                this.MenuEntries.Add(MenuEntrysystemLink);
                MenuEntry MenuEntryplayerMatch = new MenuEntry(Resources.MenuEntry_PlayerMatch, 
                        Resources.Network_Purchase_Comment);
                MenuEntryplayerMatch.Selected += PurchaseMenuEntrySelected;
                this.MenuEntries.Add(MenuEntryplayerMatch);
            }
            else {
                MenuEntry MenuEntrysystemLink = new MenuEntry(Resources.MenuEntry_SystemLink, 
                        Resources.MenuEntry_SystemLink_Comment);
                MenuEntrysystemLink.Selected += SystemLinkMenuEntrySelected;
                this.MenuEntries.Add(MenuEntrysystemLink);
                MenuEntry MenuEntryplayerMatch = new MenuEntry(Resources.MenuEntry_PlayerMatch, 
                        Resources.MenuEntry_PlayerMatch_Comment);
                MenuEntryplayerMatch.Selected += LiveMenuEntrySelected;
                this.MenuEntries.Add(MenuEntryplayerMatch);
            }
        }
        
        // Method for updating the network menu options in response to the user 
        // buying the full version of the game. After the game has been purchased, 
        // we change the menu options from prompting for a purchase to 
        // show system link and live versions instead.
        public override void UpdateAfterPurchase() {
            // Entries are matched by their displayed text, so the local multiplayer entry matches
            // neither test and is left alone.
            foreach (MenuEntry CurrentMenuEntry in this.MenuEntries) {
                if ((CurrentMenuEntry.Text == Resources.MenuEntry_SystemLink)) {
                    CurrentMenuEntry.Description = Resources.MenuEntry_SystemLink_Comment;
                    // The purchase handler is removed before the network handler is added, so
                    // selecting the entry no longer opens the marketplace box.
                    CurrentMenuEntry.Selected -= PurchaseMenuEntrySelected;
                    CurrentMenuEntry.Selected += SystemLinkMenuEntrySelected;
                }
                if ((CurrentMenuEntry.Text == Resources.MenuEntry_PlayerMatch)) {
                    CurrentMenuEntry.Description = Resources.MenuEntry_PlayerMatch_Comment;
                    CurrentMenuEntry.Selected -= PurchaseMenuEntrySelected;
                    CurrentMenuEntry.Selected += LiveMenuEntrySelected;
                }
            }
            // The base implementation runs after the entries are rewired.
            base.UpdateAfterPurchase();
        }
        
        // Event handler for when the Local option menu entry is selected.
        void LocalMultiplayerEntrySelected(object sender, PlayerIndexEventArgs e) {
            // The selecting player's index is passed on so that player controls the new screen.
            ScreenManager.AddScreen(new LocalMultiplayerScreen(), e.PlayerIndex);
        }
        
        void PurchaseMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(Resources.ConfirmMarketplace);
            // The anonymous handler uses e from the outer call, not t, so the marketplace opens
            // for the player who selected the menu entry.
            confirmQuitMessageBox.Accepted += delegate (Object s, PlayerIndexEventArgs t) {
                    UtilityLib.XboxManger.ShowMarketPlace(e.PlayerIndex);
            };
            this.ScreenManager.AddScreen(confirmQuitMessageBox, this.ControllingPlayer);
        }
        
        // Event handler for when the System Link menu entry is selected.
        void SystemLinkMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
            CreateOrFindSession(NetworkSessionType.SystemLink, e.PlayerIndex);
        }
        
        // Event handler for when the PlayerMatch menu entry is selected.
        void LiveMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
            CreateOrFindSession(NetworkSessionType.PlayerMatch, e.PlayerIndex);
        }
        
        /// <summary>
        /// Both network handlers share this path and differ only in the session type they pass.
        /// </summary>
        void CreateOrFindSession(NetworkSessionType sessionType, PlayerIndex playerIndex) {
            GameScreen initialScreen = new CreateOrFindSessionScreen(sessionType);
            this.ScreenManager.AddScreen(initialScreen, playerIndex);
        }
    }
}
