/*
 * Runs the lobby of a network session: it lists every gamer with voice and ready icons, lets each
 * local gamer toggle their ready state, and gives the host a forced start, game settings and
 * invites. Update polls the shared session each frame. When the session reaches Playing, every
 * peer moves to gameplay. When everyone is ready, the host calls StartGame, and a later Update
 * sees the Playing state. HandleInput sends each local gamer's presses to HandleMenuSelect,
 * HandleMenuCancel or system dialogs. Draw renders the logos, title, player rows (through
 * DrawGamer) and button prompts into a render texture, with every colour faded by TransitionAlpha.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using UtilityLib;
#endregion


namespace AvatarKarateMenu
{
    /// <summary>
    /// Lobby screen bound to one NetworkSession for its whole life; the session comes in through
    /// the constructor and is never replaced.
    /// </summary>
    class LobbyScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Session read by Update, HandleInput and Draw; only Draw checks it for null before use,
        /// skipping the player list when it is null.
        /// </summary>
        NetworkSession networkSession;
        /// <summary>
        /// The four icon textures stay null until LoadContent runs and are only read by DrawGamer.
        /// </summary>
        private Texture2D isReadyTexture;
        private Texture2D hasVoiceTexture;
        private Texture2D isTalkingTexture;
        private Texture2D voiceMutedTexture;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new lobby screen.
        /// </summary>
        public LobbyScreen(NetworkSession networkSession)
        {
            this.networkSession = networkSession;

            // The enter sound plays when the screen object is built, not when its transition
            // starts.
            MenuSoundSystem.PlaySound(MenuSettings.soundMenuEnter);

            // These half-second times set how fast TransitionPosition and TransitionAlpha move,
            // and Draw uses both to slide and fade everything.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // Stores the same session in GlobalSettings.AvatarKarate so code outside this screen
            // can reach it.
            GlobalSettings.AvatarKarate.networkSession = networkSession;
        }


        public override void LoadContent()
        {
            // Uses the game's own ContentManager, so these assets share its cache and lifetime
            // rather than being unloaded with this screen.
            ContentManager content = ScreenManager.Game.Content;

            isReadyTexture = content.Load<Texture2D>(MenuSettings.filenameNetworkChatReady);
            hasVoiceTexture = content.Load<Texture2D>(MenuSettings.filenameNetworkChatAble);
            isTalkingTexture = content.Load<Texture2D>(MenuSettings.filenameNetworkChatTalking);
            voiceMutedTexture = content.Load<Texture2D>(MenuSettings.filenameNetworkChatMute);
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Polls the session rather than reacting to events: the state checks below run once per
        /// frame while the screen is not exiting.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update runs first so that IsExiting and the transition state are current
            // for the checks below.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Once the screen is exiting, the session is no longer acted on, so gameplay is not
            // requested again from a screen that is leaving.
            if (IsExiting == false)
            {
                // Every peer, host or client, switches to gameplay when the session state becomes
                // Playing; this is how clients learn that the host started the game.
                if (networkSession.SessionState == NetworkSessionState.Playing)
                {
                    // Passes the same session object to the new GameplayScreen, so gameplay
                    // continues on this lobby's session.
                    GameplayLoadingScreen.Load(this.ScreenManager, true, null, new GameplayScreen(networkSession));
                }
                else if (networkSession.IsHost == true && (networkSession.IsEveryoneReady == true))
                {
                    // Only the host starts the game, and only when all gamers are ready; the
                    // Playing branch above then picks up the change on a later frame.
                    networkSession.StartGame();
                }
            }
        }


        /// <summary>
        /// Handles the lobby input of every local gamer.
        /// </summary>
        public override void HandleInput(InputState input)
        {
   
            // Receives the controller that pressed a button from each input query; only the X
            // branch reads it afterwards.
            PlayerIndex index;
            // Runs once per local gamer, so every check below is evaluated once for each local
            // gamer on this console.
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                // Select and cancel only count presses from this gamer's own controller, so each
                // local gamer can change only their own ready state.
                PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex;


                // Our ready state is synchronized by setting properties.
                if (input.IsMenuSelect(playerIndex, out index))
                {
                    // Because this is an if/else-if, a select press wins over a cancel press in
                    // the same frame.
                    HandleMenuSelect(gamer);
                }
                else if (input.IsMenuCancel(playerIndex, out index))
                {
                    HandleMenuCancel(gamer);
                }
                // A null player index means a Y press on any controller counts, not just this
                // gamer's.
                if (input.IsNewButtonPress(Buttons.Y, null, out index))
                {
                    // The sign-in dialog gets the same first argument either way; only the boolean
                    // differs, false for SystemLink sessions and true for all other types.
                    if (networkSession.SessionType == NetworkSessionType.SystemLink)
                    {
                        UtilityLib.XboxManger.ShowSignInDialog(4, false);
                    }
                    else
                    {
                        UtilityLib.XboxManger.ShowSignInDialog(4, true);
                    }
                }

                // Game settings open only for an X press on the controlling player's controller,
                // and only while the loop is on a gamer who is the host.
                if (input.IsNewButtonPress(Buttons.X, GlobalSettings.controllingPlayerIndex, out index))
                {
                    if (gamer.IsHost == true)
                    {
                        
                        // The settings screen is owned by the controller that pressed X, as
                        // returned in index.
                        ScreenManager.AddScreen(new GameSettingsMenuScreen(true), index);
                    }
                }
                // No invite handling at all for SystemLink sessions; every other session type lets
                // the host invite.
                if (networkSession.SessionType != NetworkSessionType.SystemLink)
                {
                    if (input.IsNewButtonPress(Buttons.LeftShoulder, GlobalSettings.controllingPlayerIndex, out index))
                    {
                        if (gamer.IsHost == true)
                        {
                            // The invite dialog opens for this host gamer's own player index, not
                            // for the index of the controller that pressed the shoulder button.
                            UtilityLib.XboxManger.ShowGameInviteDialog(playerIndex);

                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// First press marks the gamer ready; a further press by a gamer who is already ready does
        /// nothing unless that gamer is the host, who is then asked whether to force the start.
        /// </summary>
        private void HandleMenuSelect(LocalNetworkGamer gamer)
        {
            if (gamer.IsReady == false)
            {
                // Setting IsReady changes state that is shared with the session, and it can throw.
                // The exception is shown on a NetworkErrorScreen instead of leaving the input
                // loop.
                try
                {
                    gamer.IsReady = true;
                }
                catch (Exception exception)
                {
                    NetworkErrorScreen networkErrorScreen = new NetworkErrorScreen(exception);
                    // The error screen is added with null instead of a player index.
                    ScreenManager.AddScreen(networkErrorScreen, null);
                }
            }
            else if (gamer.IsHost == true)
            {
                // And the host can force the game to start even when not everyone is ready.
                MessageBoxScreen confirmStartScreen =
                            new MessageBoxScreen(Resources.ConfirmForceStartGame);
                // Accepting the box runs ConfirmStartGameMessageBoxAccepted, which starts the game
                // only if the session is still in the lobby.
                confirmStartScreen.Accepted +=
                    new EventHandler<PlayerIndexEventArgs>(
                        ConfirmStartGameMessageBoxAccepted);

                // The confirmation box is owned by the host's own controller.
                this.ScreenManager.AddScreen(confirmStartScreen, gamer.SignedInGamer.PlayerIndex);
            }
        }

        /// <summary>
        /// Cancel first clears the ready flag. A gamer who is not ready leaves the session only if
        /// their index equals GlobalSettings.gamestartPlayerIndex; for any other local gamer,
        /// cancel does nothing.
        /// </summary>
        private void HandleMenuCancel(LocalNetworkGamer gamer)
        {

            if (gamer.IsReady == true)
            {
                gamer.IsReady = false;
            }
            else
            {
                PlayerIndex index = gamer.SignedInGamer.PlayerIndex;
                if (index == GlobalSettings.gamestartPlayerIndex)
                {
                    // LeaveSession gets the ScreenManager and the cancelling player's index and
                    // carries out the exit from the session.
                    NetworkSessionComponent.LeaveSession(ScreenManager, index);
                }
            }
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to start?" message box. Starts the game if the session
        /// is still in the lobby.
        /// </summary>
        void ConfirmStartGameMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The session may have left the lobby while the box was open, for example when Update
            // already started the game because everyone became ready, so StartGame is only called
            // while still in Lobby.
            if (networkSession.SessionState == NetworkSessionState.Lobby)
            {
                networkSession.StartGame();
            }
        }


        #endregion

        #region Draw


        /// <summary>
        /// All drawing happens between BeginRenderToTexture and EndRenderToTexture, so the whole
        /// lobby goes into the screen manager's render texture, not straight to the back buffer.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.BeginRenderToTexture(ScreenManager.GraphicsDevice);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            //PANTALLA DE INICIO, EL LOBBY-------------------------------------------------            
            // Draw the background rectangle.
            
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            // Both logos are centred on the point (width/4, height/2.2) at half size. With a
            // 1280x720 viewport and a 512x512 texture: x = 320 - 128 = 192, y = 327.27 - 128 =
            // 199.27, truncated to 199, size 256x256.
            spriteBatch.Draw(MenuSettings.textureLogoSun, new Rectangle(((viewport.Width / 4) - (MenuSettings.textureLogoSun.Width / 4)), (int)((viewport.Height / 2.2f) - (MenuSettings.textureLogoSun.Height / 4)), MenuSettings.textureLogoSun.Width / 2, MenuSettings.textureLogoSun.Height / 2), null, new Color(Color.White, TransitionAlpha));
            spriteBatch.Draw(MenuSettings.textureLogoAvatarKarate, new Rectangle(((viewport.Width / 4) - (MenuSettings.textureLogoAvatarKarate.Width / 4)), (int)((viewport.Height / 2.2f) - (MenuSettings.textureLogoAvatarKarate.Height / 4)), MenuSettings.textureLogoAvatarKarate.Width / 2, MenuSettings.textureLogoAvatarKarate.Height / 2), null, new Color(Color.White, TransitionAlpha));
            spriteBatch.End();

            //dibujamos el titulo---------------
            

            Vector2 position = MenuSettings.positionMenuEntry;
            // Squaring the transition position eases the slide. A position of 0.5 gives 0.25,
            // which becomes a 100-pixel horizontal shift below.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            

            // While transitioning on, the menu slides in from the left. In every other state it is
            // pushed right, which is zero offset when active and an outward slide when
            // transitioning off.
            if (ScreenState == ScreenState.TransitionOn)
            {
                position.X -= transitionOffset * 400;
            }
            else
            {
                position.X += transitionOffset * 400;
            }

            #region Lobby title (center)
            // scale is used for all text; titleTextScale is used only for the controller-button
            // glyphs below.
            float scale = 1;
            float titleTextScale = 0.36f;
            string screenTitle = Resources.Lobby;
            Vector2 titlePosition = MenuSettings.positionMenuTitle;
            Vector2 titleOrigin = Vector2.Zero;
            Color titleColor = new Color(GlobalSettings.GUIMenuColorTitle, TransitionAlpha);
            Color titleColorBorder = new Color(GlobalSettings.GUIMenuColorTitleBorder, TransitionAlpha);
           

            // The title is moved up here and again after Begin, so the total upward slide is
            // transitionOffset * 200, for example 50 pixels at an offset of 0.25.
            titlePosition.Y -= transitionOffset * 100;
            #endregion
            //dibujar titulo
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            titlePosition.Y -= transitionOffset * 100;
            // Outline effect: the text is drawn in the border colour shifted one pixel up-left and
            // one pixel down-right, then the main colour goes on top.
            spriteBatch.DrawString(GlobalSettings.FontBoldBig, screenTitle, titlePosition - Vector2.One * 1, titleColorBorder, 0, titleOrigin, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(GlobalSettings.FontBoldBig, screenTitle, titlePosition + Vector2.One * 1, titleColorBorder, 0, titleOrigin, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(GlobalSettings.FontBoldBig, screenTitle, titlePosition, titleColor, 0,titleOrigin, scale, SpriteEffects.None, 0);
           
            // The vertical bar sits at a fixed pixel position that does not follow the viewport or
            // the transition slide.
            spriteBatch.Draw(MenuSettings.textureBarVertical, new Vector2(620, 134), new Color(Color.White, TransitionAlpha));
            position.Y -= 16;//separar del titulo: players
            position.X += 0;
            
              
            // The "Players: " header uses the same three-pass outline, with colours faded by
            // FadeAlphaDuringTransition.
            spriteBatch.DrawString(GlobalSettings.FontBoldBig, "Players: ", position - Vector2.One, FadeAlphaDuringTransition(GlobalSettings.GUIMenuColorLobbyTitleBorder));
            spriteBatch.DrawString(GlobalSettings.FontBoldBig, "Players: ", position + Vector2.One, FadeAlphaDuringTransition(GlobalSettings.GUIMenuColorLobbyTitleBorder));
            spriteBatch.DrawString(GlobalSettings.FontBoldBig, "Players: ", position, FadeAlphaDuringTransition(GlobalSettings.GUIMenuColorLobbyTitle));

            // Each gamer row advances the line before drawing, so the first name is already one
            // row plus these 8 pixels below the header.
            position.Y += 8;
            //print players name, text to display
            if (networkSession != null)
            {

                // AllGamers includes local and remote gamers, so every participant gets a row, in
                // session order.
                foreach (NetworkGamer gamer in networkSession.AllGamers)
                {
                    // Row step is the large font's line spacing plus 10 pixels, even though names
                    // are drawn with FontBoldBig.
                    position.Y += GlobalSettings.FontBoldLarge.LineSpacing + 10;

                    DrawGamer(gamer, position);                    
                    
                    // The button prompts sit at fixed screen positions inside this branch, so with
                    // several local gamers they are drawn again on the same spot, once per local
                    // gamer.
                    if (gamer.IsLocal == true)
                    {

                        // Only alpha follows the transition: button glyphs are white, labels use
                        // the menu text colour, and outlines are black.
                        Color colorbutton = new Color(255, 255, 255, TransitionAlpha);
                        Color colorfont = new Color(GlobalSettings.GUIMenuColorText, TransitionAlpha);
                        Color colorfontborder = new Color(0, 0, 0, TransitionAlpha);

                        // Each label is placed 36 pixels right and 15 pixels down from its glyph.
                        int additionalx = 36, additionaly = 15;

                        // The prompts slide down while transitioning, the opposite direction from
                        // the title.
                        Vector2 specialPosition = MenuSettings.positionSelectAndBack;
                        specialPosition.Y += transitionOffset * 100;

                        // A FontController character is drawn as a button glyph at scale 0.36.
                        // Both coordinates are multiplied by the width scale factor, so the layout
                        // scales uniformly with the back-buffer width.
                        spriteBatch.DrawString(GlobalSettings.FontController, "'", 
                            specialPosition * GlobalSettings.PreferredBackBufferScaleWidth, colorbutton, 0, Vector2.Zero, titleTextScale, SpriteEffects.None, 0);
                      

                        specialPosition.X += additionalx;
                        specialPosition.Y += additionaly;
                        spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Ready", 
                                specialPosition * GlobalSettings.PreferredBackBufferScaleWidth - Vector2.One, 
                            colorfontborder, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                        spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Ready",
                                specialPosition * GlobalSettings.PreferredBackBufferScaleWidth + Vector2.One, 
                            colorfontborder, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                        spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Ready", 
                            specialPosition * GlobalSettings.PreferredBackBufferScaleWidth,
                            colorfont, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

                        // The back prompt starts 40 pixels left of MenuSettings.positionBack.
                        specialPosition = MenuSettings.positionBack + new Vector2(-40,0);
                        specialPosition.Y += transitionOffset * 100;
                        
                        
                        spriteBatch.DrawString(GlobalSettings.FontController, ")",
                            specialPosition * GlobalSettings.PreferredBackBufferScaleWidth, colorbutton, 0, Vector2.Zero, titleTextScale, SpriteEffects.None, 0);


                        specialPosition.X += additionalx;
                        specialPosition.Y += additionaly;
                        spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Not ready",
                            specialPosition * GlobalSettings.PreferredBackBufferScaleWidth - Vector2.One,
                        colorfontborder, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                        spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Not ready",
                            specialPosition * GlobalSettings.PreferredBackBufferScaleWidth + Vector2.One,
                        colorfontborder, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                        spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Not ready",
                            specialPosition * GlobalSettings.PreferredBackBufferScaleWidth,
                        colorfont, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

                        // The sign-in prompt is shown to every local gamer, matching the Y
                        // handling, which accepts any controller.
                        specialPosition = MenuSettings.positionSpecialButtonOne + new Vector2(20, 0);
                        specialPosition.Y += transitionOffset * 100;
                        
                       
                        spriteBatch.DrawString(GlobalSettings.FontController, "(",
                            specialPosition * GlobalSettings.PreferredBackBufferScaleWidth, colorbutton, 0, Vector2.Zero, titleTextScale, SpriteEffects.None, 0);


                        specialPosition.X += additionalx;
                        specialPosition.Y += additionaly;
                        spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Sign In",
                            specialPosition * GlobalSettings.PreferredBackBufferScaleWidth - Vector2.One,
                        colorfontborder, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                        spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Sign In",
                            specialPosition * GlobalSettings.PreferredBackBufferScaleWidth + Vector2.One,
                        colorfontborder, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                        spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Sign In",
                            specialPosition * GlobalSettings.PreferredBackBufferScaleWidth,
                        colorfont, 0, Vector2.Zero, scale, SpriteEffects.None, 0);


                        // The settings prompt is host-only, matching the host check on the X
                        // button in HandleInput.
                        if (networkSession.IsHost == true)
                        {
                            specialPosition = MenuSettings.positionSpecialButtonTwo + new Vector2(-90, 0);
                            specialPosition.Y += transitionOffset * 100;
                            
                            spriteBatch.DrawString(GlobalSettings.FontController, "&",
                                specialPosition * GlobalSettings.PreferredBackBufferScaleWidth, colorbutton, 0, Vector2.Zero, titleTextScale, SpriteEffects.None, 0);

                            specialPosition.X += additionalx;
                            specialPosition.Y += additionaly;
                            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Game Settings",
                                specialPosition * GlobalSettings.PreferredBackBufferScaleWidth - Vector2.One,
                            colorfontborder, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Game Settings",
                                specialPosition * GlobalSettings.PreferredBackBufferScaleWidth + Vector2.One,
                            colorfontborder, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Game Settings",
                                specialPosition * GlobalSettings.PreferredBackBufferScaleWidth,
                            colorfont, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                        }
                        // The invite prompt appears only for a host in PlayerMatch or Ranked
                        // sessions; unlike the other prompts, it gets no transition offset.
                        if (networkSession.IsHost == true && (networkSession.SessionType == NetworkSessionType.PlayerMatch || networkSession.SessionType == NetworkSessionType.Ranked))
                        {
                            specialPosition = MenuSettings.positionSpecialButtonThree + new Vector2(-125, 0);
                            
                           
                            spriteBatch.DrawString(GlobalSettings.FontController, "-",
                                specialPosition * GlobalSettings.PreferredBackBufferScaleWidth, colorbutton, 0, Vector2.Zero, titleTextScale, SpriteEffects.None, 0);


                            // This label sits 50 pixels further right than the other labels.
                            specialPosition.X += (additionalx + 50);
                            specialPosition.Y += additionaly;
                            
                            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Invite",
                                specialPosition * GlobalSettings.PreferredBackBufferScaleWidth - Vector2.One,
                            colorfontborder, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Invite",
                                specialPosition * GlobalSettings.PreferredBackBufferScaleWidth + Vector2.One,
                            colorfontborder, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Invite",
                                specialPosition * GlobalSettings.PreferredBackBufferScaleWidth,
                            colorfont, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                        }

                    }
                }
            }

            
            // This single End closes the batch opened before the title, which also covers the
            // icons and names that DrawGamer draws; DrawGamer relies on that batch being open.
            spriteBatch.End();
            
            ScreenManager.EndRenderToTexture(ScreenManager.GraphicsDevice);
        }        
       
        /// <summary>
        /// Draws one gamer row: a voice icon and a ready icon to the left of the given position,
        /// then the gamertag with outline, host suffix and ping.
        /// </summary>
        private void DrawGamer(NetworkGamer gamer, Vector2 position)
        {
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            SpriteFont GamertagFont = GlobalSettings.FontBoldBig;

            // Measure the size and spacing of icons we are going to draw.
            Vector2 iconSize = new Vector2(48, 48);
            // With 48-pixel icons and 8-pixel spacing, the voice icon starts 80 pixels left of the
            // name (48 + 8 + 24) and the ready icon a further 56 pixels left. For a name at x =
            // 200, that is x = 120 and x = 64.
            Vector2 iconSpacing = new Vector2(8, 2);

            // Work out where to draw the icons.
            Vector2 iconPosition = position;
            // Both icons sit 2 pixels below the row's top edge.
            iconPosition.Y += iconSpacing.Y;
            iconPosition.X -= iconSize.X + iconSpacing.X + 24;

            Rectangle iconRectangle = new Rectangle((int)iconPosition.X,
                                            (int)iconPosition.Y,
                                            (int)iconSize.X,
                                            (int)iconSize.Y);

            // Icon 1: Voicechat status.
            if (gamer.IsMutedByLocalUser == true)
            {
                // Priority is muted, then talking, then has voice; a gamer with none of these gets
                // no voice icon, and the ready icon's slot does not move.
                spriteBatch.Draw(voiceMutedTexture, iconRectangle, FadeAlphaDuringTransition(Color.LightPink));
            }
            else if (gamer.IsTalking == true)
            {
                spriteBatch.Draw(isTalkingTexture, iconRectangle, FadeAlphaDuringTransition(Color.LightYellow));
            }
            else if (gamer.HasVoice == true)
            {
                spriteBatch.Draw(hasVoiceTexture, iconRectangle, FadeAlphaDuringTransition(Color.White));
            }

            // Icon 2: Ready state.
            iconPosition.X -= iconSize.X + iconSpacing.X;
            iconRectangle = new Rectangle((int)iconPosition.X,
                                            (int)iconPosition.Y,
                                            (int)iconSize.X,
                                            (int)iconSize.Y);

            // A gamer who is not ready leaves an empty slot; no "not ready" icon exists.
            if (gamer.IsReady == true)
            {
                spriteBatch.Draw(isReadyTexture, iconRectangle, FadeAlphaDuringTransition(Color.Lime));
            }

            // Work out the appropriate text color.
            Color color = gamer.IsLocal ? GlobalSettings.GUIMenuColorLobbyUserLocal : GlobalSettings.GUIMenuColorLobbyUserNetwork;
            

            // Adjust gamertag for host & round trip time.
            string gamertag = gamer.Gamertag;

            if (gamer.IsHost == true)
            {
                // The host's name gets the Resources.HostSuffix text appended, and local hosts get
                // it too.
                gamertag += Resources.HostSuffix;
            }

            if (gamer.IsLocal == false)
            {
                // The whole round trip in milliseconds; 1.25 seconds shows as "[1250 ms]".
                gamertag += " [" + (int)gamer.RoundtripTime.TotalMilliseconds + " ms]";                 
            }

            // Draw the gamertag text.
            spriteBatch.DrawString(GamertagFont, gamertag, position - Vector2.One, FadeAlphaDuringTransition(GlobalSettings.GUIMenuColorLobbyUserBorder));
            // The gamertag uses the same one-pixel outline as the title, with local and network
            // gamers told apart only by the fill colour.
            spriteBatch.DrawString(GamertagFont, gamertag, position + Vector2.One, FadeAlphaDuringTransition(GlobalSettings.GUIMenuColorLobbyUserBorder));
            spriteBatch.DrawString(GamertagFont, gamertag, position, FadeAlphaDuringTransition(color));


        }

        /// <summary>
        /// Keeps the RGB of the given colour but replaces its alpha with TransitionAlpha, so any
        /// alpha already in the colour is discarded.
        /// </summary>
        Color FadeAlphaDuringTransition(Color color)        
        {
            return new Color(color.R, color.G, color.B, TransitionAlpha);
        }

        #endregion

    }
}
