namespace AvatarKarateMenu {
    using System;
    
    
    /// <summary>
    /// Strongly typed access to the strings in the AvatarKarateMenu.Resources resource set. The
    /// attribute records that StronglyTypedResourceBuilder produced it, so hand edits are lost when
    /// the class is regenerated from its .resx file. DebuggerNonUserCode makes the debugger step
    /// over these accessors.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    public class Resources {
        
        /// <summary>
        /// Created on the first use of ResourceManager and then reused for every lookup in this
        /// class.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Stays null until Culture is set. With a null culture, each GetString uses the current
        /// thread's UI culture, so the language follows the system settings without any code here.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The constructor is internal and never called here because every member is static. The
        /// attribute only silences the code-analysis warning about that.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        /// Hidden from default IntelliSense listings. Callers normally use the typed properties
        /// below rather than raw keys.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Lazy creation means nothing is loaded until the first string is requested.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's manifest name, which is the
                    // root namespace plus the file name. If it does not match, the first GetString
                    // throws MissingManifestResourceException rather than returning null.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AvatarKarateMenu.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                // Never null once this getter has run.
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Changes the lookup culture for every property in this class at once. Setting it after
        /// menus are built does not change text already copied into menu entries.
        /// MultiplayerMenuScreen.UpdateAfterPurchase compares entry text against these properties,
        /// so switching culture in between makes that comparison fail.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // Setting null again restores the default of following the thread's UI culture.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The current session has ended. Are you sure?.
        /// </summary>
        public static string ConfirmEndSession {
            get {
                // Each getter does a fresh lookup with its key written as a literal. Renaming a
                // property does not rename its key. Keys are matched case-sensitively, and a key
                // missing from the resource set yields null rather than an exception.
                return ResourceManager.GetString("ConfirmEndSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only one gamer is currently ready. Force multiplayer to start anyway?.
        /// </summary>
        public static string ConfirmForceStartGame {
            get {
                // The text has no placeholder, so the number of ready gamers is not filled in.
                return ResourceManager.GetString("ConfirmForceStartGame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to leave this session? You&apos;ll be taken back to the main menu..
        /// </summary>
        public static string ConfirmLeaveSession {
            get {
                return ResourceManager.GetString("ConfirmLeaveSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To play multiplayer you need to purchase the full version first. It only costs a ridiculous amount. OK to go to the marketplace now?.
        /// </summary>
        public static string ConfirmMarketplace {
            get {
                // MultiplayerMenuScreen shows this before opening the marketplace. The same text
                // is stored separately under MenuEntry_highscores_purchase_comment, so changing
                // one key leaves the other as it was.
                return ResourceManager.GetString("ConfirmMarketplace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compete against the world. To do this, you need to purchase the full version first. Are you sure?.
        /// </summary>
        public static string ConfirmMarketplaceHighscore {
            get {
                return ResourceManager.GetString("ConfirmMarketplaceHighscore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to quit the game?.
        /// </summary>
        public static string ConfirmQuitGame {
            get {
                return ResourceManager.GetString("ConfirmQuitGame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your network connection has been lost..
        /// </summary>
        public static string ErrorDisconnected {
            get {
                // Error texts have no placeholders and are shown as stored.
                return ResourceManager.GetString("ErrorDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A gamer profile is required for playing multiplayer. Please sign in a valid profile..
        /// </summary>
        public static string ErrorGamerPrivilege {
            get {
                return ResourceManager.GetString("ErrorGamerPrivilege", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The host has ended the session..
        /// </summary>
        public static string ErrorHostEndedSession {
            get {
                return ResourceManager.GetString("ErrorHostEndedSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Network Error. Please try again later..
        /// </summary>
        public static string ErrorNetwork {
            get {
                return ResourceManager.GetString("ErrorNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This trial version does not support multiplayer. To play multiplayer you need to purchase the full version..
        /// </summary>
        public static string ErrorNetworkNotAvailable {
            get {
                // Same text as ErrorTrialMode but under its own key, so a translation has to be
                // changed in both entries to stay consistent.
                return ResourceManager.GetString("ErrorNetworkNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The host has removed you from the session..
        /// </summary>
        public static string ErrorRemovedByHost {
            get {
                return ResourceManager.GetString("ErrorRemovedByHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This session is already full, and cannot be joined..
        /// </summary>
        public static string ErrorSessionFull {
            get {
                return ResourceManager.GetString("ErrorSessionFull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No sessions were found..
        /// </summary>
        public static string ErrorSessionNotFound {
            get {
                return ResourceManager.GetString("ErrorSessionNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This session is not in a joinable state..
        /// </summary>
        public static string ErrorSessionNotJoinable {
            get {
                return ResourceManager.GetString("ErrorSessionNotJoinable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This trial version does not support multiplayer. To play multiplayer you need to purchase the full version..
        /// </summary>
        public static string ErrorTrialMode {
            get {
                // Independent of ErrorNetworkNotAvailable even though the wording matches.
                return ResourceManager.GetString("ErrorTrialMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unknown error occurred..
        /// </summary>
        public static string ErrorUnknown {
            get {
                return ResourceManager.GetString("ErrorUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back.
        /// </summary>
        public static string GUI_Back {
            get {
                return ResourceManager.GetString("GUI_Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Game Settings.
        /// </summary>
        public static string GUI_GameSettings {
            get {
                return ResourceManager.GetString("GUI_GameSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        public static string GUI_Reset {
            get {
                return ResourceManager.GetString("GUI_Reset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select.
        /// </summary>
        public static string GUI_Select {
            get {
                return ResourceManager.GetString("GUI_Select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (host).
        /// </summary>
        public static string HostSuffix {
            get {
                return ResourceManager.GetString("HostSuffix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Joining session....
        /// </summary>
        public static string JoinSession {
            get {
                return ResourceManager.GetString("JoinSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading....
        /// </summary>
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lobby.
        /// </summary>
        public static string Lobby {
            get {
                return ResourceManager.GetString("Lobby", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to game awards.
        /// </summary>
        public static string MenuEntry_awards {
            get {
                // Menu texts come in pairs. The plain key holds the entry label, and the _comment
                // or _Comment key holds the description passed as MenuEntry's second argument.
                // Casing of the suffix differs between pairs and must be matched exactly.
                return ResourceManager.GetString("MenuEntry_awards", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to See what you can do..
        /// </summary>
        public static string MenuEntry_awards_comment {
            get {
                return ResourceManager.GetString("MenuEntry_awards_comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back.
        /// </summary>
        public static string MenuEntry_back {
            get {
                return ResourceManager.GetString("MenuEntry_back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hit back.
        /// </summary>
        public static string MenuEntry_back_comment {
            get {
                return ResourceManager.GetString("MenuEntry_back_comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to controls.
        /// </summary>
        public static string MenuEntry_controls {
            get {
                return ResourceManager.GetString("MenuEntry_controls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to How to beat the crap out things..
        /// </summary>
        public static string MenuEntry_controls_comment {
            get {
                return ResourceManager.GetString("MenuEntry_controls_comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a Session.
        /// </summary>
        public static string MenuEntry_CreateSession {
            get {
                return ResourceManager.GetString("MenuEntry_CreateSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start a new network session.
        /// </summary>
        public static string MenuEntry_CreateSession_Comment {
            get {
                return ResourceManager.GetString("MenuEntry_CreateSession_Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to credits.
        /// </summary>
        public static string MenuEntry_credits {
            get {
                return ResourceManager.GetString("MenuEntry_credits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Why you should not sue us..
        /// </summary>
        public static string MenuEntry_credits_comment {
            get {
                return ResourceManager.GetString("MenuEntry_credits_comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to debug.
        /// </summary>
        public static string MenuEntry_debug {
            get {
                return ResourceManager.GetString("MenuEntry_debug", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End Session.
        /// </summary>
        public static string MenuEntry_EndSession {
            get {
                return ResourceManager.GetString("MenuEntry_EndSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End the network session for all players.
        /// </summary>
        public static string MenuEntry_EndSession_Comment {
            get {
                return ResourceManager.GetString("MenuEntry_EndSession_Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exit.
        /// </summary>
        public static string MenuEntry_Exit {
            get {
                return ResourceManager.GetString("MenuEntry_Exit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exit the game.
        /// </summary>
        public static string MenuEntry_Exit_Comment {
            get {
                return ResourceManager.GetString("MenuEntry_Exit_Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Sessions.
        /// </summary>
        public static string MenuEntry_FindSessions {
            get {
                return ResourceManager.GetString("MenuEntry_FindSessions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse for available network sessions.
        /// </summary>
        public static string MenuEntry_FindSessions_Comment {
            get {
                return ResourceManager.GetString("MenuEntry_FindSessions_Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to help &amp; options.
        /// </summary>
        public static string MenuEntry_helpAndOptions {
            get {
                return ResourceManager.GetString("MenuEntry_helpAndOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change de way the game controls..
        /// </summary>
        public static string MenuEntry_helpAndOptions_comment {
            get {
                return ResourceManager.GetString("MenuEntry_helpAndOptions_comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to highscores.
        /// </summary>
        public static string MenuEntry_highscores {
            get {
                return ResourceManager.GetString("MenuEntry_highscores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to See who kicks the world&apos;s ass..
        /// </summary>
        public static string MenuEntry_highscores_comment {
            get {
                return ResourceManager.GetString("MenuEntry_highscores_comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To play multiplayer you need to purchase the full version first. It only costs a ridiculous amount. OK to go to the marketplace now?.
        /// </summary>
        public static string MenuEntry_highscores_purchase_comment {
            get {
                return ResourceManager.GetString("MenuEntry_highscores_purchase_comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to tutorial.
        /// </summary>
        public static string MenuEntry_howtoPlay {
            get {
                return ResourceManager.GetString("MenuEntry_howtoPlay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Watch the tutorial..
        /// </summary>
        public static string MenuEntry_howtoPlay_comment {
            get {
                return ResourceManager.GetString("MenuEntry_howtoPlay_comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leave Session.
        /// </summary>
        public static string MenuEntry_LeaveSession {
            get {
                return ResourceManager.GetString("MenuEntry_LeaveSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leaves this network session.
        /// </summary>
        public static string MenuEntry_LeaveSession_Comment {
            get {
                return ResourceManager.GetString("MenuEntry_LeaveSession_Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to multiplayer.
        /// </summary>
        public static string MenuEntry_multiplayer {
            get {
                return ResourceManager.GetString("MenuEntry_multiplayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A friend is a foe that has come to you..
        /// </summary>
        public static string MenuEntry_multiplayer_comment {
            get {
                return ResourceManager.GetString("MenuEntry_multiplayer_comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Player Match.
        /// </summary>
        public static string MenuEntry_PlayerMatch {
            get {
                // MultiplayerMenuScreen finds its online entry by comparing against this value, so
                // the label must stay distinct from every other entry on that screen.
                return ResourceManager.GetString("MenuEntry_PlayerMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create or find sessions with random opponents.
        /// </summary>
        public static string MenuEntry_PlayerMatch_Comment {
            get {
                return ResourceManager.GetString("MenuEntry_PlayerMatch_Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Play Local Multiplayer.
        /// </summary>
        public static string MenuEntry_PlayLocalMultiplayer {
            get {
                return ResourceManager.GetString("MenuEntry_PlayLocalMultiplayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fight with your old offline buddy!.
        /// </summary>
        public static string MenuEntry_PlayLocalMultiplayer_Comment {
            get {
                return ResourceManager.GetString("MenuEntry_PlayLocalMultiplayer_Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to purchase.
        /// </summary>
        public static string MenuEntry_purchase {
            get {
                return ResourceManager.GetString("MenuEntry_purchase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlimited entertainment awaits you..
        /// </summary>
        public static string MenuEntry_purchase_comment {
            get {
                return ResourceManager.GetString("MenuEntry_purchase_comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to quit.
        /// </summary>
        public static string MenuEntry_quit {
            get {
                return ResourceManager.GetString("MenuEntry_quit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you tired of this already?.
        /// </summary>
        public static string MenuEntry_quit_comment {
            get {
                return ResourceManager.GetString("MenuEntry_quit_comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resume GAME.
        /// </summary>
        public static string MenuEntry_ResumeGame {
            get {
                return ResourceManager.GetString("MenuEntry_ResumeGame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resume the currently active game.
        /// </summary>
        public static string MenuEntry_ResumeGame_Comment {
            get {
                return ResourceManager.GetString("MenuEntry_ResumeGame_Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Return to Lobby.
        /// </summary>
        public static string MenuEntry_ReturnToLobby {
            get {
                return ResourceManager.GetString("MenuEntry_ReturnToLobby", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Return to the lobby before the game starts.
        /// </summary>
        public static string MenuEntry_ReturnToLobby_Comment {
            get {
                return ResourceManager.GetString("MenuEntry_ReturnToLobby_Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to settings.
        /// </summary>
        public static string MenuEntry_settings {
            get {
                return ResourceManager.GetString("MenuEntry_settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Set the sound,color and fun factor..
        /// </summary>
        public static string MenuEntry_settings_comment {
            get {
                // The summary shows a leading space. That space is part of the stored value and is
                // drawn with it.
                return ResourceManager.GetString("MenuEntry_settings_comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to single player.
        /// </summary>
        public static string MenuEntry_singleplayer {
            get {
                return ResourceManager.GetString("MenuEntry_singleplayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Voted game&apos;s most ... .
        /// </summary>
        public static string MenuEntry_singleplayer_comment {
            get {
                return ResourceManager.GetString("MenuEntry_singleplayer_comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System Link.
        /// </summary>
        public static string MenuEntry_SystemLink {
            get {
                // MultiplayerMenuScreen finds its nearby-network entry by comparing against this
                // value, so it must differ from MenuEntry_PlayerMatch and the local entry's label.
                return ResourceManager.GetString("MenuEntry_SystemLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create or find sessions with nearby opponents.
        /// </summary>
        public static string MenuEntry_SystemLink_Comment {
            get {
                return ResourceManager.GetString("MenuEntry_SystemLink_Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to        Welcome to Avatar Karate!
        ///
        ///Move using the left stick to dodge and hit your oponent with the right stick.
        ///Defend yourself by blocking with your right shoulder buttons.
        ///Defeat your opponent as often as possible before time runs out.
        ///If you feel like playing ch [rest of string was truncated]&quot;;.
        /// </summary>
        public static string MessageBoxUsage {
            get {
                // The stored text is longer than the summary shows and spans several lines. Its
                // line breaks and leading spaces come from the resource value itself.
                return ResourceManager.GetString("MessageBoxUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} has joined the session.
        /// </summary>
        public static string MessageGamerJoined {
            get {
                // Contains a {0} placeholder, so it has to go through string.Format with the
                // gamer's name, or the braces appear on screen.
                return ResourceManager.GetString("MessageGamerJoined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} has left the session.
        /// </summary>
        public static string MessageGamerLeft {
            get {
                // Uses the same {0} placeholder as MessageGamerJoined.
                return ResourceManager.GetString("MessageGamerLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To play this you need to purchase the full version first. It only costs a ridiculous amount. OK to go to the marketplace now?.
        /// </summary>
        public static string Network_Purchase_Comment {
            get {
                // In trial mode this is the description of both network entries, so the wording
                // names neither mode.
                return ResourceManager.GetString("Network_Purchase_Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Working on network....
        /// </summary>
        public static string NetworkBusy {
            get {
                return ResourceManager.GetString("NetworkBusy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Sessions Found.
        /// </summary>
        public static string NoSessionsFound {
            get {
                return ResourceManager.GetString("NoSessionsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Paused.
        /// </summary>
        public static string Paused {
            get {
                return ResourceManager.GetString("Paused", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to help &amp; Options.
        /// </summary>
        public static string title_HelpAndOptionsMenu {
            get {
                return ResourceManager.GetString("title_HelpAndOptionsMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LOCAL MULTIPLAYER.
        /// </summary>
        public static string title_LocalMultiplayer {
            get {
                // Title keys start with title_ and are passed to a screen's base constructor, as
                // MultiplayerMenuScreen does with title_Multiplayer.
                return ResourceManager.GetString("title_LocalMultiplayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main Menu.
        /// </summary>
        public static string title_MainMenu {
            get {
                return ResourceManager.GetString("title_MainMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiplayer.
        /// </summary>
        public static string title_Multiplayer {
            get {
                return ResourceManager.GetString("title_Multiplayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pause Menu.
        /// </summary>
        public static string title_PauseMenu {
            get {
                return ResourceManager.GetString("title_PauseMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string title_Settings {
            get {
                return ResourceManager.GetString("title_Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Single Player.
        /// </summary>
        public static string title_SinglePlayer {
            get {
                return ResourceManager.GetString("title_SinglePlayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3D in Stereo: HD TV and GLASSES required!.
        /// </summary>
        public static string title_Stereo3D {
            get {
                return ResourceManager.GetString("title_Stereo3D", resourceCulture);
            }
        }
    }
}
