/*
 * Shows a full-screen table of ten stored high-score rows for one of twenty opponents, along with
 * that opponent's name and character picture. The constructor starts on the opponent last viewed
 * and unpacks each row's packed integer into four newline-joined column strings. Left and right
 * input step the opponent index with wraparound and rebuild those strings. Draw renders the table,
 * the columns with a dark outline, the button hints and the opponent's cell from a sprite sheet.
 * Leaving raises Accepted, writes the index back to the settings and exits.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using AvatarKarateGame;
using UtilityLib;

namespace AvatarKarateMenu
{
    /// <summary>
    /// The opponent index is the only state that changes while the screen is open, and the four
    /// text fields are always rebuilt from it.
    /// </summary>
    class HighscoreScreen : GameScreen
    {
        #region Fields
        /// <summary>
        /// Sprite sheet assigned in LoadContent, so Draw must not run before LoadContent has been
        /// called.
        /// </summary>
        Texture2D textureCharacter;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Each column string starts with three blank lines and then holds one line per score row,
        /// so the rows line up across the columns.
        /// </summary>
        string textHighscoreGamertag = "";
        string textHighscoreTime = "";
        string textHighscoreKnockouts = "";
        string textHighscorePerfectRounds = "";

        /// <summary>
        /// Kept in 0..19 by the wraparound in HandleInput, and used to index the score arrays,
        /// aiPlayers and OpponentsUnlocked.
        /// </summary>
        int opponentIndex;

        /// <summary>
        /// Raised when the player leaves the screen, before the index is saved and the screen
        /// exits.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;

        #endregion Fields

        #region Initialization
        public HighscoreScreen()
        {
            this.IsPopup = false;
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // Resume on the opponent that was shown last time; leaveHighScoreScreen stores the
            // current value back here.
            opponentIndex = AvatarKarateGame.Settings.HighscoreOpponent;
            buildHighscoreText(opponentIndex);
        }

        /// <summary>
        /// Rebuilds all four columns from scratch, so each call replaces the previous opponent's
        /// text rather than appending to it.
        /// </summary>
        void buildHighscoreText(int opponentIndex)
        {
            textHighscoreGamertag = "\n\n\n";
            textHighscoreTime = "\n\n\n";
            textHighscoreKnockouts = "\n\n\n";
            textHighscorePerfectRounds = "\n\n\n";
            // Rows are read from index 9 down to 0, so the entry at index 9 is printed at the top.
            for (int r = 9; r >= 0; r--)
            {
                // Bit layout: bits 0-5 hold seconds, bits 6-7 minutes, bits 8-9 a field subtracted
                // from 2, bits 10-11 knockouts won and bits 12-13 perfect rounds. For example,
                // 6731 gives seconds 11, minutes 1, field 2 (so 0 lost), 2 won and 1 perfect
                // round, which is shown as "1:11", "2 - 0" and "1".
                int seconds = GlobalSettings.Highscore.HighscoreValue[opponentIndex][r] & 63;
                int minutes = (GlobalSettings.Highscore.HighscoreValue[opponentIndex][r] >> 6) & 3;
                // The stored field ranges from 0 to 3, so the shown value runs from 2 down to -1.
                int knockoutsLost = 2 - ((GlobalSettings.Highscore.HighscoreValue[opponentIndex][r] >> 8) & 3);
                int knockoutsWon = (GlobalSettings.Highscore.HighscoreValue[opponentIndex][r] >> 10) & 3;
                int perfectRounds = (GlobalSettings.Highscore.HighscoreValue[opponentIndex][r] >> 12) & 3;
                textHighscoreGamertag += GlobalSettings.Highscore.HighscoreGamertag[opponentIndex][r] + "\n";
                // Pads seconds below ten with a zero, so 1 minute 5 seconds becomes "1:05".
                if (seconds < 10)
                    textHighscoreTime += minutes + ":0" + seconds + "\n";
                else textHighscoreTime += minutes + ":" + seconds + "\n";
                // The leading spaces shift these short values to the right inside their columns.
                textHighscoreKnockouts += "   " + knockoutsWon + " - " + knockoutsLost + "\n";
                textHighscorePerfectRounds += "    " + perfectRounds + "\n";
            }
        }

        /// <summary>
        /// Both values are shared objects taken from elsewhere rather than created here, so nothing
        /// is loaded or released by this screen.
        /// </summary>
        public override void LoadContent()
        {
            textureCharacter = MenuSettings.textureHighscoreCharacter;
            spriteBatch = ScreenManager.SpriteBatch;
        }
        
        #endregion Initialization
        #region Update and Draw

        /// <summary>
        /// Every case is empty, so only base.Update does any work here.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            switch (ScreenState)
            {
                case ScreenState.TransitionOn:
                    break;
                case ScreenState.Active:
                    break;
                case ScreenState.TransitionOff:
                    break;
                case ScreenState.Hidden:
                    break;
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        
        public override void HandleInput(InputState input)
        {
            // There is no return after leaving, so a left or right press in the same frame is
            // still processed.
            if (input.PauseGame || input.MenuSelect || input.MenuCancel)
            {
                leaveHighScoreScreen();
            }
            if (input.IsMenuLeft(this.ControllingPlayer))
            {
                // Wraps around: pressing left on opponent 0 moves to opponent 19.
                opponentIndex--;
                if (opponentIndex < 0)
                    opponentIndex = 19;
                buildHighscoreText(opponentIndex);
            }
            if (input.IsMenuRight(this.ControllingPlayer))
            {
                // Wraps around: pressing right on opponent 19 moves back to opponent 0.
                opponentIndex++;
                if (opponentIndex >= 20)
                    opponentIndex = 0;
                buildHighscoreText(opponentIndex);
            }
        }

        void leaveHighScoreScreen()
        {
            // Raise the accepted event, then exit the screen.
            if (Accepted != null)
                Accepted(this, EventArgs.Empty);

            // Saved so that the next HighscoreScreen opens on this opponent.
            AvatarKarateGame.Settings.HighscoreOpponent = opponentIndex;
            ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            Viewport vp = ScreenManager.GraphicsDevice.Viewport;
            Rectangle screenRectangle = new Rectangle(0, 0, vp.Width, vp.Height);
            Color drawColorText;
            Color drawColorBackground;
            // TransitionAlpha is read once here, so all of the tints in this frame use the same
            // fade value.
            byte tempTransitionAlpha = TransitionAlpha;

            // The background and the table are stretched to the whole viewport. Using alpha on all
            // four channels fades them from black as well as from transparent.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            spriteBatch.Draw(MenuSettings.textureNagScreenBackground, screenRectangle, new Color(tempTransitionAlpha, tempTransitionAlpha, tempTransitionAlpha, tempTransitionAlpha));
            spriteBatch.Draw(MenuSettings.textureHighscoreTable, screenRectangle, new Color(tempTransitionAlpha, tempTransitionAlpha, tempTransitionAlpha, tempTransitionAlpha));
            spriteBatch.End();

            // Each string is drawn in black at offsets of (-1,-1) and (+1,+1) and then in the text
            // colour on top, which gives it a dark outline.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            drawColorBackground = new Color(0, 0, 0, TransitionAlpha);
            drawColorText = new Color(GlobalSettings.GUIMenuColorText, TransitionAlpha);
            Vector2 textPosition = new Vector2(240, 90);
            spriteBatch.DrawString(GlobalSettings.FontBoldLarge, AiManager.aiPlayers[opponentIndex].name, textPosition - Vector2.One, drawColorBackground);
            spriteBatch.DrawString(GlobalSettings.FontBoldLarge, AiManager.aiPlayers[opponentIndex].name, textPosition + Vector2.One, drawColorBackground);
            spriteBatch.DrawString(GlobalSettings.FontBoldLarge, AiManager.aiPlayers[opponentIndex].name, textPosition, drawColorText);
            // The four columns share y 105 and sit at x 240, 700, 790 and 940.
            textPosition = new Vector2(240, 105);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textHighscoreGamertag, textPosition - Vector2.One, drawColorBackground);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textHighscoreGamertag, textPosition + Vector2.One, drawColorBackground);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textHighscoreGamertag, textPosition, drawColorText);
            textPosition = new Vector2(700, 105);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textHighscoreTime, textPosition - Vector2.One, drawColorBackground);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textHighscoreTime, textPosition + Vector2.One, drawColorBackground);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textHighscoreTime, textPosition, drawColorText);
            textPosition = new Vector2(790, 105);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textHighscoreKnockouts, textPosition - Vector2.One, drawColorBackground);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textHighscoreKnockouts, textPosition + Vector2.One, drawColorBackground);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textHighscoreKnockouts, textPosition, drawColorText);
            textPosition = new Vector2(940, 105);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textHighscorePerfectRounds, textPosition - Vector2.One, drawColorBackground);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textHighscorePerfectRounds, textPosition + Vector2.One, drawColorBackground);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, textHighscorePerfectRounds, textPosition, drawColorText);

            spriteBatch.End();

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            Vector2 position = MenuSettings.positionMenuTitle;
            int positionIncreaseOffset = 36;
            int positionYOffset = 15;
            float fontScale = 1.0f;
            float controllerFontScale = 0.36f;

            Color drawColorControllerFont = new Color(255, 255, 255, TransitionAlpha);
            Color drawColorTextBox = new Color(GlobalSettings.GUIMenuColorText, TransitionAlpha);
            Color drawColorTextBoxBackground = new Color(0, 0, 0, TransitionAlpha);

            // The navigate hint is placed 110 pixels left of the horizontal centre; its y is
            // multiplied by PreferredBackBufferScaleWidth, and the glyph is lifted a further 5
            // pixels.
            position = new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - 110, MenuSettings.positionBack.Y);
            spriteBatch.DrawString(GlobalSettings.FontController, " ", new Vector2(position.X, position.Y * GlobalSettings.PreferredBackBufferScaleWidth - 5), drawColorControllerFont, 0.0f, Vector2.Zero, controllerFontScale, SpriteEffects.None, 0.0f);
            // The label starts 62 pixels (2 × 36 − 10) to the right of the glyph and 15 pixels
            // lower before scaling.
            position.X = position.X + (positionIncreaseOffset * 2 - 10);
            position.Y = position.Y + positionYOffset;
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to Navigate", new Vector2(position.X, position.Y * GlobalSettings.PreferredBackBufferScaleWidth - 1), drawColorTextBoxBackground, 0.0f, Vector2.Zero, fontScale, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to Navigate", new Vector2(position.X, position.Y * GlobalSettings.PreferredBackBufferScaleWidth + 1), drawColorTextBoxBackground, 0.0f, Vector2.Zero, fontScale, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "to Navigate", new Vector2(position.X, position.Y * GlobalSettings.PreferredBackBufferScaleWidth + 0), drawColorTextBox, 0.0f, Vector2.Zero, fontScale, SpriteEffects.None, 0.0f);

            // The back hint starts 80 pixels left of positionBack, with its label 36 pixels to the
            // right of the glyph.
            position = new Vector2(MenuSettings.positionBack.X - 80, MenuSettings.positionBack.Y);
            spriteBatch.DrawString(GlobalSettings.FontController, ")", new Vector2(position.X, position.Y * GlobalSettings.PreferredBackBufferScaleWidth), drawColorControllerFont, 0.0f, Vector2.Zero, controllerFontScale, SpriteEffects.None, 0.0f);
            position.X = position.X + positionIncreaseOffset;
            position.Y = position.Y + positionYOffset;
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Back", new Vector2(position.X, position.Y * GlobalSettings.PreferredBackBufferScaleWidth - 1), drawColorTextBoxBackground, 0.0f, Vector2.Zero, fontScale, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Back", new Vector2(position.X, position.Y * GlobalSettings.PreferredBackBufferScaleWidth + 1), drawColorTextBoxBackground, 0.0f, Vector2.Zero, fontScale, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(GlobalSettings.FontBoldMedium, "Back", new Vector2(position.X, position.Y * GlobalSettings.PreferredBackBufferScaleWidth + 0), drawColorTextBox, 0.0f, Vector2.Zero, fontScale, SpriteEffects.None, 0.0f);

            spriteBatch.End();

            // Unlocked opponents are drawn untinted under the fade; locked ones are drawn nearly
            // black at half alpha.
            Color drawColorCharacter = new Color(tempTransitionAlpha, tempTransitionAlpha, tempTransitionAlpha, tempTransitionAlpha);
            if (!GlobalSettings.PlayerSettings.OpponentsUnlocked[opponentIndex])
            {
                drawColorCharacter = new Color(10, 10, 10, (byte)(tempTransitionAlpha / 2));
            }
                
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // Even indices are drawn at x 70 and odd ones at x 980 (70 + 910), so the picture
            // alternates sides; y is always 240.
            Vector2 characterPosition = new Vector2(70 + (opponentIndex % 2) * (1280 - 370), 720 - 480);
            Rectangle sourceRect = new Rectangle(0, 0, 256, 512);
            // The sheet is read as 8 columns by 3 rows: index 13 gives column 5 (13 % 8) and row 1
            // (13 / 8). The cell size stays fixed at 256 by 512.
            sourceRect.X += (textureCharacter.Width / 8) * (opponentIndex % 8);
            sourceRect.Y += (textureCharacter.Height / 3) * (opponentIndex / 8);
            // The cell is scaled to 0.9, which draws it at about 230 by 461 pixels.
            spriteBatch.Draw(textureCharacter, characterPosition, sourceRect, drawColorCharacter, 0.0f, Vector2.Zero, 0.9f, SpriteEffects.None, 0.0f);
            spriteBatch.End();
        }
        #endregion Update and Draw

    }
}
