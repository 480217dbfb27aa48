/*
 * Shows a purchase prompt to trial players, in one of two variants chosen by the constructor flag.
 * The exit variant uses a single purchase image and offers buying, returning or quitting. The nag
 * variant cycles through shared nag images and holds back its controls for three seconds. A
 * countdown set in the constructor is reduced in Update, and it gates both the input handling and
 * the control hints drawn in Draw. The textures are borrowed from MenuSettings, so UnloadContent
 * has nothing to free, and Update closes the screen once trial mode ends.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using UtilityLib;

namespace AvatarKarateMenu
{
    internal class PurchaseGameScreen : GameScreen
    {
        /// <summary>
        /// The feature list is drawn as one multi-line string. Draw centers it vertically by its
        /// measured height, so adding or removing lines moves the block up or down around the
        /// middle.
        /// </summary>
        private const string textDescription = "- Four outstanding environments\n- Twenty challenging opponents\n"+
                                         "- Battle with your own avatar\n- Singleplayer highscore\n"+
                                         "- Local and Xbox LIVE multiplayer\n- Multiplayer with up to 4 players\n" +
                                         "- Optional powerups in multiplayer\n- Anaglyph stereoscopic 3D effect\n- Two original music tracks\n"+
                                         "- Only one buck for hours of fun\n";
        private SpriteBatch spriteBatch;
        private Texture2D texturePurchase;
        private Texture2D textureBackground;
        /// <summary>
        /// Fixes the variant for the screen's whole life: true for the exit prompt, false for the
        /// rotating nag screen. LoadContent, HandleInput and Draw each branch on it.
        /// </summary>
        private bool exitGame;
        /// <summary>
        /// The countdown is reduced by elapsed game time in Update and never reset, so after it
        /// expires it keeps falling below zero.
        /// </summary>
        private TimeSpan showButtonsTime = TimeSpan.Zero;

        public PurchaseGameScreen(bool exitGame)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            this.exitGame = exitGame;

            // The exit variant accepts buttons at once. The nag variant ignores A, B and X for
            // 3000 ms and shows no control hints until then.
            if (exitGame)
            {
                showButtonsTime = TimeSpan.Zero;
            }
            else
            {
                showButtonsTime = TimeSpan.FromMilliseconds(3000);
            }
        }

        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;

            // Both variants take textures already held in MenuSettings and only keep references to
            // them.
            if (exitGame)
            {
                texturePurchase = MenuSettings.texturePurchaseBackground;
            }
            else
            {
                // Each nag screen advances a shared index and wraps it, so successive nag screens
                // rotate through the images. For example, with an amount of 4 and a current index
                // of 3, the increment gives 4 and the modulo gives 0. Draw reads the same index to
                // pick the text offset.
                MenuSettings.NagScreenCurrentNumber++;
                MenuSettings.NagScreenCurrentNumber %= MenuSettings.NagScreenAmount;
                texturePurchase = MenuSettings.textureNagScreen[MenuSettings.NagScreenCurrentNumber];
                textureBackground = MenuSettings.textureNagScreenBackground;
            }
        }

        public override void UnloadContent()
        {
        }

        public override void HandleInput(InputState input)
        {
            // Buttons act only once the countdown is at or below zero. The else-if chain handles
            // at most one of A, B and X per call, in that order. ControllingPlayer must hold a
            // value here, because each check reads .Value.
            if (showButtonsTime <= TimeSpan.Zero)
            {
                if (input.IsNewButtonPress(Buttons.A, ControllingPlayer.Value))
                {
                    UtilityLib.XboxManger.ShowMarketPlace(ControllingPlayer.Value);
                }
                else if (input.IsNewButtonPress(Buttons.B, ControllingPlayer.Value))
                {
                    ExitScreen();
                }
                else if (input.IsNewButtonPress(Buttons.X, ControllingPlayer.Value))
                {
                    // In the nag variant X does nothing, which matches its hint line listing only
                    // purchase and return.
                    if (exitGame)
                        ScreenManager.Game.Exit();
                }
            }
            // The base handler runs whether or not the countdown has expired.
            base.HandleInput(input);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The countdown starts with the first Update call, so it overlaps the 0.5 second
            // transition on.
            showButtonsTime -= gameTime.ElapsedGameTime;
            // Passing false for coveredByOtherScreen keeps the base update from treating this
            // screen as covered when another screen lies on top.
            base.Update(gameTime, otherScreenHasFocus, false);
            // Checked every frame, so as soon as Guide stops reporting trial mode, for instance
            // after a purchase through the marketplace opened with A, the screen removes itself
            // without further input.
            if (!Guide.IsTrialMode)
            {
                ExitScreen(true);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            byte fade = TransitionAlpha;

            // The first batch fills the viewport with images under saved device state. In the nag
            // variant the nag background is drawn first and the nag image over it. Both are faded
            // through TransitionAlpha in color and alpha.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            //Background
            if (!exitGame)
                spriteBatch.Draw(textureBackground, fullscreen, new Color(fade, fade, fade, fade));
            spriteBatch.Draw(texturePurchase, fullscreen, new Color(fade, fade, fade, fade));

            spriteBatch.End();


            // The list's left edge starts at the horizontal center, and the list is raised by half
            // its measured height. For example, a 1280 by 720 back buffer and a text height of 300
            // give a start of (640, 210).
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            Vector2 positionText = new Vector2(GlobalSettings.PreferredBackBufferWidth / 2,
            GlobalSettings.PreferredBackBufferHeight / 2 - GlobalSettings.FontBoldMedium.MeasureString(textDescription).Y / 2f);

            Color colorShadow = new Color(0, 0, 0, TransitionAlpha);
            Color colorText = new Color(GlobalSettings.GUIMenuColorText, TransitionAlpha);

            // The offsets move the list to fit each image. The exit variant shifts by (-40, -90),
            // and each nag index from 0 to 3 has its own X shift plus -30 in Y. Index 1 with the
            // example above starts at (260, 180). Any other index keeps the unshifted position.
            if (exitGame)
            {
                positionText += new Vector2(-40, -90);
            }
            else
            {
                if (MenuSettings.NagScreenCurrentNumber == 0)
                    positionText += new Vector2(-100, -30);
                else if (MenuSettings.NagScreenCurrentNumber == 1)
                    positionText += new Vector2(-380, -30);
                else if (MenuSettings.NagScreenCurrentNumber == 2)
                    positionText += new Vector2(-220, -30);
                else if (MenuSettings.NagScreenCurrentNumber == 3)
                    positionText += new Vector2(-100, -30);
            }

            // Two black copies, one pixel up-left and one down-right, are drawn before the colored
            // text. The default sort draws in call order, so the text lands on top; reversing the
            // order would hide it under its shadow.
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textDescription, positionText - Vector2.One, colorShadow);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textDescription, positionText + Vector2.One, colorShadow);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textDescription, positionText, colorText);
            spriteBatch.End();

            //Controls
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // The controls row takes its Y from MenuSettings.positionSelectAndBack, scaled by
            // PreferredBackBufferScaleWidth, while every X comes from centering.
            Vector2 positionControllsKeys = MenuSettings.positionSelectAndBack;

            int offsetX = 36;
            // offsetY lowers the word runs 15 units below the icon row before scaling.
            int offsetY = 15;

            float scaleBoldArrow = 1f;
            // Icon glyphs from the controller font are drawn at 0.36 scale and words at full size.
            float scaleXBoxIcons = 0.36f;

            Color colorNormal = new Color(255, 255, 255, TransitionAlpha);
            Color colorBoldShadow = new Color(0, 0, 0, TransitionAlpha);
            Color colorBoldText = new Color(GlobalSettings.GUIMenuColorText, TransitionAlpha);

            String text = "";
            // The exit variant draws its hints at once. The nag variant draws them only once the
            // countdown is below zero, so for the first three seconds there is no control line.
            if (exitGame)
            {
                // The full sentence is never drawn; it is only measured with FontLarge, and the
                // row's left edge is half the back-buffer width minus half that width. Runs of
                // four spaces reserve room for the icons. Each icon or word is placed at that edge
                // plus the measured width of the text before it, so any change to the wording
                // needs the matching prefixes changed too.
                text = "Press    to purchase,    to return to game or    to quit";
                spriteBatch.DrawString(GlobalSettings.FontController, "'", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - 
                    GlobalSettings.FontLarge.MeasureString(text).X / 2f + GlobalSettings.FontLarge.MeasureString("Press ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth), colorNormal, 0f, Vector2.Zero, scaleXBoxIcons, SpriteEffects.None, 0f);
                spriteBatch.DrawString(GlobalSettings.FontController, ")", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 -
                    GlobalSettings.FontLarge.MeasureString(text).X / 2f + GlobalSettings.FontLarge.MeasureString("Press    to purchase, ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth), colorNormal, 0f, Vector2.Zero, scaleXBoxIcons, SpriteEffects.None, 0f);
                spriteBatch.DrawString(GlobalSettings.FontController, "&", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 -
                    GlobalSettings.FontLarge.MeasureString(text).X / 2f + GlobalSettings.FontLarge.MeasureString("Press    to purchase,    to return to game or ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth), colorNormal, 0f, Vector2.Zero, scaleXBoxIcons, SpriteEffects.None, 0f);

                positionControllsKeys.X += offsetX;
                positionControllsKeys.Y += offsetY;
                // Each word run is drawn three times, in black one unit above, in black one unit
                // below, then in color on the row, giving a vertical outline.
                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Press", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 -
                    GlobalSettings.FontLarge.MeasureString(text).X / 2f, positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth - 1f), colorBoldShadow, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);

				spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Press", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 -
                    GlobalSettings.FontLarge.MeasureString(text).X / 2f, positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth + 1f), colorBoldShadow, 0f, Vector2.Zero,
					scaleBoldArrow, SpriteEffects.None, 0f);

				spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Press", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 -
                    GlobalSettings.FontLarge.MeasureString(text).X / 2f, positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth + 0f), colorBoldText, 0f, Vector2.Zero,
					scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to purchase,", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f + 
                    GlobalSettings.FontLarge.MeasureString("Press    ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth- 1f), colorBoldShadow, 0f, Vector2.Zero,
				    scaleBoldArrow, SpriteEffects.None, 0f);

				spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to purchase,", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f + 
                    GlobalSettings.FontLarge.MeasureString("Press    ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth + 1f), colorBoldShadow, 0f, Vector2.Zero,
					scaleBoldArrow, SpriteEffects.None, 0f);

				spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to purchase,", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f +
                    GlobalSettings.FontLarge.MeasureString("Press    ").X, 
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth + 0f), colorBoldText, 0f, Vector2.Zero,
					scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to return to game or", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f +
                    GlobalSettings.FontLarge.MeasureString("Press    to purchase,    ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth - 1f), colorBoldShadow, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to return to game or", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f +
                    GlobalSettings.FontLarge.MeasureString("Press    to purchase,    ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth + 1f), colorBoldShadow, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to return to game or", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f +
                    GlobalSettings.FontLarge.MeasureString("Press    to purchase,    ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth + 0f), colorBoldText, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to quit", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f +
                        GlobalSettings.FontLarge.MeasureString("Press    to purchase,    to return to game or    ").X,
                        positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth - 1f), colorBoldShadow, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to quit", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f +
                        GlobalSettings.FontLarge.MeasureString("Press    to purchase,    to return to game or    ").X,
                        positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth + 1f), colorBoldShadow, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to quit", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f +
                        GlobalSettings.FontLarge.MeasureString("Press    to purchase,    to return to game or    ").X,
                positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth + 0f), colorBoldText, 0f, Vector2.Zero,
                scaleBoldArrow, SpriteEffects.None, 0f);
            }
            else if (showButtonsTime < TimeSpan.Zero)
            {
                // The nag variant uses the same prefix-measuring layout for two actions: two icons
                // and three word runs.
                text = "Press    to purchase or    to return to game";
                spriteBatch.DrawString(GlobalSettings.FontController, "'", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 -
                    GlobalSettings.FontLarge.MeasureString(text).X / 2f + GlobalSettings.FontLarge.MeasureString("Press ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth), colorNormal, 0f, Vector2.Zero, scaleXBoxIcons, SpriteEffects.None, 0f);
                spriteBatch.DrawString(GlobalSettings.FontController, ")", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 -
                    GlobalSettings.FontLarge.MeasureString(text).X / 2f + GlobalSettings.FontLarge.MeasureString("Press    to purchase or ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth), colorNormal, 0f, Vector2.Zero, scaleXBoxIcons, SpriteEffects.None, 0f);

                positionControllsKeys.X += offsetX;
                positionControllsKeys.Y += offsetY;
                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Press", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 -
                    GlobalSettings.FontLarge.MeasureString(text).X / 2f, positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth - 1f), colorBoldShadow, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Press", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 -
                    GlobalSettings.FontLarge.MeasureString(text).X / 2f, positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth + 1f), colorBoldShadow, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Press", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 -
                    GlobalSettings.FontLarge.MeasureString(text).X / 2f, positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth + 0f), colorBoldText, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to purchase or", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f +
                    GlobalSettings.FontLarge.MeasureString("Press    ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth - 1f), colorBoldShadow, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to purchase or", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f +
                    GlobalSettings.FontLarge.MeasureString("Press    ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth + 1f), colorBoldShadow, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to purchase or", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f +
                    GlobalSettings.FontLarge.MeasureString("Press    ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth + 0f), colorBoldText, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to return to game", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f +
                    GlobalSettings.FontLarge.MeasureString("Press    to purchase or    ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth - 1f), colorBoldShadow, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to return to game", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f +
                    GlobalSettings.FontLarge.MeasureString("Press    to purchase or    ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth + 1f), colorBoldShadow, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);

                spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to return to game", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.FontLarge.MeasureString(text).X / 2f +
                    GlobalSettings.FontLarge.MeasureString("Press    to purchase or    ").X,
                    positionControllsKeys.Y * GlobalSettings.PreferredBackBufferScaleWidth + 0f), colorBoldText, 0f, Vector2.Zero,
                    scaleBoldArrow, SpriteEffects.None, 0f);
            }
            // One End closes the controls batch for both branches, and also when neither branch
            // drew anything.
            spriteBatch.End();
        }
    }
}
