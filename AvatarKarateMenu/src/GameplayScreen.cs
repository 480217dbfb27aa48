/*
 * Runs one fight on top of the shared AvatarKarate engine held in GlobalSettings: either local
 * (against other pads or an AI) or inside a network session. LoadContent snapshots the match
 * rules, overrides them for AI fights, adds avatars and starts ambience and music. UnloadContent
 * undoes each of these and restores the snapshot. Update drives the pause state, the trial nag
 * screen and, for network play, the one-time game start and per-frame NetworkGame updates; it
 * reloads the lobby once the session is back in Lobby. HandleInput opens the pause menu or, after
 * the engine reports LeaveGame, records AI progress and reloads the menu screens.
 */
#region Using Directives
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using UtilityLib;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// This screen runs the actual game play, either local or over a network session.
    /// </summary>
    class GameplayScreen : GameScreen, IDisposable
    {
        /// <summary>
        /// Null for a local game; every network-only branch in this screen tests this field.
        /// </summary>
        NetworkSession networkSession;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Created in LoadContent only when networkSession is set. It receives the session events
        /// and is disposed in UnloadContent.
        /// </summary>
        NetworkGame networkGame;
        /// <summary>
        /// Set when Update pauses the ingame cues, so the next active frame resumes them once
        /// instead of on every frame.
        /// </summary>
        Boolean unPauseMusic;
        /// <summary>
        /// Milliseconds of active play counted in trial mode since the last purchase prompt.
        /// </summary>
        int elapsedTrialTime;
        /// <summary>
        /// Guards the manual GameStarted call in Update so it runs at most once per screen.
        /// </summary>
        Boolean gameStartHandled;

        /// <summary>
        /// A network session cannot stop, so in a network game the screen counts as active even
        /// while covered. The covered state goes into GlobalSettings.IsNetworkGamePaused instead,
        /// as a side effect of every read. Update reads that flag after reading this property, so
        /// the order of the two reads matters.
        /// </summary>
        private bool IsActive
        {
            get
            {
                if (networkSession == null)
                {
                    return base.IsActive;
                }
                // if the network is active the only way to "pause" is to exit the current game
                GlobalSettings.IsNetworkGamePaused = !base.IsActive;

                // In a network game, only exiting makes the screen inactive.
                return !IsExiting;
            }
        }

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen(NetworkSession networkSession)
        {
            this.networkSession = networkSession;

            TransitionOnTime = TimeSpan.FromSeconds(2.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            base.Attach(GlobalSettings.AvatarKarate);

            // Each listed scene turns off the fixed time step and vertical sync for the fight;
            // UnloadContent turns both back on. A scene outside these four leaves the current
            // timing unchanged.
            switch (AvatarKarateGame.Settings.Scene)
            {
                case AvatarKarateGame.SceneEnum.Urban_City:
                    setVerticalSync(false);
                    break;
                case AvatarKarateGame.SceneEnum.City_Lights:
                    setVerticalSync(false);
                    break;
                case AvatarKarateGame.SceneEnum.Ancient_Dojo:
                    setVerticalSync(false);
                    break;
                case AvatarKarateGame.SceneEnum.Playground:
                    setVerticalSync(false);
                    break;
            }
        }
        #endregion

        #region Content

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;

            // Resets the game clock so the time spent loading is not reported as one long first
            // frame.
            ScreenManager.Game.ResetElapsedTime();

            #region Save Gamesettings for Up-/Downgrade
            // Snapshot of the user's match rules. UnloadContent copies them back, so the AI
            // overrides below last only for this fight.
            AvatarKarateGame.Settings.previousKnockouts = AvatarKarateGame.Settings.numberOfKnockouts;
            AvatarKarateGame.Settings.previousTime = AvatarKarateGame.Settings.timeLimit;
            AvatarKarateGame.Settings.previousRounds = AvatarKarateGame.Settings.numberOfRounds;
            AvatarKarateGame.Settings.previousPowerUpSetting = AvatarKarateGame.Settings.UsePowerUps;
            #endregion

            if (networkSession != null) // network game
            {
                // Each handler wired here is removed in UnloadContent with the same method group
                // on the same networkGame instance.
                networkGame = new NetworkGame(spriteBatch, networkSession);

                networkSession.GamerJoined += new EventHandler<GamerJoinedEventArgs>(networkGame.GamerJoinedEventHandler);
                networkSession.GameStarted += new EventHandler<GameStartedEventArgs>(networkGame.networkSession_GameStarted);
                networkSession.GamerLeft += new EventHandler<GamerLeftEventArgs>(networkGame.GamerLeftEventHandler);
                networkSession.SessionEnded += new EventHandler<NetworkSessionEndedEventArgs>(networkGame.SessionEndedEventHandler);
                networkSession.GameEnded += new EventHandler<GameEndedEventArgs>(networkGame.GameEndedEventHandler);
            }
            else
            {
                if (AvatarKarateGame.Settings.useArtificialIntelligence)
                {
                    #region Save Gamesettings for Up-/Downgrade
                    // AI fights run with these fixed rules whatever the menu selected; the values
                    // are restored from the snapshot when the screen unloads.
                    AvatarKarateGame.Settings.numberOfKnockouts = 99;
                    AvatarKarateGame.Settings.timeLimit = 3;
                    AvatarKarateGame.Settings.numberOfRounds = 3;
                    AvatarKarateGame.Settings.UsePowerUps = false;
                    #endregion

                    // The pad of the controlling player picks the gamer tag shown for the human
                    // side. This needs ControllingPlayer to have a value; a null value throws here.
                    int islot = (int)ControllingPlayer.Value;

                    // Slot 0 is the human side. The AI opponent's profile is then loaded by
                    // CurrentAiIndex.
                    AvatarKarateGame.Gui.gamerTag[0 /* human ki */] = GlobalSettings.playerGamerTags[islot];
                    GlobalSettings.AvatarKarate.AddAvatar(ControllingPlayer.Value, false, AvatarKarateGame.Settings.AvatarAmount);
                    GlobalSettings.AvatarKarate.aiManager.LoadCustumAiSettings(AvatarKarateGame.AiManager.CurrentAiIndex);
                }
                else
                {
                    // Each slot first gets the tag stored at its own index. For the first
                    // NumberOfSignedInGamers slots, it is then replaced by the tag of the i-th
                    // signed-in gamer, and an avatar is added only if that gamer is still signed
                    // in. Slots past the signed-in count keep their index tag and get no avatar
                    // here.
                    for (int i = 0; i < AvatarKarateGame.Settings.AvatarAmount; i++)
                    {
                        AvatarKarateGame.Gui.gamerTag[i] = GlobalSettings.playerGamerTags[i];

                        if (i < XboxManger.NumberOfSignedInGamers())
                        {
                            PlayerIndex index = XboxManger.PlayerIndexOfSignedInGamer(i);
                            AvatarKarateGame.Gui.gamerTag[i] = GlobalSettings.playerGamerTags[(int)index];

                            if (XboxManger.IsPlayerIndexSignedIn(index))
                            {
                                GlobalSettings.AvatarKarate.AddAvatar(index, false, AvatarKarateGame.Settings.AvatarAmount);
                            }
                        }
                    }
                }
            }

            AvatarKarateGame.Settings.RenderScene = true;
            GlobalSettings.AvatarKarate.IsGamePlaying = true;
            AvatarKarateGame.Settings.WithAutomaticCameraControl = true;
            AvatarKarateGame.Settings.WithFixedCamera = false;

            // The countdown runs only when the gameplay rules are enabled.
            AvatarKarateGame.GamePlay.StartCountDown = AvatarKarateGame.Settings.UseGamePlay;

            // UnloadContent calls this reset again, so each fight both starts and ends with a
            // reset engine state.
            GlobalSettings.AvatarKarate.gamePlay.ResetGamePlay();

            #region Sound

            MenuSoundSystem.StopMusic();

            // One ambience cue per scene; Ancient_Dojo and Playground share the forest cue. These
            // 2D cues are disposed in Update when the screen exits.
            switch (AvatarKarateGame.Settings.Scene)
            {
                case AvatarKarateGame.SceneEnum.Urban_City:
                    SoundSystem.Play2DCue("ambience_city");
                    break;
                case AvatarKarateGame.SceneEnum.City_Lights:
                    SoundSystem.Play2DCue("ambience_night");
                    break;
                case AvatarKarateGame.SceneEnum.Ancient_Dojo:
                    SoundSystem.Play2DCue("ambience_forest");
                    break;
                case AvatarKarateGame.SceneEnum.Playground:
                    SoundSystem.Play2DCue("ambience_forest");
                    break;
            }

            if (MenuSettings.useIngameMusic)
            {
                // Next(n) returns 0 to n-1, so any track in the array can be picked.
                int selected = Utility.Random.Next(MenuSettings.soundIngameMusicTracks.Length);
                MenuSoundSystem.PlayMusic(MenuSettings.soundIngameMusicTracks[selected], true);
            }
            #endregion

            // Collects the garbage left by loading at this point rather than during the fight.
            GC.Collect();
        }

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Returns to the fixed 60-updates-per-second step with vsync for the menus.
            setVerticalSync(true);

            AvatarKarateGame.Settings.RenderScene = false;
            GlobalSettings.AvatarKarate.IsGamePlaying = false;
            AvatarKarateGame.Settings.WithAutomaticCameraControl = false;
            AvatarKarateGame.Settings.WithFixedCamera = true;

            if (networkSession != null)
            {
                // The -= calls below still match after Dispose because they use the same
                // networkGame instance.
                networkGame.Dispose();

                networkSession.GamerJoined -= networkGame.GamerJoinedEventHandler;
                networkSession.GameStarted -= networkGame.networkSession_GameStarted;
                networkSession.GamerLeft -= networkGame.GamerLeftEventHandler;
                networkSession.SessionEnded -= networkGame.SessionEndedEventHandler;
                networkSession.GameEnded -= networkGame.GameEndedEventHandler;
            }

            // AI mode lasts for one fight; a menu has to set it again.
            AvatarKarateGame.Settings.useArtificialIntelligence = false;

            GlobalSettings.AvatarKarate.gamePlay.ResetGamePlay();

            // restore saved gamesettings
            #region Save Gamesettings for Up-/Downgrade
            AvatarKarateGame.Settings.numberOfKnockouts = AvatarKarateGame.Settings.previousKnockouts;
            AvatarKarateGame.Settings.timeLimit = AvatarKarateGame.Settings.previousTime;
            AvatarKarateGame.Settings.numberOfRounds = AvatarKarateGame.Settings.previousRounds;
            AvatarKarateGame.Settings.UsePowerUps = AvatarKarateGame.Settings.previousPowerUpSetting;
            #endregion

            // Avatars added in LoadContent are removed here in every mode.
            GlobalSettings.AvatarKarate.RemoveAllAvatars();

            // While the session is still in Lobby, the engine keeps its reference, so
            // MenuSystem.SignedInGamer_SignedIn can still add gamers to it. In any other state the
            // engine's reference is dropped.
            if (networkSession != null && networkSession.SessionState != NetworkSessionState.Lobby)
            {
                GlobalSettings.AvatarKarate.networkSession = null;
            }
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // allow the game to continue its work
            GlobalSettings.AvatarKarate.IsGamePaused = GlobalSettings.IsGamePaused;

            // Reading IsActive here also refreshes IsNetworkGamePaused for the check below.
            IsActiveObserverState = IsActive;

            // if alive and no network game is paused, can be the case for cooperative games
            if (IsActive && !(networkSession != null && GlobalSettings.IsNetworkGamePaused))
            {
                GlobalSettings.IsGamePaused = false;
                GlobalSettings.AvatarKarate.IsGamePlaying = true;

                if (unPauseMusic)
                {
                    SoundSystem.ResumeAllIngameCues();
                    unPauseMusic = false;
                }

                #region Nagscreen for TrialMode
                if (Guide.IsTrialMode)
                {
                    // Milliseconds is the millisecond part of the elapsed TimeSpan, which equals
                    // the frame length for frames shorter than one second.
                    elapsedTrialTime += gameTime.ElapsedGameTime.Milliseconds;

                    if (elapsedTrialTime > MenuSettings.NagScreenTime)
                    {
                        // Pauses the fight under the purchase screen and restarts the count, so
                        // the prompt returns after another full interval of play.
                        GlobalSettings.IsGamePaused = true;

                        this.ScreenManager.AddScreen(new PurchaseGameScreen(false), ControllingPlayer);

                        elapsedTrialTime = 0;
                    }
                }
                #endregion


            }
            else
            {
                GlobalSettings.IsGamePaused = true;
                GlobalSettings.AvatarKarate.IsGamePlaying = false;

                // Cues are not paused while exiting because the exit branch below disposes them.
                if (!IsExiting)
                {
                    SoundSystem.PauseAllIngameCues();
                    unPauseMusic = true;
                }
            }

            if (networkSession != null)
            {
                // The lobby started the game before LoadContent subscribed GameStarted, so the start
                // is handled here once, after the session has announced its gamers to
                // GamerJoinedEventHandler and every gamer has its NetworkPlayer.
                if (!gameStartHandled && networkSession.SessionState == NetworkSessionState.Playing)
                {
                    gameStartHandled = true;
                    networkGame.networkSession_GameStarted(networkSession, new GameStartedEventArgs());
                }
                // NetworkGame updates only while the session is Playing, so it stops on the frame
                // the host ends the game.
                if (IsActive && networkSession.SessionState == NetworkSessionState.Playing)
                {
                    networkGame.Update(gameTime);
                }
            }

            // On exit, clears both pause flags so the menus do not start paused, drops the fight
            // ambience and switches back to menu music if it is enabled.
            if (IsExiting)
            {
                GlobalSettings.IsGamePaused = false;
                GlobalSettings.IsNetworkGamePaused = false;

                SoundSystem.DisposeAll2DCues();

                MenuSoundSystem.StopMusic();

                if (MenuSettings.playMenuMusic)
                {
                    MenuSoundSystem.PlayMusic(MenuSettings.soundMenuMusicTrack, true);
                }
            }

            // The session goes back to Lobby after the host calls EndGame in HandlePlayerInput.
            // Every machine then reloads the lobby, with the gamer who started the game as the
            // controlling player.
            if (networkSession != null && !IsExiting && networkSession.SessionState == NetworkSessionState.Lobby)
            {
                GlobalSettings.controllingPlayerIndex = GlobalSettings.gamestartPlayerIndex;

                GameplayLoadingScreen.Load(ScreenManager, true, null, new GameScreen[]
                { new MainMenuBackgroundScreen(), new LobbyScreen(networkSession) }
	            );
            }
        }

        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            if (ControllingPlayer.HasValue)
            {
                HandlePlayerInput(input, ControllingPlayer.Value);
            }
            else if (networkSession != null)
            {
                // go through all attached local players
                foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                {
                    // HandlePlayerInput returns false after opening the pause menu, so the loop
                    // stops and at most one pause screen is added per call.
                    if (!HandlePlayerInput(input, gamer.SignedInGamer.PlayerIndex)) break;
                }
            }
        }

        private bool HandlePlayerInput(InputState input, PlayerIndex playerIndex)
        {
            // The PlayerIndex cast gives the pad slot 0 to 3 in the input arrays.
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];

            // Counts as a disconnect only when the pad is not connected now but is recorded as
            // having been connected. A pad that was never connected does not pause the game.
            bool playerDisconnected = !gamePadState.IsConnected && input.GamePadWasConnected[(int)playerIndex];

            // A pulled pad opens the same pause menu as the pause button.
            if (input.IsPauseGame(playerIndex) || playerDisconnected)
            {
                this.ScreenManager.AddScreen(new PauseMenuScreen(networkSession, playerIndex), playerIndex);
                return false;
            }
            else
            {
                // Leaving needs both the engine's LeaveGame flag, set at the end of a fight, and a
                // select press from this player.
                if (GlobalSettings.AvatarKarate.gamePlay.LeaveGame && (input.IsMenuSelect(playerIndex)))
                {
                    if (networkSession == null)
                    {
                        if (AvatarKarateGame.Settings.useArtificialIntelligence)
                        {
                            // Avatar 0 is the human side of an AI fight; a FinalPlacing of 0
                            // counts as a win.
                            if (GlobalSettings.AvatarKarate.avatarList[0].AvatarPlayer.FinalPlacing == 0)
                            {
                                UnlockNextOpponent(true);
                            }
                            else
                            {
                                UnlockNextOpponent(false);
                            }

                            // Reloads the menu stack ending at the screen the fight came from: the
                            // single player screen for AI fights, local multiplayer otherwise.
                            GameplayLoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameScreen[]{
		                        new MainMenuBackgroundScreen(), new MainMenuScreen(),
                                new SinglePlayerScreen() });
                        }
                        else
                        {
                            GameplayLoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameScreen[]{
		                        new MainMenuBackgroundScreen(), new MainMenuScreen(),
		                        new MultiplayerMenuScreen(), new LocalMultiplayerScreen() });
                        }
                    }
                    else
                    {
                        // Only the host ends a network game; Update on every machine then handles
                        // the change to Lobby.
                        if (networkSession.IsHost && networkSession.SessionState == NetworkSessionState.Playing)
                        {
                            networkSession.EndGame();
                        }
                    }
                }
            }

            // True tells HandleInput to go on with the next local gamer.
            return true;
        }

        /// <summary>
        /// Records the result of an AI fight in flags that MenuSystem.Update consumes on a later
        /// frame.
        /// </summary>
        private void UnlockNextOpponent(bool isWon)
        {
            if (isWon)
            {
                if (!Guide.IsTrialMode)
                {
                    // Progress advances only when the beaten AI is at or past the furthest
                    // opponent reached. Example: with CurrentOpponent 5, beating AI 5 sets 6,
                    // while beating AI 3 changes nothing. Beating AI 19 gives 20, which is clamped
                    // to 19.
                    if (AvatarKarateGame.Settings.CurrentOpponent <= AvatarKarateGame.AiManager.CurrentAiIndex)
                    {
                        AvatarKarateGame.Settings.CurrentOpponent = AvatarKarateGame.AiManager.CurrentAiIndex + 1;

                        if (AvatarKarateGame.Settings.CurrentOpponent >= 20)
                        {
                            // max ist the last ai
                            AvatarKarateGame.Settings.CurrentOpponent = 19;
                        }
                        
                        AvatarKarateGame.Settings.IsUnlockNextOpponent = true;
                    }
                    
                    // A highscore is stored after any win in full mode, including wins against
                    // earlier opponents.
                    AvatarKarateGame.Settings.StoreHighscore = true;
                }
                else
                {
                    // In trial mode the next opponent comes from FindNextUnlockedOpponent and is
                    // selected directly; no highscore is stored.
                    AvatarKarateGame.AiManager.CurrentAiIndex = GlobalSettings.PlayerSettings.FindNextUnlockedOpponent(AvatarKarateGame.AiManager.CurrentAiIndex);
                    AvatarKarateGame.Settings.CurrentOpponent = AvatarKarateGame.AiManager.CurrentAiIndex;
                    AvatarKarateGame.Settings.IsUnlockNextOpponent = true;
                }
            }
            else
            {
                // A loss clears any pending unlock.
                AvatarKarateGame.Settings.IsUnlockNextOpponent = false;
            }
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Only network games draw through NetworkGame here.
            if (IsActive && networkSession != null)
            {
                networkGame.Draw(gameTime);
            }

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0 && this.ScreenState == ScreenState.TransitionOff && IsActive)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);

            base.Draw(gameTime);
        }
        #endregion

        #region Various


        /// <summary>
        /// False gives a variable time step without vsync, so updates follow the frame rate. True
        /// gives a fixed step of 1000/60 ms (60 updates per second) synced to the display.
        /// </summary>
        private void setVerticalSync(bool isVertSync)
        {
            if (!isVertSync)
            {
                GlobalSettings.Game.IsFixedTimeStep = false;
                GlobalSettings.GraphicsDeviceManager.SynchronizeWithVerticalRetrace = false;
            }
            else
            {
                GlobalSettings.Game.IsFixedTimeStep = true;
                GlobalSettings.Game.TargetElapsedTime = TimeSpan.FromMilliseconds(16.666666666666668);
                GlobalSettings.GraphicsDeviceManager.SynchronizeWithVerticalRetrace = true;
            }
        }
        #endregion

        #region IDispose
        /// <summary>
        /// The finalizer passes false, so it disposes nothing; only an explicit Dispose() releases
        /// the sprite batch.
        /// </summary>
        ~GameplayScreen()
        {
            Dispose(false);
        }

        /// <summary>
        /// Implement IDisposable.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Setting spriteBatch to null makes a second Dispose call skip it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this)
                {
                    if (spriteBatch != null)
                    {
                        spriteBatch.Dispose();
                        spriteBatch = null;
                    }
                }
            }
        }
        #endregion
    }
}
