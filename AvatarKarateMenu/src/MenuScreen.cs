/*
 * Implements the shared base for menu screens: it keeps an ordered list of entries and an index of
 * the selected one, moves that index on up and down input, and hands select and cancel to
 * overridable handlers. Update refreshes every entry each frame. It also drops the purchase entry
 * once the game is no longer in trial mode, sets a gamer presence value for some titles, and on
 * the single-player menu rebuilds the two avatar renderers when the opponent or player index
 * changes. Draw renders the whole screen into the screen manager's render texture, between
 * BeginRenderToTexture and EndRenderToTexture. Nearly every branch in Update and Draw is chosen by
 * comparing menuTitle with resource strings or string literals, so the title also decides the
 * layout. selectedEntry is shared by input handling, the entry updates and the description shown
 * in Draw.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using UtilityLib;
#endregion
namespace AvatarKarateMenu
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        private const int hPad = 48;
        private const int vPad = 32;

        /// <summary>
        /// Entries in list order; that order is both the up/down navigation order and the
        /// top-to-bottom drawing order. selectedEntry indexes into this list.
        /// </summary>
        public List<MenuEntry> menuEntries = new List<MenuEntry>();
        /// <summary>
        /// Kept within 0..Count-1 by the wraparound in HandleInput and reset to 0 when Update
        /// removes an entry. Draw reads MenuEntries[selectedEntry].Description, so the value must
        /// stay a valid index.
        /// </summary>
        public int selectedEntry = 0;
        /// <summary>
        /// Compared against Resources titles and literals such as "Paused" and "Game Settings" to
        /// choose behaviour in the constructor, Update and Draw. It is also the text drawn as the
        /// screen title.
        /// </summary>
        string menuTitle;
       
        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            // Returns the same list instance as menuEntries, so entries added or removed through
            // this property change navigation and drawing directly.
            get { return menuEntries; }
        }
        /// <summary>
        /// Filled by initializeAvatar with one animation for each preset value from 0 to 7.
        /// </summary>
        AvatarAnimation[] idleAnimations = new AvatarAnimation[8];
        /// <summary>
        /// Starts on preset 0 and is replaced in randomAvatarAnimation. Its bone transforms and
        /// expression are passed to avatarRendererOne.Draw.
        /// </summary>
        AvatarAnimation avatarAnimationOne = new AvatarAnimation(0);
        /// <summary>
        /// Same as avatarAnimationOne, but it is drawn by avatarRendererTwo; randomAvatarAnimation
        /// keeps its preset different from the first one.
        /// </summary>
        AvatarAnimation avatarAnimationTwo = new AvatarAnimation(0);
        /// <summary>
        /// Latch for the purchase-entry scan in Update: once the entry has been removed, the scan
        /// is not run again for this screen.
        /// </summary>
        bool purchaseEntryRemoved = false;
        /// <summary>
        /// Latch for the network-options check in Update, so UpdateAfterPurchase is not triggered
        /// again on later frames once a match was found.
        /// </summary>
        bool networkOptionsUnlocked = false;
        /// <summary>
        /// Set to true after the constructor has built the avatar animations and renderers for the
        /// single-player screen.
        /// </summary>
        bool isAvatarInitialized = false;
        /// <summary>
        /// Remains null on screens that never load avatars, which makes Draw skip rendering this
        /// avatar. Before it is replaced, the old renderer is disposed.
        /// </summary>
        AvatarRenderer avatarRendererOne = null;
        /// <summary>
        /// Renderer for the player's avatar; it follows the same null and dispose rules as
        /// avatarRendererOne.
        /// </summary>
        AvatarRenderer avatarRendererTwo = null;
        /// <summary>
        /// Preset chosen at random for the first avatar; randomAvatarAnimation guarantees it
        /// differs from the second one.
        /// </summary>
        AvatarAnimationPreset currentAvatarAnimationPresetOne;
        AvatarAnimationPreset currentAvatarAnimationPresetTwo;
        /// <summary>
        /// Last AI index for which avatarRendererOne was built. It starts at 0, so if the current
        /// AI index is not 0 the first Update loads the renderer once more.
        /// </summary>
        int previousAiAvatarIndex = 0;
        /// <summary>
        /// Last player index seen by Update; when AiManager.CurrentPlayerIndex differs from it,
        /// avatarRendererTwo is rebuilt.
        /// </summary>
        int previousPlayerAvatarIndex = 0;
        /// <summary>
        /// Only loadRandomAvatars assigns these descriptions; the custom loaders build renderers
        /// straight from GlobalSettings.
        /// </summary>
        AvatarDescription avatarDescriptionOne;
        AvatarDescription avatarDescriptionTwo;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            // Stored locally because Update and Draw compare it many times per frame.
            this.menuTitle = menuTitle;
            // Also assigns the inherited MenuTitle property.
            MenuTitle = menuTitle;
            // Both transitions take half a second; TransitionPosition, which drives every slide
            // offset in Draw, moves over this time.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // Only the single-player menu builds avatars at construction. On every other screen
            // the renderers stay null, and the avatar block in Draw is not reached anyway.
            if (menuTitle == Resources.title_SinglePlayer && !isAvatarInitialized)
            {
                // Fills idleAnimations and picks two different random presets for the two
                // displayed avatars.
                initializeAvatar();
                // Builds the renderer from the avatar description of the currently chosen AI
                // opponent.
                loadCustomAvatarOne();
                // Builds the renderer from the avatar description of the controlling player.
                loadCustomAvatarTwo();
                isAvatarInitialized = true;
            }
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Move to the previous menu entry?
            if (input.IsMenuUp(ControllingPlayer))
            {
                // Decrements first and wraps afterwards: with 4 entries and selection 0, the index
                // becomes -1 and then 3.
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;

                // The move sound plays on every up press, including one that wraps around.
                MenuSoundSystem.PlaySound(MenuSettings.soundMenuMovePrevious);
            }
            // Move to the next menu entry?
            if (input.IsMenuDown(ControllingPlayer))
            {
                // Increments first and wraps afterwards: with 4 entries and selection 3, the index
                // becomes 4 and then 0. Up and down are checked separately, so both can apply in
                // the same frame.
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;

                MenuSoundSystem.PlaySound(MenuSettings.soundMenuMoveNext);
            }

            // Set by IsMenuSelect or IsMenuCancel through its out parameter before it is passed
            // on.
            PlayerIndex playerIndex;

            // Accept or cancel the menu? We pass in our ControllingPlayer, which may
            // either be null (to accept input from any player) or a specific index.
            // If we pass a null controlling player, the InputState helper returns to
            // us which player actually provided the input. We pass that through to
            // OnSelectEntry and OnCancel, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Select takes priority; because of the else-if, cancel is not checked in a frame
                // where select fired.
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Goes to the PlayerIndex overload, so a derived class must override that overload
                // to change what cancel does from input.
                OnCancel(playerIndex);
            }
        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Forwards to the MenuEntry at the current selection and passes along the player who
            // pressed select.
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel()
        {
            // Plays the leave sound before exiting, so the sound starts while the screen
            // transitions off.
            MenuSoundSystem.PlaySound(MenuSettings.soundMenuLeave);
            ExitScreen();
        }

        /// <summary>
        /// Handler for when the user has cancelled the menu with different player index.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            // This overload is the one reached from HandleInput and from the event-handler adapter
            // below; overriding it changes cancel behaviour for both.
            MenuSoundSystem.PlaySound(MenuSettings.soundMenuLeave);
            ExitScreen();
        }

        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // Adapts the event-handler signature to the virtual PlayerIndex overload, so derived
            // overrides still run when cancel is attached to a menu entry.
            OnCancel(e.PlayerIndex);
        }


       

        #endregion

        #region Update and Draw


        /// <summary>
        /// Allows the screen the chance to update the menu entries.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Runs the inherited update first, before IsActive is used for the entries below.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Each entry learns whether it is the highlighted one; it is highlighted only while
            // the screen is active, so at most one entry is flagged at a time.
            for (int i = 0; i < menuEntries.Count; i++)
                menuEntries[i].Update(this, IsActive && (i == selectedEntry), gameTime);

            // purchase entry
            if (menuTitle == Resources.title_MainMenu || menuTitle == Resources.Paused)
            {
                // Once the purchase entry is gone this check fails, and the list is not scanned
                // again.
                if (!purchaseEntryRemoved)
                {
                    // Removal happens only outside trial mode, so the purchase option stays
                    // visible while the game is a trial.
                    if (!Guide.IsTrialMode)
                    {
                        // foreach gives no index, so counter tracks the position of the current
                        // entry for RemoveAt.
                        int counter = 0;
                        foreach (MenuEntry menuEntry in MenuEntries)
                        {
                            if (menuEntry.Text == Resources.MenuEntry_purchase)
                            {
                                purchaseEntryRemoved = true;
                                // Removing inside the foreach is followed at once by break;
                                // continuing to enumerate a list after changing it would throw.
                                this.menuEntries.RemoveAt(counter);
                                // Resets the selection so it cannot point past the shortened list:
                                // with 5 entries and selection 4, removal leaves Count 4, and
                                // index 4 would be out of range.
                                this.selectedEntry = 0;
                                break;
                            }
                            counter++;
                        }

                        if (purchaseEntryRemoved)
                        {
                            // Lets derived screens rebuild or adjust their entries after the
                            // removal.
                            UpdateAfterPurchase();
                        }
                    }
                }
            }
            // network options
            if (menuTitle == Resources.title_Multiplayer)
            {
                if (!networkOptionsUnlocked)
                {
                    if (!Guide.IsTrialMode)
                    {
                        // The loop does not break, so UpdateAfterPurchase runs once for each entry
                        // whose description matches.
                        foreach (MenuEntry menuEntry in MenuEntries)
                        {
                            if (menuEntry.Description == Resources.Network_Purchase_Comment)
                            {
                                networkOptionsUnlocked = true;
                                UpdateAfterPurchase();
                            }
                        }
                    }
                }
            }
            // presence
            if (XboxManger.IsPlayerIndexSignedIn(GlobalSettings.controllingPlayerIndex))
            {
                // Presence is set only when the controlling player is signed in, because
                // SignedInGamers is indexed by that player.
                if (menuTitle == Resources.title_MainMenu)
                {
                    // Writes the presence mode only when it differs from the wanted value, so the
                    // property is not assigned again every frame. The help and pause branches
                    // follow the same pattern with their own values.
                    if ((int)Gamer.SignedInGamers[GlobalSettings.controllingPlayerIndex].Presence.PresenceMode != 46)
                        Gamer.SignedInGamers[GlobalSettings.controllingPlayerIndex].Presence.PresenceMode = (GamerPresenceMode)(46);
                }
                else if (menuTitle == Resources.title_HelpAndOptionsMenu)
                {
                    if ((int)Gamer.SignedInGamers[GlobalSettings.controllingPlayerIndex].Presence.PresenceMode != 51)
                        Gamer.SignedInGamers[GlobalSettings.controllingPlayerIndex].Presence.PresenceMode = (GamerPresenceMode)(51);
                }
                else if (menuTitle == Resources.Paused)
                {
                    if ((int)Gamer.SignedInGamers[GlobalSettings.controllingPlayerIndex].Presence.PresenceMode != 48)
                        Gamer.SignedInGamers[GlobalSettings.controllingPlayerIndex].Presence.PresenceMode = (GamerPresenceMode)(48);
                }
            }


            // singleplayer title: avatar
            if (menuTitle == Resources.title_SinglePlayer)
            {
                // Rebuilds the opponent renderer only when the AI index changes. This avoids
                // disposing and creating an AvatarRenderer every frame while still following the
                // opponent choice.
                if (previousAiAvatarIndex != AvatarKarateGame.AiManager.CurrentAiIndex)
                {
                    previousAiAvatarIndex = AvatarKarateGame.AiManager.CurrentAiIndex;
                    loadCustomAvatarOne();
                }
                // A change in CurrentPlayerIndex triggers the reload, but loadCustomAvatarTwo
                // builds from the avatar at Settings.controllingPlayerIndex.
                if (previousPlayerAvatarIndex != AvatarKarateGame.AiManager.CurrentPlayerIndex)
                {
                    previousPlayerAvatarIndex = AvatarKarateGame.AiManager.CurrentPlayerIndex;
                    loadCustomAvatarTwo();
                }

                // Advances both animations by the frame's elapsed time; the true argument makes
                // them loop, so the idle motion repeats.
                avatarAnimationOne.Update(gameTime.ElapsedGameTime, true);
                avatarAnimationTwo.Update(gameTime.ElapsedGameTime, true);
            }
        }

        /// <summary>
        /// Empty hook that Update calls after removing the purchase entry or when a
        /// network-purchase entry is found; derived menus override it to react.
        /// </summary>
        public virtual void UpdateAfterPurchase()
        { }
        


        /// <summary>
        /// Avatar init
        /// </summary>
        private void initializeAvatar()
        {
            // Each loop index is cast to an AvatarAnimationPreset, building animations for preset
            // values 0 through 7.
            for (int i = 0; i < idleAnimations.Length; i++)
            {
                idleAnimations[i] = new AvatarAnimation((AvatarAnimationPreset)i);
            }
            randomAvatarAnimation();
        }

        private void randomAvatarAnimation()
        {
            // Both presets are drawn with Next(7). The loop below rerolls the second one until it
            // differs, so the two avatars never show the same animation. The loop ends only
            // because more than one value is possible.
            currentAvatarAnimationPresetOne = (AvatarAnimationPreset)Utility.Random.Next(7);
            currentAvatarAnimationPresetTwo = (AvatarAnimationPreset)Utility.Random.Next(7);
            while (currentAvatarAnimationPresetOne == currentAvatarAnimationPresetTwo)
            {
                currentAvatarAnimationPresetTwo = (AvatarAnimationPreset)Utility.Random.Next(7);
            }
            // Replaces the preset-0 animations created by the field initializers.
            avatarAnimationOne = new AvatarAnimation(currentAvatarAnimationPresetOne);
            avatarAnimationTwo = new AvatarAnimation(currentAvatarAnimationPresetTwo);
        }

        /// <summary>
        /// Disposes any existing renderers before replacing them, then builds both from random
        /// avatar descriptions that are kept in the description fields.
        /// </summary>
        private void loadRandomAvatars()
        {
            if (avatarRendererOne != null)
            {
                // Disposing before the field is overwritten releases the old renderer's resources;
                // setting null leaves the field empty if the constructor below throws.
                avatarRendererOne.Dispose();
                avatarRendererOne = null;
            }
            if (avatarRendererTwo != null)
            {
                avatarRendererTwo.Dispose();
                avatarRendererTwo = null;
            }
            avatarDescriptionOne = AvatarDescription.CreateRandom();
            avatarRendererOne = new AvatarRenderer(avatarDescriptionOne);
            avatarDescriptionTwo = AvatarDescription.CreateRandom();
            avatarRendererTwo = new AvatarRenderer(avatarDescriptionTwo);
        }

        /// <summary>
        /// Disposes the previous renderer and builds a new one from GlobalSettings.aiAvatars at the
        /// current AI index, so that index must be within that array.
        /// </summary>
        private void loadCustomAvatarOne()
        {
            if (avatarRendererOne != null)
            {
                avatarRendererOne.Dispose();
                avatarRendererOne = null;
            }
            avatarRendererOne = new AvatarRenderer(GlobalSettings.aiAvatars[AvatarKarateGame.AiManager.CurrentAiIndex].AvatarDescription);
        }
        /// <summary>
        /// Disposes the previous renderer and builds a new one from GlobalSettings.playerAvatars,
        /// indexed by the controlling player cast to int.
        /// </summary>
        private void loadCustomAvatarTwo()
        {
            if (avatarRendererTwo != null)
            {
                avatarRendererTwo.Dispose();
                avatarRendererTwo = null;
            }
            avatarRendererTwo = new AvatarRenderer(GlobalSettings.playerAvatars[(int)AvatarKarateGame.Settings.controllingPlayerIndex].AvatarDescription);
        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Everything drawn in this method goes into the screen manager's render texture until
            // EndRenderToTexture at the end. The method has no early return, so the pair always
            // matches.
            ScreenManager.BeginRenderToTexture(this.ScreenManager.GraphicsDevice);

            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;

            // make transition fancy
            // Slide transition effect.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            Vector2 position = MenuSettings.positionMenuEntry;

            float positionY = 0;

            // The entries slide in from the right while transitioning on and leave to the left
            // otherwise; a full transition shifts them 400 px times the width scale.
            if (ScreenState == ScreenState.TransitionOn)
                position.X += transitionOffset * 400  * GlobalSettings.PreferredBackBufferScaleWidth;
            else
                position.X -= transitionOffset * 400  * GlobalSettings.PreferredBackBufferScaleWidth;

            // Title-"screen"
            if (menuTitle == Resources.title_MainMenu && ScreenState == ScreenState.TransitionOn && this.ScreenManager.GetScreens().Length == 3)
            {
                // Index 2 is valid here because the enclosing check requires exactly three
                // screens.
                if (this.ScreenManager.GetScreens()[2] is PressStartScreen || this.ScreenManager.GetScreens()[2] is HighscoreScreen)
                {
                    positionY -= transitionOffset * 800  * GlobalSettings.PreferredBackBufferScaleHeight;
                }
            }

            // 3D images
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // sun and logo
            if (menuTitle != Resources.Paused && menuTitle != Resources.title_SinglePlayer && menuTitle != Resources.title_LocalMultiplayer && menuTitle != Resources.title_Stereo3D && !IsPopup && !GlobalSettings.IsGamePaused && !GlobalSettings.IsNetworkGamePaused)
            {
                // Drawn at half the texture size, centered at (viewport width / 4, viewport height
                // / 2.2). For a 1280-wide viewport and a 512-wide texture: x = 320 - 128 = 192,
                // width 256.
                spriteBatch.Draw(
                MenuSettings.textureLogoSun,
                new Rectangle(viewport.Width / 4 - MenuSettings.textureLogoSun.Width / 4,
                    (int)(viewport.Height / 2.2f) - MenuSettings.textureLogoSun.Height / 4,
                    MenuSettings.textureLogoSun.Width / 2,
                    MenuSettings.textureLogoSun.Height / 2),
                    new Rectangle(0, 0, MenuSettings.textureLogoSun.Width,
                    MenuSettings.textureLogoSun.Height),
                    new Color(Color.White, TransitionAlpha));
                spriteBatch.Draw(
                   MenuSettings.textureLogoAvatarKarate,
                   new Rectangle(viewport.Width / 4 - MenuSettings.textureLogoAvatarKarate.Width / 4,
                       (int)(viewport.Height / 2.2f) - MenuSettings.textureLogoAvatarKarate.Height / 4,
                       MenuSettings.textureLogoAvatarKarate.Width / 2,
                       MenuSettings.textureLogoAvatarKarate.Height / 2),
                       new Rectangle(0, 0, MenuSettings.textureLogoAvatarKarate.Width,
                       MenuSettings.textureLogoAvatarKarate.Height),
                       new Color(Color.White, TransitionAlpha));
            }

            // 3D image stereo3D
            if (menuTitle == Resources.title_Stereo3D && !IsPopup && !GlobalSettings.IsGamePaused && !GlobalSettings.IsNetworkGamePaused && AvatarKarateGame.Settings.WithStereo3D)
            {
                // Red-cyan is the fallback if GlassType matches none of the cases.
                Texture2D textureStageToDisplay = MenuSettings.textureStageAnaglyphRedCyan;

                // Row index into the four-row glasses sheet that is drawn at the end of this
                // block.
                int glassTypeValue = 0;

                switch (AvatarKarateGame.Settings.GlassType)
                {
                    case AvatarKarateGame.Stereo3DGlassTypeEnum.RedCyan:
                        textureStageToDisplay = MenuSettings.textureStageAnaglyphRedCyan;
                        glassTypeValue = 0;
                        break;
                    case AvatarKarateGame.Stereo3DGlassTypeEnum.RedGreen:
                        textureStageToDisplay = MenuSettings.textureStageAnaglyphRedGreen;
                        glassTypeValue = 1;
                        break;
                    case AvatarKarateGame.Stereo3DGlassTypeEnum.RedBlue:
                        textureStageToDisplay = MenuSettings.textureStageAnaglyphRedBlue;
                        glassTypeValue = 2;
                        break;
                    case AvatarKarateGame.Stereo3DGlassTypeEnum.GreenMagenta:
                        textureStageToDisplay = MenuSettings.textureStageAnaglyphGreenMagenta;
                        glassTypeValue = 3;
                        break;
                }

                // eye distance
                Vector2 colorPickingValue = Vector2.Zero;
                switch (AvatarKarateGame.Settings.EyeDistance)
                {
                    case AvatarKarateGame.Stereo3EyeDistanceEnum.Small:
                        colorPickingValue.Y = 0;
                        break;
                    case AvatarKarateGame.Stereo3EyeDistanceEnum.Medium:
                        colorPickingValue.Y = 1;
                        break;
                    case AvatarKarateGame.Stereo3EyeDistanceEnum.Big:
                        colorPickingValue.Y = 2;
                        break;
                    case AvatarKarateGame.Stereo3EyeDistanceEnum.Huge:
                        colorPickingValue.Y = 3;
                        break;
                }
                // bloom
                if (AvatarKarateGame.Settings.WithBloom)
                {
                    colorPickingValue.X = 1;
                }
                else
                {
                    colorPickingValue.X = 0;
                }

                // The full frame is drawn first, so the stage image drawn through the effect ends
                // up on top of it.
                spriteBatch.Draw(MenuSettings.textureFrameFull, new Rectangle(95, 141, (int)(textureStageToDisplay.Width / 2f / 1.29f), (int)(textureStageToDisplay.Height / 4f / 0.97f)),
                    new Rectangle(0, 0, MenuSettings.textureFrameFull.Width, MenuSettings.textureFrameFull.Height),
                   new Color(Color.White, TransitionAlpha));
                // Ends the deferred batch so the frame is flushed before the effect batch starts.
                spriteBatch.End();

                // The batch is restarted so that only the sprites drawn between this Begin and the
                // next End go through the transparency effect. In Immediate mode each sprite is
                // drawn at its Draw call, while the effect pass is on.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);


                // The effect and its first pass start before any sprite is drawn, so the Immediate
                // batch renders with them.
                MenuSettings.effectTransparent.Begin();
                MenuSettings.effectTransparent.CurrentTechnique.Passes[0].Begin();

                // image
                MenuSettings.effectTransparent.Parameters["TransparentTexture"].SetValue(MenuSettings.textureFrameTransparent);
                MenuSettings.effectTransparent.Parameters["ImageTexture"].SetValue(textureStageToDisplay);
                MenuSettings.effectTransparent.Parameters["Alpha"].SetValue(TransitionAlpha / 255f);

                // The destination is a third of the texture width and a sixth of its height
                // (height / 2 / 3), at (130, 180). The source rectangle selects the grid cell from
                // colorPickingValue.
                spriteBatch.Draw(MenuSettings.textureFrameTransparentMultiple, new Rectangle(130, 180, (int)(textureStageToDisplay.Width / 3f), (int)(textureStageToDisplay.Height / 2f / 3f)),
                    new Rectangle((int)(textureStageToDisplay.Width / 2f * colorPickingValue.X), (int)(textureStageToDisplay.Height / 4f * colorPickingValue.Y), textureStageToDisplay.Width / 2, textureStageToDisplay.Height / 4),
                   new Color(Color.White, TransitionAlpha));

                // mirror
                MenuSettings.effectTransparent.Parameters["TransparentTexture"].SetValue(MenuSettings.textureFrameTransparentMirror);

                // The source starts 1/16 of the height below the cell top and spans 3/16, which is
                // the lower three quarters of a quarter-height cell. It is flipped vertically to
                // form the reflection at y 427. Example: a 1024-high texture with cell y 512 gives
                // source y 576 and height 192.
                spriteBatch.Draw(MenuSettings.textureFrameTransparentMirrorMultiple, new Rectangle(130, 427, (int)(textureStageToDisplay.Width / 3f), (int)(textureStageToDisplay.Height / 3f / 2f / 3f)),
                 new Rectangle((int)(textureStageToDisplay.Width / 2f * colorPickingValue.X), (int)(textureStageToDisplay.Height / 4f * colorPickingValue.Y) + (int)(textureStageToDisplay.Height/16f * 1f), textureStageToDisplay.Width / 2, (int)(textureStageToDisplay.Height/16f*3f)),
                    new Color(Color.White, TransitionAlpha),0f,Vector2.Zero,SpriteEffects.FlipVertically,0f);

                // The pass and effect are closed before the batch ends; in Immediate mode the
                // sprites were already drawn at their Draw calls.
                MenuSettings.effectTransparent.CurrentTechnique.Passes[0].End();
                MenuSettings.effectTransparent.End();

                spriteBatch.End();

                // Back to a deferred batch for the overlays, which need no effect.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                // The empty frame goes over the image, so the frame border covers the image edges.
                spriteBatch.Draw(MenuSettings.textureFrameEmpty, new Rectangle(95, 141, (int)(textureStageToDisplay.Width / 2f / 1.29f), (int)(textureStageToDisplay.Height / 4f / 0.97f)),
                    new Rectangle(0, 0, MenuSettings.textureFrameEmpty.Width, MenuSettings.textureFrameEmpty.Height),
                   new Color(Color.White, TransitionAlpha));

                // The glasses sheet has four rows of equal height; glassTypeValue selects the row,
                // with source y = height / 4 × glassTypeValue.
                spriteBatch.Draw(MenuSettings.textureAnaglyphGlasses, new Rectangle(340, 110, (int)(MenuSettings.textureAnaglyphGlasses.Width*0.8f / 3f*2f), (int)(MenuSettings.textureAnaglyphGlasses.Height*0.8f / 4f /3f*2f)),
                    new Rectangle(0, (int)(MenuSettings.textureAnaglyphGlasses.Height / 4f * glassTypeValue), MenuSettings.textureAnaglyphGlasses.Width, MenuSettings.textureAnaglyphGlasses.Height / 4),
                   new Color(Color.White, TransitionAlpha));

            }

            // image singleplayer/multiplayer
            if (menuTitle == Resources.title_SinglePlayer || menuTitle == Resources.title_LocalMultiplayer)
            {


                // The stage preview is skipped over popups and while a game is paused, so it does
                // not show through those overlays.
                if (!IsPopup && !GlobalSettings.IsGamePaused && !GlobalSettings.IsNetworkGamePaused)
                {
                    // Roof-day is the fallback if Scene matches none of the cases.
                    Texture2D textureStageToDisplay = MenuSettings.textureStageRoofDay;
                    switch (AvatarKarateGame.Settings.Scene)
                    {
                        case AvatarKarateGame.SceneEnum.Urban_City:
                            textureStageToDisplay = MenuSettings.textureStageRoofDay;
                            break;
                        case AvatarKarateGame.SceneEnum.City_Lights:
                            textureStageToDisplay = MenuSettings.textureStageRoofNight;
                            break;
                        case AvatarKarateGame.SceneEnum.Ancient_Dojo:
                            textureStageToDisplay = MenuSettings.textureStageDojo;
                            break;
                        case AvatarKarateGame.SceneEnum.Playground:
                            textureStageToDisplay = MenuSettings.textureStagePlayground;
                            break;
                    }

                    // Same order as the stereo preview: full frame, then the image and reflection
                    // through the effect, then the empty frame, here using the whole stage texture
                    // instead of one grid cell.
                    spriteBatch.Draw(MenuSettings.textureFrameFull, new Rectangle(95, 101, (int)(textureStageToDisplay.Width / 1.29f), (int)(textureStageToDisplay.Height / 0.97f)),
                        new Rectangle(0, 0, MenuSettings.textureFrameFull.Width, MenuSettings.textureFrameFull.Height),
                       new Color(Color.White, TransitionAlpha));
                    spriteBatch.End();

                    // Immediate, so the sprites are drawn while the effect pass is on.
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

                    MenuSettings.effectTransparent.Begin();
                    MenuSettings.effectTransparent.CurrentTechnique.Passes[0].Begin();

                    // image
                    MenuSettings.effectTransparent.Parameters["TransparentTexture"].SetValue(MenuSettings.textureFrameTransparent);
                    MenuSettings.effectTransparent.Parameters["ImageTexture"].SetValue(textureStageToDisplay);
                    MenuSettings.effectTransparent.Parameters["Alpha"].SetValue(TransitionAlpha / 255f);

                    // A locked stage gets TransitionAlpha / 400 instead of / 255, so at full alpha
                    // the image is drawn at 0.6375 instead of 1.0 and looks dimmed.
                    if (!GlobalSettings.PlayerSettings.StagesUnlocked[(int)AvatarKarateGame.Settings.Scene])
                    {
                        MenuSettings.effectTransparent.Parameters["Alpha"].SetValue((TransitionAlpha / 400f));
                    }

                    spriteBatch.Draw(MenuSettings.textureFrameTransparent, new Rectangle(130, 140, (int)(textureStageToDisplay.Width / 1.5f), (int)(textureStageToDisplay.Height / 1.5f)),
                        new Rectangle(0, 0, textureStageToDisplay.Width, textureStageToDisplay.Height),
                       new Color(Color.White, TransitionAlpha));

                    // mirror
                    MenuSettings.effectTransparent.Parameters["TransparentTexture"].SetValue(MenuSettings.textureFrameTransparentMirror);
                    // The reflection uses the lower three quarters of the stage texture (y from
                    // height / 4, height 3 / 4), flipped vertically and drawn at a third of the
                    // image's height below it.
                    spriteBatch.Draw(MenuSettings.textureFrameTransparentMirror, new Rectangle(130, 387, (int)(textureStageToDisplay.Width / 1.5f), (int)(textureStageToDisplay.Height / 3f / 1.5f)),
                     new Rectangle(0, (int)(textureStageToDisplay.Height / 4f * 1f), textureStageToDisplay.Width, (int)(textureStageToDisplay.Height / 4f * 3f)),
                        new Color(Color.White, TransitionAlpha), 0f, Vector2.Zero, SpriteEffects.FlipVertically, 0f);


                    MenuSettings.effectTransparent.CurrentTechnique.Passes[0].End();
                    MenuSettings.effectTransparent.End();

                    spriteBatch.End();

                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                    // The lock overlay is drawn after the effect batch, over the image and in the
                    // same rectangle.
                    if (!GlobalSettings.PlayerSettings.StagesUnlocked[(int)AvatarKarateGame.Settings.Scene])
                    {
                        spriteBatch.Draw(MenuSettings.textureStageLocked, new Rectangle(130, 140, (int)(textureStageToDisplay.Width / 1.5f), (int)(textureStageToDisplay.Height / 1.5f)),
                        new Rectangle(0, 0, textureStageToDisplay.Width, textureStageToDisplay.Height),
                       new Color(Color.White, TransitionAlpha));
                    }

                    spriteBatch.Draw(MenuSettings.textureFrameEmpty, new Rectangle(95, 101, (int)(textureStageToDisplay.Width / 1.29f), (int)(textureStageToDisplay.Height / 0.97f)),
                        new Rectangle(0, 0, MenuSettings.textureFrameEmpty.Width, MenuSettings.textureFrameEmpty.Height),
                       new Color(Color.White, TransitionAlpha));
                }
            }

            // Closes whichever deferred batch is open at this point, either the first one or the
            // one a preview branch reopened.
            spriteBatch.End();

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);


            // move transition slider
            if ((IsPopup || GlobalSettings.IsGamePaused || GlobalSettings.IsNetworkGamePaused) && menuTitle != "Paused")
            {
                position.Y += 40;
                position.X -= 240;
            }

            
            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                // A highlight also requires the screen to be active, so a covered or transitioning
                // screen shows no selected entry.
                bool isSelected = IsActive && (i == selectedEntry);

                // pause case
                if (GlobalSettings.IsGamePaused || GlobalSettings.IsNetworkGamePaused || menuTitle == "Paused")
                {
                    menuEntry.Draw(this, new Vector2(position.X - 140, position.Y), isSelected, IsPopup || GlobalSettings.IsGamePaused || GlobalSettings.IsNetworkGamePaused, gameTime);
                }
                // special case for game settings- hide bar
                else if (menuTitle == "Game Settings")
                {
                    menuEntry.Draw(this, new Vector2(position.X + 20, position.Y + 80), isSelected, IsPopup || GlobalSettings.IsGamePaused || GlobalSettings.IsNetworkGamePaused, gameTime);
                }
                else
                {
                    // Drawn at a fixed (620, 134 + positionY) on each loop pass, so only positionY
                    // moves it during the title slide.
                    spriteBatch.Draw(MenuSettings.textureBarVertical, new Vector2(620, 134 + positionY), new Color(Color.White, TransitionAlpha));
                    menuEntry.Draw(this, position, isSelected, IsPopup || GlobalSettings.IsGamePaused || GlobalSettings.IsNetworkGamePaused, gameTime);
                }
                // Entries are stacked: each one moves the next down by its own measured height.
                position.Y += menuEntry.GetHeight(this);
            }


            // title
            Vector2 titlePosition = MenuSettings.positionMenuTitle;
            Vector2 titleOrigin = Vector2.Zero;
            Color titleColor = new Color(GlobalSettings.GUIMenuColorTitle, TransitionAlpha);
            Color titleColorBorder = new Color(GlobalSettings.GUIMenuColorTitleBorder, TransitionAlpha);
            float titleScale = 1f;
            float entryScale = 0.36f;

            // The title slides up by as much as 100 px, following the same squared transition
            // offset as the entries.
            titlePosition.Y -= transitionOffset * 100;

            // The same popup and pause condition that moved the entries shifts the title 130
            // right.
            if ((IsPopup || GlobalSettings.IsGamePaused || GlobalSettings.IsNetworkGamePaused) && menuTitle != "Paused")
            {
                titlePosition.X += 130;
            }
            if (menuTitle == "Game Settings")
            {
                titlePosition.X += 5;
                titlePosition.Y += 95;
            }
            

            // shadow
            spriteBatch.DrawString(GlobalSettings.FontBoldLarge, menuTitle, titlePosition - Vector2.One * GlobalSettings.ShadowOffset, titleColorBorder,
                  0, titleOrigin, titleScale, SpriteEffects.None, 0);
            // shadow
            spriteBatch.DrawString(GlobalSettings.FontBoldLarge, menuTitle, titlePosition + Vector2.One * GlobalSettings.ShadowOffset, titleColorBorder,
                  0, titleOrigin, titleScale, SpriteEffects.None, 0);
            // title
            spriteBatch.DrawString(GlobalSettings.FontBoldLarge, menuTitle, titlePosition, titleColor,
                  0, titleOrigin, titleScale, SpriteEffects.None, 0);




            // entries description
            Color titleColorWhite = new Color((byte)255, (byte)255, (byte)255, TransitionAlpha);
            Color descriptionColor = new Color(GlobalSettings.GUIMenuColorText, TransitionAlpha);
            Color descriptionColorBlack = new Color((byte)0, (byte)0, (byte)0, TransitionAlpha);

            Vector2 positionSelectAndBack = MenuSettings.positionSelectAndBack;

            // 36 is the x gap from a controller icon to its label, and 15 the y drop that lines
            // the label up with the icon; both are used for every hint below.
            int controllerOffset = 36;
            int textOffset = 15;

            // The select hint is hidden on popups and on entries whose description is one of the
            // left/right instructions. This check reads MenuEntries[selectedEntry] without the
            // Count check that the description block below uses.
            if (!IsPopup
                && MenuEntries[selectedEntry].Description != "Win matches to unlock stage"
                 && MenuEntries[selectedEntry].Description != "Win matches to unlock opponent"
                  && MenuEntries[selectedEntry].Description != "Use left/right to select stage"
                 && MenuEntries[selectedEntry].Description != "Use left/right to choose opponent"
                 && MenuEntries[selectedEntry].Description != "Use left/right to adjust"
                )
            {
                // The hint bar slides down by as much as 100 px during transitions.
                positionSelectAndBack.Y += transitionOffset * 100;

                // Draws a single glyph from the controller font; the position is multiplied by the
                // width scale on both axes.
                spriteBatch.DrawString(
                        GlobalSettings.FontController,
                        ((char)('\b'+'S')).ToString(),
                        positionSelectAndBack*GlobalSettings.PreferredBackBufferScaleWidth,
                        titleColorWhite,
                        0,
                        Vector2.Zero,
                        entryScale,
                        SpriteEffects.None,
                        0);

                // text select
                positionSelectAndBack.X += controllerOffset;
                positionSelectAndBack.Y += textOffset;
                // The label is drawn three times: two dark copies offset by ShadowOffset, then the
                // colored text on top.
                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    Resources.GUI_Select,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth - Vector2.One * GlobalSettings.ShadowOffset,
                    descriptionColorBlack,
                    0,
                    Vector2.Zero,
                    titleScale,
                    SpriteEffects.None,
                    0);
                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    Resources.GUI_Select,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth + Vector2.One * GlobalSettings.ShadowOffset,
                    descriptionColorBlack,
                    0,
                    Vector2.Zero,
                    titleScale,
                    SpriteEffects.None,
                    0);
                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    Resources.GUI_Select,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth,
                    descriptionColor,
                    0,
                    Vector2.Zero,
                    titleScale,
                    SpriteEffects.None,
                    0);
            } else
            {
                // text select
                positionSelectAndBack.X += controllerOffset;
                positionSelectAndBack.Y += textOffset;
            }

            // The back hint is drawn only for these titles.
            if (menuTitle == Resources.title_MainMenu
                || menuTitle == Resources.title_HelpAndOptionsMenu
                || menuTitle == Resources.title_Settings
                || menuTitle == Resources.title_Stereo3D
                || menuTitle == Resources.title_SinglePlayer
                || menuTitle == Resources.title_Multiplayer
                || menuTitle == Resources.title_LocalMultiplayer
                || menuTitle == Resources.MenuEntry_PlayerMatch
                || menuTitle == Resources.MenuEntry_SystemLink
                || menuTitle == Resources.Paused
                || menuTitle == "Game Settings")
            {
                // The gap to the back icon is the width of the select label padded with spaces,
                // measured in FontLarge, plus 20; the textOffset is removed so the icon lines up
                // with the select icon.
                int controllerWidthB = (int)GlobalSettings.FontLarge.MeasureString(" " + Resources.GUI_Select + " ").X;
                // back controller icon
                positionSelectAndBack.X += controllerWidthB + 20;
                positionSelectAndBack.Y -= textOffset;
                // On "Game Settings" the back hint moves up and left by 100.
                if (menuTitle == "Game Settings")
                {
                    positionSelectAndBack.Y -= 100;
                    positionSelectAndBack.X -= 100;
                }

                spriteBatch.DrawString(
                        GlobalSettings.FontController,
                       ((char)('\b' + 'T')).ToString(),
                        positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth,
                        titleColorWhite,
                        0,
                        Vector2.Zero,
                        entryScale,
                        SpriteEffects.None,
                        0);

                // text back
                positionSelectAndBack.X += controllerOffset;
                positionSelectAndBack.Y += textOffset;
                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    Resources.GUI_Back,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth - Vector2.One * GlobalSettings.ShadowOffset,
                    descriptionColorBlack,
                    0,
                    Vector2.Zero,
                   titleScale,
                    SpriteEffects.None,
                    0);
                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    Resources.GUI_Back,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth + Vector2.One * GlobalSettings.ShadowOffset,
                    descriptionColorBlack,
                    0,
                    Vector2.Zero,
                    titleScale,
                    SpriteEffects.None,
                    0);
                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    Resources.GUI_Back,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth,
                    descriptionColor,
                    0,
                    Vector2.Zero,
                    titleScale,
                    SpriteEffects.None,
                    0);
            }

            // reset button
            if (menuTitle == Resources.title_Settings || menuTitle == Resources.title_Stereo3D ) 
            {
                // The reset hint uses its own fixed position and the same 100 px downward slide as
                // the other hints.
                positionSelectAndBack = MenuSettings.positionSpecialButtonOne;
                positionSelectAndBack.Y += transitionOffset * 100;

                spriteBatch.DrawString(
                    GlobalSettings.FontController,
                       ((char)('\b' + 'X')).ToString(),
                     positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth,
                    titleColorWhite,
                    0,
                    Vector2.Zero,
                    entryScale,
                    SpriteEffects.None,
                    0);

                // text reset
                positionSelectAndBack.X += controllerOffset;
                positionSelectAndBack.Y += textOffset;
                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    Resources.GUI_Reset,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth - Vector2.One * GlobalSettings.ShadowOffset,
                    descriptionColorBlack,
                    0,
                    Vector2.Zero,
                  titleScale,
                    SpriteEffects.None,
                    0);
                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    Resources.GUI_Reset,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth + Vector2.One * GlobalSettings.ShadowOffset,
                    descriptionColorBlack,
                    0,
                    Vector2.Zero,
                   titleScale,
                    SpriteEffects.None,
                    0);
                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    Resources.GUI_Reset,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth,
                    descriptionColor,
                    0,
                    Vector2.Zero,
                   titleScale,
                    SpriteEffects.None,
                    0);
             }

            // game settings
            if (menuTitle == Resources.title_LocalMultiplayer)
            {
                // The game-settings hint sits 90 px right of the second special button position.
                positionSelectAndBack = MenuSettings.positionSpecialButtonTwo + new Vector2(90, 0);
                positionSelectAndBack.Y += transitionOffset * 100;

                spriteBatch.DrawString(
                    GlobalSettings.FontController,
                       ((char)('\b' + 'X')).ToString(),
                     positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth,
                    titleColorWhite,
                    0,
                    Vector2.Zero,
                    entryScale,
                    SpriteEffects.None,
                    0);

                // text game settings
                positionSelectAndBack.X += controllerOffset;
                positionSelectAndBack.Y += textOffset;
                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    Resources.GUI_GameSettings,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth - Vector2.One * GlobalSettings.ShadowOffset,
                    descriptionColorBlack,
                    0,
                    Vector2.Zero,
                  titleScale,
                    SpriteEffects.None,
                    0);
                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    Resources.GUI_GameSettings,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth + Vector2.One * GlobalSettings.ShadowOffset,
                    descriptionColorBlack,
                    0,
                    Vector2.Zero,
                   titleScale,
                    SpriteEffects.None,
                    0);
                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    Resources.GUI_GameSettings,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth,
                    descriptionColor,
                    0,
                    Vector2.Zero,
                   titleScale,
                    SpriteEffects.None,
                    0);
            }

            // description
            if (menuEntries.Count > 0 && MenuEntries[selectedEntry].Description != null)
            {
                positionSelectAndBack = MenuSettings.positionMenuEntryDescription;
                // The description slides right by up to 256 px while transitioning on and left by
                // up to 512 px otherwise, each scaled by width.
                if (ScreenState == ScreenState.TransitionOn)
                    positionSelectAndBack.X += transitionOffset * 256 * GlobalSettings.PreferredBackBufferScaleWidth;
                else
                    positionSelectAndBack.X -= transitionOffset * 512 * GlobalSettings.PreferredBackBufferScaleWidth;
                
                // The horizontal bar behind the description is offset by (-16, 5) after scaling
                // and uses plain white, so it does not fade with TransitionAlpha.
                spriteBatch.Draw(MenuSettings.textureBarHorizontal, positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth + new Vector2(-16f, 5), Color.White);
                // add players case
                if (MenuEntries[selectedEntry].Description == "to add more players")
                {
                    // For this description, an icon and "ENTER" are drawn 15 px higher. The
                    // position then moves back down and 36 right, so the description follows the
                    // icon.
                    positionSelectAndBack.Y -= textOffset;

                    spriteBatch.DrawString(
                     GlobalSettings.FontController,
                       ((char)('\b' + 'S')).ToString(),
                      positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth,
                     titleColorWhite,
                     0,
                     Vector2.Zero,
                     entryScale,
                     SpriteEffects.None,
                     0);


                    spriteBatch.DrawString(
                        GlobalSettings.FontBoldMedium,
                        "ENTER\n",
                        positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth - Vector2.One * GlobalSettings.ShadowOffset,
                        descriptionColorBlack,
                        0,
                        Vector2.Zero,
                        titleScale,
                        SpriteEffects.None,
                        0);
                    spriteBatch.DrawString(
                        GlobalSettings.FontBoldMedium,
                        "ENTER\n",
                        positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth + Vector2.One * GlobalSettings.ShadowOffset,
                        descriptionColorBlack,
                        0,
                        Vector2.Zero,
                        titleScale,
                        SpriteEffects.None,
                        0);
                    spriteBatch.DrawString(
                        GlobalSettings.FontBoldMedium,
                        "ENTER\n",
                        positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth,
                        descriptionColor,
                        0,
                        Vector2.Zero,
                        titleScale,
                        SpriteEffects.None,
                        0);

                    positionSelectAndBack.Y += textOffset;
                    positionSelectAndBack.X += controllerOffset;
                }

                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    MenuEntries[selectedEntry].Description,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth - Vector2.One * GlobalSettings.ShadowOffset,
                    descriptionColorBlack,
                    0,
                    Vector2.Zero,
                    titleScale,
                    SpriteEffects.None,
                    0);
                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    MenuEntries[selectedEntry].Description,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth + Vector2.One * GlobalSettings.ShadowOffset,
                    descriptionColorBlack,
                    0,
                    Vector2.Zero,
                    titleScale,
                    SpriteEffects.None,
                    0);
                spriteBatch.DrawString(
                    GlobalSettings.FontBoldMedium,
                    MenuEntries[selectedEntry].Description,
                    positionSelectAndBack * GlobalSettings.PreferredBackBufferScaleWidth,
                    descriptionColor,
                    0,
                    Vector2.Zero,
                    titleScale,
                    SpriteEffects.None,
                    0);
            }

            // Ends the main 2D batch before the single-player extras, which open their own batch.
            spriteBatch.End();

            // singleplayer screen
            if (menuTitle == Resources.title_SinglePlayer)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                // opponent stats
                int strengthLevel = (int)((AvatarKarateGame.AiManager.aiPlayers[AvatarKarateGame.AiManager.CurrentAiIndex].strength - 3) * 1f);
                int speedLevel = (int)((AvatarKarateGame.AiManager.aiPlayers[AvatarKarateGame.AiManager.CurrentAiIndex].movementSpeed - 0.8f) * 16.4f);
                // Both levels are capped at 9, which is the last of the ten rows on the power-bar
                // sheet.
                if (strengthLevel > 9)
                    strengthLevel = 9;
                if (speedLevel > 9)
                    speedLevel = 9;

                spriteBatch.Draw(MenuSettings.textureVersus, new Rectangle(255, 440, 128, 128), new Color(Color.White, TransitionAlpha));

                // speed
                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Speed", new Vector2(520, 460) - Vector2.One, new Color(GlobalSettings.GUIMenuColorEntryBorder, TransitionAlpha));
                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Speed", new Vector2(520, 460) + Vector2.One, new Color(GlobalSettings.GUIMenuColorEntryBorder, TransitionAlpha));
                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Speed", new Vector2(520, 460), new Color(GlobalSettings.GUIMenuColorEntry, TransitionAlpha));
                // The power-bar sheet has ten rows of equal height, and the level selects the row.
                // For a 200-high sheet, level 6 gives source y 120, height 20.
                spriteBatch.Draw(MenuSettings.texturePowerBar, new Rectangle(515, 500, 140, 20),
                    new Rectangle(0, MenuSettings.texturePowerBar.Height / 10 * speedLevel, MenuSettings.texturePowerBar.Width, MenuSettings.texturePowerBar.Height / 10),
                    new Color(Color.White, TransitionAlpha));

                // strength
                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Strength", new Vector2(520, 540) - Vector2.One, new Color(GlobalSettings.GUIMenuColorEntryBorder, TransitionAlpha));
                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Strength", new Vector2(520, 540) + Vector2.One, new Color(GlobalSettings.GUIMenuColorEntryBorder, TransitionAlpha));
                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Strength", new Vector2(520, 540), new Color(GlobalSettings.GUIMenuColorEntry, TransitionAlpha));
                spriteBatch.Draw(MenuSettings.texturePowerBar, new Rectangle(515, 580, 140, 20),
                    new Rectangle(0, MenuSettings.texturePowerBar.Height / 10 * strengthLevel, MenuSettings.texturePowerBar.Width, MenuSettings.texturePowerBar.Height / 10),
                    new Color(Color.White, TransitionAlpha));

                // The batch ends before the avatars are drawn, because AvatarRenderer renders on
                // its own outside SpriteBatch.
                spriteBatch.End();

                // render avatars
                if (avatarRendererOne != null)
                {
                    // The ambient color is saved so the dark override for a locked opponent can be
                    // undone after drawing; otherwise the renderer would stay dark on later
                    // frames.
                    Vector3 savedAmbientLightColor = avatarRendererOne.AmbientLightColor;
                    if (!GlobalSettings.PlayerSettings.OpponentsUnlocked[AvatarKarateGame.AiManager.CurrentAiIndex])
                    {
                        // A locked opponent gets an ambient light of -1 on every channel, which
                        // renders the avatar darkened.
                        avatarRendererOne.AmbientLightColor = -Vector3.One;
                    }

                    // Both avatars share this projection and view: a 45-degree field of view and a
                    // camera at (0, 1, 3) looking at (0, 1, 0).
                    avatarRendererOne.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), ScreenManager.GraphicsDevice.Viewport.AspectRatio, 0.01f, 200.0f);
                    avatarRendererOne.View = Matrix.CreateLookAt(new Vector3(0, 1, 3), new Vector3(0, 1, 0), Vector3.Up);

                    // The scale comes after the translation, so the offset is halved too: (-1.5,
                    // 0.35, 0) ends up at (-0.75, 0.175, 0), after a 160-degree turn about Y.
                    avatarRendererOne.World = Matrix.CreateRotationY(MathHelper.ToRadians(160)) * Matrix.CreateTranslation(-1.5f, 0.35f, 0) * Matrix.CreateScale(0.5f);


                    avatarRendererOne.Draw(avatarAnimationOne.BoneTransforms, avatarAnimationOne.Expression);
                    avatarRendererOne.AmbientLightColor = savedAmbientLightColor;
                }
                if (avatarRendererTwo != null)
                {
                    avatarRendererTwo.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), ScreenManager.GraphicsDevice.Viewport.AspectRatio, 0.01f, 200.0f);
                    avatarRendererTwo.View = Matrix.CreateLookAt(new Vector3(0, 1, 3), new Vector3(0, 1, 0), Vector3.Up);
                    // The same composition with a 220-degree turn; the x offset of -3 becomes -1.5
                    // after the 0.5 scale, which places this avatar beside the opponent.
                    avatarRendererTwo.World = Matrix.CreateRotationY(MathHelper.ToRadians(220)) * Matrix.CreateTranslation(-3f, 0.35f, 0) * Matrix.CreateScale(0.5f);
                    avatarRendererTwo.Draw(avatarAnimationTwo.BoneTransforms, avatarAnimationTwo.Expression);
                }
            }
          
            // Closes the render-to-texture that was begun at the top of Draw.
            ScreenManager.EndRenderToTexture(this.ScreenManager.GraphicsDevice);
        }
        #endregion
    }
}
