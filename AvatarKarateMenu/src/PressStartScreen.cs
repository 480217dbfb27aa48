/*
 * Shows the title art and a prompt, waits for any controller to press select, then runs profile
 * sign-in for that controller. The sign-in callback sets shared GlobalSettings flags and requests
 * storage selection and a player-data load. Update polls those flags each frame. Once the load
 * request flag is false again and storage is ready or the game is in trial mode, it hands every
 * screen to the chosen controller and exits. IsStartScreenShownAfterLoading selects the long fade
 * and white-cleared background used right after loading, and is cleared once the screen is active.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using UtilityLib;

namespace AvatarKarateMenu
{
    /// <summary>
    /// The screen that waits for a player to press start.
    /// </summary>
    class PressStartScreen : GameScreen
    {

        /// <summary>
        /// playerIndexProfileSignedIn receives the controller that pressed select;
        /// playerIndexMainMenuScreen keeps a copy that Update later gives to every screen.
        /// </summary>
        private PlayerIndex playerIndexProfileSignedIn;
        private PlayerIndex playerIndexMainMenuScreen;

        private SpriteBatch spriteBatch;
        private Texture2D textureBackground;
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PressStartScreen()
        {
            IsPopup = false;

            // Right after loading, the screen fades in over four seconds; otherwise both
            // transitions take half a second.
            if (GlobalSettings.IsStartScreenShownAfterLoading)
            {
                TransitionOnTime = TimeSpan.FromSeconds(4.0);
                TransitionOffTime = TimeSpan.FromSeconds(0.50);
            }
            else
            {
                TransitionOnTime = TimeSpan.FromSeconds(0.50);
                TransitionOffTime = TimeSpan.FromSeconds(0.50);
            }

        }
        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            spriteBatch = this.ScreenManager.SpriteBatch;
            textureBackground = MenuSettings.textureMenuBackground;

        }

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {

        }

        #endregion

        #region Update and Draw


        public override void HandleInput(InputState input)
        {
            // Passing null accepts select from any controller and reports which one pressed it.
            if (input.IsMenuSelect(null, out playerIndexProfileSignedIn))
            {
                playerIndexMainMenuScreen = playerIndexProfileSignedIn;
                // Sign-in starts only when this screen is active or a profile is already signed
                // in.
                if (this.ScreenState == ScreenState.Active || GlobalSettings.IsProfileSignedIn)
                {
                    CheckProfile(playerIndexProfileSignedIn);
                }
            }
            base.HandleInput(input);
        }

        /// <summary>
        /// Pushes a profile sign-in screen whose ProfileSignedIn callback does the rest of the
        /// start-up for the captured playerIndex.
        /// </summary>
        public void CheckProfile(PlayerIndex playerIndex)
        {
            ProfileSignInScreen profileSignInScreen = new ProfileSignInScreen();
            profileSignInScreen.ProfileSignedIn += delegate(object sender, EventArgs e)
            {
                GlobalSettings.playerIndexChoosen = true;

                XboxManger.SetControllingPlayerIndex(playerIndex);

                ProfileInformation.SetGamerProfileInformation();

                // Because this flag is cleared just before the check below, the callback always
                // requests the storage device selector and a player-data load.
                GlobalSettings.IsStorageDeviceReady = false;

                if (GlobalSettings.playerGamerTags[(int)playerIndex] != GlobalSettings.PreviousProfileSignedInGamerTag)
                {
                    GlobalSettings.PreviousProfileSignedInGamerTag = GlobalSettings.playerGamerTags[(int)playerIndex];
                }

                if (!GlobalSettings.IsStorageDeviceReady)
                {
                    XboxManger.BeginShowStorageDeviceSelector = true;
                    GlobalSettings.LoadPlayerDataRequested = true;

                }

                // Set after the requests, so Update sees a signed-in profile only once the load
                // has already been requested.
                GlobalSettings.IsProfileSignedIn = true;

            };
            ScreenManager.AddScreen(profileSignInScreen, playerIndex);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            // Passes false for coveredByOtherScreen, so the base update never treats this screen
            // as covered.
            base.Update(gameTime, otherScreenHasFocus, false);

            GlobalSettings.AvatarKarate.Visible = true;
            GlobalSettings.AvatarKarate.Enabled = true;

            // Waits until sign-in has happened and the load request has been cleared elsewhere;
            // trial mode skips the storage check.
            if (GlobalSettings.IsProfileSignedIn && !GlobalSettings.LoadPlayerDataRequested)
            {
                if (GlobalSettings.IsStorageDeviceReady || Guide.IsTrialMode)
                {

                    // Every screen on the stack, this one included, gets the controller that
                    // pressed select.
                    foreach (GameScreen screen in ScreenManager.GetScreens())
                    {
                        screen.ControllingPlayer = playerIndexMainMenuScreen;
                        GlobalSettings.gamestartPlayerIndex = playerIndexMainMenuScreen;
                    }

                    ExitScreen();

                    // Cleared so that the exit sequence runs only once.
                    GlobalSettings.IsProfileSignedIn = false;                                      

                }
            }

            // Once the screen is fully active, later press-start screens use the shorter
            // half-second fade.
            if (ScreenState == ScreenState.Active)
            {
                GlobalSettings.IsStartScreenShownAfterLoading = false;
            }

        }

        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            // The transition alpha fades every layer and all four color channels together.
            byte fade = TransitionAlpha;


            if (GlobalSettings.IsStartScreenShownAfterLoading)
            {
                ScreenManager.GraphicsDevice.Clear(Color.White);
            }

            //draw the first screen, with the sun in it
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            if (GlobalSettings.IsStartScreenShownAfterLoading)
            {
                // Each layer is centered by subtracting half its size from the viewport center.
                spriteBatch.Draw(textureBackground,
                    new Vector2(viewportSize.X / 2 - textureBackground.Width / 2,
                        viewportSize.Y / 2 - textureBackground.Height / 2),
                        new Color(fade, fade, fade, fade));
            }
            spriteBatch.Draw(MenuSettings.textureLogoSun,
                new Vector2(viewportSize.X / 2 - MenuSettings.textureLogoSun.Width / 2,
                    viewportSize.Y / 2 - MenuSettings.textureLogoSun.Height / 2),
                    new Color(fade, fade, fade, fade));

            spriteBatch.Draw(MenuSettings.textureLogoAvatarKarate,
                new Vector2(viewportSize.X / 2 - MenuSettings.textureLogoAvatarKarate.Width / 2,
                    viewportSize.Y / 2 - MenuSettings.textureLogoAvatarKarate.Height / 2),
                    new Color(fade, fade, fade, fade));

            spriteBatch.Draw(MenuSettings.textureMenuForeground,
                new Vector2(viewportSize.X / 2 - MenuSettings.textureMenuForeground.Width / 2,
                    viewportSize.Y / 2 - MenuSettings.textureMenuForeground.Height / 2),
                    new Color(fade, fade, fade, fade));

            if (ScreenState == ScreenState.Active)
            {
                Color myColor = new Color(Color.White, TransitionAlpha);
                Color myShadowColor = new Color(Color.Black, TransitionAlpha);
                Color myControllerIconColor = new Color(Color.White, TransitionAlpha);
                       
                Vector2 position;
                                
                // The spaces after Press reserve room for the controller glyph drawn between the
                // words; the full string is measured only to center the line.
                string text = @"Press     to start";

                // The text sits 175 pixels above the bottom of the preferred back buffer, for
                // example at 545 for a height of 720.
                position = new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2,
                    GlobalSettings.PreferredBackBufferHeight - 355 + 180);

                // Two black copies offset by one pixel on each diagonal form an outline under the
                // white text.
                spriteBatch.DrawString(GlobalSettings.FontLarge, @"Press", new Vector2(position.X - 1, position.Y - 1), myShadowColor);
                spriteBatch.DrawString(GlobalSettings.FontLarge, @"Press", new Vector2(position.X + 1, position.Y + 1), myShadowColor);
                spriteBatch.DrawString(GlobalSettings.FontLarge, @"Press", position, myColor);

                // The glyph is placed right after Press and 25 pixels higher than the text, drawn
                // at half scale from the controller font.
                position = new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2
                                        + GlobalSettings.FontLarge.MeasureString(@"Press ").X, GlobalSettings.PreferredBackBufferHeight - 380 + 180); ;                

                spriteBatch.DrawString(GlobalSettings.FontController, "%", position, myControllerIconColor, 0.0f, Vector2.Zero,
                   0.5f, SpriteEffects.None, 0.0f);

                // "to start" begins after the width of Press plus the reserved spaces.
                position = new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2 
                    + GlobalSettings.FontLarge.MeasureString(@"Press     ").X, GlobalSettings.PreferredBackBufferHeight - 355 + 180);

                spriteBatch.DrawString(GlobalSettings.FontLarge, @"to start", new Vector2(position.X - 1 , position.Y - 1), myShadowColor);
                spriteBatch.DrawString(GlobalSettings.FontLarge, @"to start", new Vector2(position.X + 1, position.Y + 1), myShadowColor);
                spriteBatch.DrawString(GlobalSettings.FontLarge, @"to start", position, myColor);

            }           

            spriteBatch.End();
        }

        #endregion
    }
}
