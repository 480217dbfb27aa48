/*
 * Hosts the menu layer as a drawable game component. The constructor publishes the game, the
 * graphics manager and the engine through GlobalSettings, and Initialize adds the screen manager
 * and message display and loads the start screens. The sign-in and sign-out handlers keep per-pad
 * gamer data and network-session membership current. Each Update consumes flags set elsewhere:
 * unlock and highscore results from GameplayScreen, load requests that wait for a ready storage
 * device, and save requests, which run only after a player is chosen and outside trial mode.
 * LoadPlayerSettings and SavePlayerSettings clear their request flags on every call.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;

using AvatarKarateGame;

using UtilityLib;
using System.Globalization;
namespace AvatarKarateMenu
{
    public class MenuSystem : DrawableGameComponent
    {
        private ScreenManager screenManager;

        Game game;
        ContentManager contentManager;
        /// <summary>
        /// Static flag set when player data is created in trial mode; Update reads it to detect the
        /// switch to the full game.
        /// </summary>
        static bool WasTrialMode;

		/// <summary>
		/// The references are stored in GlobalSettings so screens can reach them without having
		/// them passed in.
		/// </summary>
		public MenuSystem(Game game, ref ContentManager contentManager, ref GraphicsDeviceManager graphicsDeviceManager, ref AvatarKarateGame.AvatarKarate avatarKarate)
            : base(game)
        {
            this.game = game;
            this.contentManager = contentManager;

            GlobalSettings.AvatarKarate = avatarKarate;
            GlobalSettings.GraphicsDeviceManager = graphicsDeviceManager;
            GlobalSettings.Game = game;

            // Localized resource strings follow the system culture.
            Resources.Culture = System.Globalization.CultureInfo.CurrentCulture;
        }

        public override void Initialize()
        {
            // The screen manager is added as its own component, so the game updates and draws it
            // separately from this one.
            screenManager = new ScreenManager(game);

            game.Components.Add(screenManager);

            // Registered before any network session starts, so NetworkSessionComponent finds it.
            MessageDisplay messageDisplay = new MessageDisplay(game);
            game.Components.Add(messageDisplay);
            game.Services.AddService(typeof(IMessageDisplay), messageDisplay);

            // Initial stack: background, then main menu, with the press-start screen on top.
            MainMenuLoadingScreen.Load(screenManager, true, null, new GameScreen[]
            { new MainMenuBackgroundScreen(), new MainMenuScreen(), new PressStartScreen() }
	        );

            XboxManger xboxManger = Utility.XboxManger;

			// Static event; the handler captures screenManager and forwards each accepted invite
			// to NetworkSessionComponent.
			NetworkSession.InviteAccepted += delegate(object sender, InviteAcceptedEventArgs e)
			{
			    NetworkSessionComponent.InviteAccepted(screenManager, e);
			};

            base.Initialize();
        }

        /// <summary>
        /// Data is cached per pad slot 0 to 3, so later code reads a gamer's tag, picture and
        /// avatar by PlayerIndex.
        /// </summary>
        public void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            PlayerIndex playerIndex = e.Gamer.PlayerIndex;

            GlobalSettings.playerGamerTags[(int)playerIndex] = XboxManger.GetGamerTag(playerIndex);
            GlobalSettings.playerGamerPictures[(int)playerIndex] = XboxManger.GetGamerPicture(playerIndex);
            GlobalSettings.playerAvatars[(int)playerIndex] = new AvatarKarateGame.Avatar(playerIndex);

            // for multiplayer
            if (GlobalSettings.playerIndexChoosen && GlobalSettings.AvatarKarate.networkSession != null)
            {
                bool add = false;

                if (GlobalSettings.AvatarKarate.networkSession.SessionType == NetworkSessionType.PlayerMatch || GlobalSettings.AvatarKarate.networkSession.SessionType == NetworkSessionType.Ranked)
                {
                    if (e.Gamer.Privileges.AllowOnlineSessions && GlobalSettings.AvatarKarate.networkSession.SessionState == NetworkSessionState.Lobby)
                    {
                        add = true;
                    }
                }
                else
                {
                    if (GlobalSettings.AvatarKarate.networkSession.SessionState == NetworkSessionState.Lobby)
                    {
                        add = true;
                    }
                }

                if (add && GlobalSettings.AvatarKarate.networkSession.AllGamers.Count < NetworkSettings.maxGamers)
                {
                    GlobalSettings.AvatarKarate.networkSession.AddLocalGamer(e.Gamer);
                }
            }
        }

        public void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // Only the controlling player's sign-out sends the game back to the start screen.
            if (GlobalSettings.controllingPlayerIndex == e.Gamer.PlayerIndex)
            {
                // the main player was signed out go back to start screen
                GlobalSettings.LoadPressStartScreen = true;
                GlobalSettings.playerIndexChoosen = false;
                XboxManger.playerIndexChoosen = false;
                XboxManger.BeginShowStorageDeviceSelector = true;

                // When LeaveSession returns false, the start screens are loaded here directly.
                if (!NetworkSessionComponent.LeaveSession(screenManager))
                {
                    GameplayLoadingScreen.Load(screenManager, false, null, new GameScreen[]{new MainMenuBackgroundScreen(), 
                    new MainMenuScreen(), new PressStartScreen()});
                }
            }
            else
            {
                // someone else was signed our, also leave current network session
                GlobalSettings.LoadPressStartScreen = false;
                // Another gamer signing out also leaves any current session, but the current
                // screens stay.
                NetworkSessionComponent.LeaveSession(screenManager);
            }
        }

        protected override void LoadContent()
        {
            // Loaded once into static MenuSettings fields for the menu screens to use.
            MenuSettings.textureLoadingAnimation = contentManager.Load<Texture2D>(MenuSettings.filenameLoadingAnimation);
            MenuSettings.textureLogoSun = contentManager.Load<Texture2D>(MenuSettings.filenameLogoSun);
            MenuSettings.textureLogoAvatarKarateLower = contentManager.Load<Texture2D>(MenuSettings.filenameLogoAvatarKarateLower);
            MenuSettings.textureLogoAvatarKarateUpper = contentManager.Load<Texture2D>(MenuSettings.filenameLogoAvatarKarateUpper);

            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime)
        {
            #region Unlock & Highscore Handling
            // These flags come from GameplayScreen.UnlockNextOpponent. In full mode the opponent
            // and its stage are unlocked, the single player menu is marked for new texts and a
            // save is requested. In trial mode the opponent is only shown.
            if (AvatarKarateGame.Settings.IsUnlockNextOpponent || AvatarKarateGame.Settings.StoreHighscore)
            {
                if (!Guide.IsTrialMode)
                {
                    if (AvatarKarateGame.Settings.IsUnlockNextOpponent)
                    {
                        // UnlockOpponent's result goes straight to ShowOpponentInMenu; the stage
                        // unlocked is the one FindCurrentStage returns for CurrentOpponent.
                        GlobalSettings.PlayerSettings.ShowOpponentInMenu(
                            GlobalSettings.PlayerSettings.UnlockOpponent(
                            AvatarKarateGame.Settings.CurrentOpponent));

                        GlobalSettings.PlayerSettings.ShowStageInMenu(
                            GlobalSettings.PlayerSettings.UnlockStage(
                            GlobalSettings.PlayerSettings.FindCurrentStage(
                            AvatarKarateGame.Settings.CurrentOpponent)));

                        AvatarKarateGame.Settings.IsUnlockNextOpponent = false;

                        // set there changes in the singerplayer menu
                        SinglePlayerScreen.IsSetMenuEntryText = true;
                        GlobalSettings.SavePlayerSettingsRequested = true;
                    }

                    if (AvatarKarateGame.Settings.StoreHighscore)
                    {
                        // A save is requested only when AddToHighscore returns true; the store
                        // flag clears either way.
                        if (GlobalSettings.Highscore.AddToHighscore(AvatarKarateGame.Settings.HighscoreGamertag,
                            AvatarKarateGame.Settings.HighscoreValue, AvatarKarateGame.Settings.HighscoreOpponent))
                        {
                            GlobalSettings.SaveHighscoreRequested = true;
                        }

                        AvatarKarateGame.Settings.StoreHighscore = false;
                    }

                }
                else
                {
                    // Trial mode unlocks nothing and requests no save.
                    GlobalSettings.PlayerSettings.ShowOpponentInMenu(
                        AvatarKarateGame.Settings.CurrentOpponent);

                    AvatarKarateGame.Settings.IsUnlockNextOpponent = false;

                    // set there changes in the singerplayer menu
                    SinglePlayerScreen.IsSetMenuEntryText = true;
                }
            }

            // check for changes from trial mode to full mode
            if (!Guide.IsTrialMode && WasTrialMode)
            {
                // first create a new profile
                GlobalSettings.PlayerSettings.CreateNewPlayerSettings();
                // After purchase, trial progress is replaced by a fresh profile and the opponent
                // is taken from it. Clearing WasTrialMode makes this run once.
                AvatarKarateGame.Settings.CurrentOpponent = GlobalSettings.PlayerSettings.FindCurrentOpponent();

                // set there changes in the singerplayer menu
                SinglePlayerScreen.IsSetMenuEntryText = true;

                WasTrialMode = false;
            }

            // always create new data container in cases that no file is saved on the device
            if (GlobalSettings.LoadPlayerDataRequested)
            {
                // Trial mode, unlock-all and create-new-highscore each skip some loading, so fresh
                // containers are made here first. LoadPlayerSettings then skips loading those same
                // containers.
                if (Guide.IsTrialMode || GlobalSettings.UnlockAllStagesAndOpponents
                    || GlobalSettings.CreateNewHighscore)
                {
                    if (GlobalSettings.UnlockAllStagesAndOpponents || Guide.IsTrialMode)
                    {
                        GlobalSettings.PlayerSettings = new PlayerSettings();
                        GlobalSettings.PlayerSettings.CreateNewPlayerSettings();

                        SoundSystem.SetDefaultVolume(
                            GlobalSettings.PlayerSettings.SFXVolume);

                        SoundSystem.SetMusicVolume(
                           GlobalSettings.PlayerSettings.MusicVolume);

                        // Menu sounds run at a fifth of the game volume: an SFXVolume of 1.0 gives
                        // menu effects 0.2.
                        MenuSoundSystem.SetSoundFXVolume(
                            GlobalSettings.PlayerSettings.SFXVolume * 0.2f);

                        MenuSoundSystem.SetMusicVolume(
                            GlobalSettings.PlayerSettings.MusicVolume * 0.2f);

                    }

                    if (GlobalSettings.CreateNewHighscore || Guide.IsTrialMode)
                    {
                        GlobalSettings.Highscore = new Highscore();
                        GlobalSettings.Highscore.CreateNewHighscore();
                    }

                    if (Guide.IsTrialMode)
                    {
                        // Trial mode finishes the request now; otherwise it stays pending until
                        // storage is ready.
                        WasTrialMode = true;
                        // for trialmode we don't wait for the device ready signal
                        GlobalSettings.LoadPlayerDataRequested = false;
                    }
                }

                // Loading waits while the storage selector is pending or the device is not ready;
                // the request flag keeps this check running each frame.
                if (!XboxManger.BeginShowStorageDeviceSelector && XboxManger.IsStorageDeviceReady())
                {
                    // IsStorageDeviceReady is true
                    LoadPlayerSettings();
                    GlobalSettings.IsStorageDeviceReady = true;
                }
            }


            // Saves run only after a controlling player is chosen, and never in trial mode.
            if (GlobalSettings.playerIndexChoosen && !Guide.IsTrialMode)
            {
                if (GlobalSettings.SavePlayerSettingsRequested || GlobalSettings.SaveHighscoreRequested)
                {
                    SavePlayerSettings();
                }
            }
            #endregion

            base.Update(gameTime);
        }

        /// <summary>
        /// Each container is loaded from the profile unless its override flag is set. A missing
        /// file gives new data plus a save request. Trial mode loads nothing.
        /// </summary>
        public static void LoadPlayerSettings()
        {
            if (!Guide.IsTrialMode)
            {
                if (!GlobalSettings.UnlockAllStagesAndOpponents)
                {
                    bool load = XboxManger.LoadDataFromProfile<PlayerSettings>(
                        ref GlobalSettings.PlayerSettings, "PlayerSettings.xml");

                    // we have no savedata for this profile -> create new datas
                    if (!load)
                    {
                        GlobalSettings.PlayerSettings = new PlayerSettings();
                        GlobalSettings.PlayerSettings.CreateNewPlayerSettings();
                        GlobalSettings.SavePlayerSettingsRequested = true;
                    }

                    AvatarKarateGame.Settings.CurrentOpponent = GlobalSettings.PlayerSettings.FindCurrentOpponent();

                    SoundSystem.SetDefaultVolume(GlobalSettings.PlayerSettings.SFXVolume);
                    SoundSystem.SetMusicVolume(GlobalSettings.PlayerSettings.MusicVolume);

                    MenuSoundSystem.SetSoundFXVolume(GlobalSettings.PlayerSettings.SFXVolume * 0.2f);
                    MenuSoundSystem.SetMusicVolume(GlobalSettings.PlayerSettings.MusicVolume * 0.2f);

                    // hard user datas reset
                    AvatarKarateGame.Settings.Scene = AvatarKarateGame.SceneEnum.Urban_City;
                    // Every full load resets the scene and AI choice to the first scene and
                    // opponent.
                    AvatarKarateGame.AiManager.CurrentAiIndex = 0;
                }

                if (!GlobalSettings.CreateNewHighscore)
                {
                    bool load = XboxManger.LoadDataFromProfile<Highscore>(
                         ref GlobalSettings.Highscore, "Highscore.xml");

                    // we have no savedata for this profile -> create new datas
                    if (!load)
                    {
                        GlobalSettings.Highscore = new Highscore();
                        GlobalSettings.Highscore.CreateNewHighscore();
                        GlobalSettings.SaveHighscoreRequested = true;
                    }
                }
            }

            // Cleared on every path, trial mode included, so Update stops retrying.
            GlobalSettings.LoadPlayerDataRequested = false;
        }

        /// <summary>
        /// Writes only the containers whose flag is set. Both flags clear even in trial mode, where
        /// nothing is written.
        /// </summary>
        public static void SavePlayerSettings()
        {
            if (!Guide.IsTrialMode)
            {
                if (GlobalSettings.SavePlayerSettingsRequested)
                {
                    XboxManger.SaveDataToDevice<PlayerSettings>(
                        ref GlobalSettings.PlayerSettings, "PlayerSettings.xml");
                }

                if (GlobalSettings.SaveHighscoreRequested)
                {
                    XboxManger.SaveDataToDevice<Highscore>(
                        ref GlobalSettings.Highscore, "Highscore.xml");
                }
            }

            GlobalSettings.SavePlayerSettingsRequested = false;
            GlobalSettings.SaveHighscoreRequested = false;
        }

        /// <summary>
        /// Same timing switch as in GameplayScreen: a variable step without vsync, or a fixed
        /// 60-updates-per-second step with vsync.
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

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }


    }
}
