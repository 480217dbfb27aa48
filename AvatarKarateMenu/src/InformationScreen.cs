/*
 * Shows a full-screen controller, how-to-play or credits image, chosen by a type string, with a
 * fading "Press ... to Continue" prompt below it. The constructor stores the type, LoadContent
 * copies the matching texture from MenuSettings, and Draw switches on the same strings every
 * frame. For "Credits", Draw scrolls the image upward one pixel per drawn frame and, once it has
 * left the top, sets a flag that HandleInput reads to close the screen. A, Start or B close the
 * screen at any time. While the game is paused, Draw also darkens the screens underneath.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using UtilityLib;
#endregion

namespace AvatarKarateMenu
{
    #region Information Screen
    /// <summary>
    /// Screen class used to display instructions on how to play the game.
    /// </summary>
    class InformationScreen : GameScreen
    {
        #region Fields
        ContentManager contentManager;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Must be exactly "Controller", "HowToPlay" or "Credits" to show an image; any other
        /// value, including the null left by the parameterless constructor, shows only the prompt.
        /// </summary>
        string stringScreenType;
        Texture2D textureController;
        Texture2D textureHowToPlay;
        Texture2D textureCredits;
        /// <summary>
        /// Scroll offset of the credits in pixels, raised by one on every Draw call, so the scroll
        /// speed follows the frame rate.
        /// </summary>
        float position;
        Vector2 creditPosition = 
            new Vector2(GlobalSettings.PreferredBackBufferWidth * .2f, GlobalSettings.PreferredBackBufferHeight * .2f);
        /// <summary>
        /// Set by Draw when the credits have scrolled off, and read by HandleInput on a later
        /// update to close the screen.
        /// </summary>
        bool exitNow;
        #endregion
        #region InformationScreen Construct
        /// <summary>
        /// Constructs the information screen.
        /// </summary>
        public InformationScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);
            position = 0;
            exitNow = false;
        }

        /// <summary>
        /// Constructs the information with screen type like controller, how to play or the credits.
        /// </summary>
        /// <param name="stringScreenType">The stringScreenType is the string information for the screen type used and displayed</param>
        public InformationScreen(string stringScreenType)
        {
            this.stringScreenType = stringScreenType;
            TransitionOnTime = TimeSpan.FromSeconds(.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);
            position = 0;
            exitNow = false;
        }
        #endregion
        #region Load Content and Unload Content
        /// <summary>
        /// Loads graphics content for this screen. Creates the screen's own ContentManager
        /// and picks the already loaded texture for the chosen screen type.
        /// </summary>
        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;

            // Created only once, so a second LoadContent call reuses the same manager.
            if (contentManager == null)
            {
                contentManager = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            // Only the texture for the chosen type is set. The others stay null, and Draw touches
            // only the one that matches the same string.
            switch (stringScreenType)
            {
                    // Controller 
                case "Controller":
                    textureController = MenuSettings.textureControllerDescription;
                    break;

                    // How To Play 
                case "HowToPlay":
                    textureHowToPlay = MenuSettings.textureHowToPlay;
                    break;

                    // Credits 
                case "Credits":
                    textureCredits = MenuSettings.textureCredits;
                    break;
            }
        }

        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
            contentManager.Unload();
        }
        #endregion
        #region Handle Input
        /// <summary>
        /// Responds to user input, exiting the screen if they press a button, or when the credits
        /// have finished scrolling, and return back to the previous screen.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // A and Start are new presses only, so a held button does not close the screens that
            // open after this one.
            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer.Value) ||
                input.IsNewButtonPress(Buttons.Start, ControllingPlayer.Value) ||
                exitNow == true)
            {
                ExitScreen(true);
            }
            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer.Value))
            {
                ExitScreen(true);
            }

            base.HandleInput(input);
        }
        #endregion
        #region Draw Information And Credits
        /// <summary>
        /// Draws the information screen, also darkens the paused game underneath when the game is paused,
        /// and draws the "Press to Continue" prompt.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // The same fade value is used for the RGB channels and alpha, so the image both
            // darkens and becomes transparent as the transition alpha drops.
            byte fade = TransitionAlpha;

            // Darkens the paused game only while this screen is active or leaving, and not when
            // the menu is being drawn to a texture. It uses the same full-strength amount as the
            // pause menu, so the background keeps the same shade while this screen is in front of
            // it.
            if (GlobalSettings.IsGamePaused || GlobalSettings.IsNetworkGamePaused)
            {
                if (!MenuSettings.IsMenuRenderingToTexture)
                {
                    if (ScreenState == ScreenState.Active || ScreenState == ScreenState.TransitionOff)
                    {
                        ScreenManager.FadeBackBufferToBlack((int)(255 * GlobalSettings.PauseMenuOneMinusAlphaValue));
                    }
                }
            }

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            switch (stringScreenType)
            {
                case "Controller":
                    spriteBatch.Draw(textureController, fullscreen, new Color(fade, fade, fade, fade));
                    break;
                case "HowToPlay":
                    spriteBatch.Draw(textureHowToPlay, fullscreen, new Color(fade, fade, fade, fade));
                    break;
                case "Credits":
                    // Scrolls the credits upward from the bottom edge. Example with a 720-pixel
                    // viewport and a 1000-pixel texture: at position 300 the top 300 rows are
                    // drawn from y 420 to 720; at position 1720 the texture's top is at y -1000,
                    // fully off screen.
                    int i = 0;
                    int t = 0;
                    int j = 0;

                    if (position >= 0)
                    {
                        i = (int)position;
                    }
                    // Scrolling ends only when the texture's top edge has moved a full texture
                    // height plus a full viewport height, which means its bottom edge has passed
                    // the top of the screen.
                    if (position >= textureCredits.Height + viewport.Height)
                    {
                        exitNow = true;
                    }

                    j = i;
                    // The revealed height j grows with the scroll until it is capped at the full
                    // texture height. After that the whole image keeps moving up with no further
                    // cropping.
                    if (j > textureCredits.Height)
                    {
                        j = textureCredits.Height;
                        t = j-textureCredits.Height;
                    }

                    position += 1;
                    // The destination's top is viewport height minus the scroll, and its height
                    // matches the source height j, so rows are drawn at their natural scale. The
                    // source starts at the texture's top-left, so the top of the image appears
                    // first.
                    spriteBatch.Draw(textureCredits, new Rectangle((viewport.Width / 2) - (textureCredits.Width / 2), viewport.Height - i,
                        textureCredits.Width, (j - t)),
                        new Rectangle(t, 0, textureCredits.Width, j), new Color(fade, fade, fade, fade));
                    break;

            }

            spriteBatch.End();
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            #region Pause Menu Plane Drawing
            // The prompt's vertical place comes from a shared menu setting and is scaled by the
            // back-buffer width scale. Its horizontal place is centred on the back-buffer width.
            Vector2 textPosition = MenuSettings.positionSelectAndBack;
            int spaceBetweenPressAndContinueText = 36;
            int posY = 15;
            float textScale = 1f;
            float pressAorBalphaScale = .36f;
            


            // All three colours carry TransitionAlpha, so the prompt fades in and out together
            // with the screen.
            Color white = new Color(255, 255, 255, TransitionAlpha);
            Color red = new Color(GlobalSettings.GUIMenuColorText, TransitionAlpha);
            Color black = new Color(0, 0, 0, TransitionAlpha);

            // Draws a glyph from the controller font at a small scale. It sits in the four-space
            // gap of "Press    to Continue", just after the width of "Press ", with widths
            // measured in the large font.
            spriteBatch.DrawString(GlobalSettings.FontController, "'",
                new Vector2(
                    GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString("Press    to Continue").X / 2
                    + GlobalSettings.FontLarge.MeasureString(("Press ")).X,
                    textPosition.Y * GlobalSettings.PreferredBackBufferScaleWidth),
                white, 0, Vector2.Zero, pressAorBalphaScale, SpriteEffects.None, 0f);
            textPosition.X += spaceBetweenPressAndContinueText;
            // Moves the text 15 units below the glyph's line before scaling.
            textPosition.Y += posY;
            // The black copies one pixel above and one pixel below, drawn before the red copy,
            // give the red word a dark edge.
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Press",
                new Vector2(
                GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString("Press    to Continue").X / 2,
                textPosition.Y * GlobalSettings.PreferredBackBufferScaleWidth - 1), black, 0, Vector2.Zero, textScale, SpriteEffects.None, 0);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Press",
                new Vector2(
                GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString("Press    to Continue").X / 2,
                textPosition.Y * GlobalSettings.PreferredBackBufferScaleWidth + 1), black, 0, Vector2.Zero, textScale, SpriteEffects.None, 0);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Press",
                new Vector2(
                GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString("Press    to Continue").X / 2,
                textPosition.Y * GlobalSettings.PreferredBackBufferScaleWidth + 0), red, 0, Vector2.Zero, textScale, SpriteEffects.None, 0);




            // "to Continue" starts after the width of "Press" plus four spaces, which leaves the
            // gap that holds the glyph.
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to Continue",
                new Vector2(
                    GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString("Press    to Continue").X / 2
                    + GlobalSettings.FontLarge.MeasureString(("Press    ")).X,
                    textPosition.Y * GlobalSettings.PreferredBackBufferScaleWidth - 1),
                black, 0, Vector2.Zero, textScale, SpriteEffects.None, 0f);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to Continue",
                new Vector2(
                    GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString("Press    to Continue").X / 2
                    + GlobalSettings.FontLarge.MeasureString(("Press    ")).X,
                    textPosition.Y * GlobalSettings.PreferredBackBufferScaleWidth + 1),
                black, 0, Vector2.Zero, textScale, SpriteEffects.None, 0f);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to Continue",
                new Vector2(
                    GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString("Press    to Continue").X / 2
                    + GlobalSettings.FontLarge.MeasureString(("Press    ")).X,
                    textPosition.Y * GlobalSettings.PreferredBackBufferScaleWidth + 0),
                red, 0, Vector2.Zero, textScale, SpriteEffects.None, 0f);
            #endregion

            spriteBatch.End();
        }
        #endregion
    }
    #endregion
}
