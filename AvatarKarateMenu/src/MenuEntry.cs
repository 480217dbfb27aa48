#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    class MenuEntry
    {
        #region Fields

        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        string text;

        /// <summary>
        /// Tracks a fading selection effect on the entry.
        /// </summary>
        /// <remarks>
        /// The entries transition out of the selection effect when they are deselected.
        /// </remarks>
        float selectionFade;

        //Field for what it actually does
        string description;
        #endregion

        #region Properties


        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        //Description prop.
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        // True when a Selected handler is attached.
        public bool SelectAble
        {
            // False for entries built without a handler. Selecting such an entry plays the
            // invalid-selection sound.
            get { return !(Selected == null); }
        }

        #endregion

        #region Events

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;


        /// <summary>
        /// Method for raising the Selected event. 
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {

            // With no handler attached, no event is raised and the invalid-selection sound plays
            // instead.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
            else
            {
                MenuSoundSystem.PlaySound(MenuSettings.soundMenuInvalidSelection);
            }
        }


        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new menu entry with the specified text
        /// </summary>
        public MenuEntry(string text)
        {
            // Description stays null with this constructor.
            this.text = text;
        }


        #endregion

        #region Update and Draw

        public MenuEntry(string text, string description)
        {
            this.text = text;
            this.description = description;
        }
        /// <summary>
        /// Updates the selection fade of the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // Four units per second, so a full fade from 0 to 1 or back takes 0.25 s. The result
            // is clamped to [0, 1].
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }


        /// <summary>
        /// Draws the menu entry.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            // Draw as a pop up entry.
            Draw(screen, position, isSelected, true, gameTime);
        }


        /// <summary>
        /// Draws the menu entry.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position,
                        bool isSelected, bool isPopUp, GameTime gameTime)
        {

            // Unselected entries use GUIMenuColorEntry on full screens and white on pop-ups.
            // Selected entries use GUIMenuColorSelect in both cases.
            Color textColor;
            // If not pop up menu screen
            if (!isPopUp)
            {
                // Set select and non select color
                textColor = (isSelected) ? GlobalSettings.GUIMenuColorSelect : GlobalSettings.GUIMenuColorEntry;
            }
            else
            {
                // Set select color, otherwise white.
                textColor = (isSelected) ? GlobalSettings.GUIMenuColorSelect : Color.White;
            }
            Color borderColor = (isSelected) ? GlobalSettings.GUIMenuColorSelectBorder : GlobalSettings.GUIMenuColorEntryBorder;

            // Handle selection fade
            float pulsate = 1;

            // With pulsate fixed at 1, the scale runs from 0.9 unselected to 1.0 fully selected.
            // The (1 - scale) * 32 offset below shifts smaller text by up to 3.2 pixels right and
            // down.
            float scale = 1 + pulsate * 0.1f * selectionFade - 0.1f;


            // Modify the alpha to fade text out during transitions.

            // Get screenmanager and spritebatch.
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;

            // The border colour draws two copies offset by +1 and -1 pixels, which gives an
            // outline around the main text.
            Color myColor = new Color(borderColor, screen.TransitionAlpha);

            // Set centered position
            Vector2 origin = new Vector2(0, GlobalSettings.FontBoldBig.LineSpacing / 2);

            // Draw shadow
            spriteBatch.DrawString(GlobalSettings.FontBoldBig, text, position + Vector2.One * (1 - scale) * 32.0f + Vector2.One * 1, myColor,
                                0, origin, scale, SpriteEffects.None, 0);
            // Draw "shadow"
            spriteBatch.DrawString(GlobalSettings.FontBoldBig, text, position + Vector2.One * (1 - scale) * 32.0f - Vector2.One * 1, myColor,
                                0, origin, scale, SpriteEffects.None, 0);
            // The main text is drawn last so it sits over both outline copies.
            myColor = new Color(textColor, screen.TransitionAlpha);


            // Draw main text
            spriteBatch.DrawString(GlobalSettings.FontBoldBig, text, position + Vector2.One * (1 - scale) * 32.0f, myColor,
                                            0, origin, scale, SpriteEffects.None, 0);
        }


        /// <summary>
        /// Queries how much height the entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // The height ignores the selection scale, so the spacing stays fixed while entries
            // grow.
            return GlobalSettings.FontBoldBig.LineSpacing;
        }


        /// <summary>
        /// Queries how much space the entry text requires.
        /// </summary>
        public virtual Vector2 GetWidth(MenuScreen screen)
        {
            // Returns the full measured size, both width and height, at scale 1.
            return GlobalSettings.FontBoldBig.MeasureString(text);
        }
        #endregion
    }
}
