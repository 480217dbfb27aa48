/*
 * Pop-up screen that shows a controller picture and gamer tag for each connected gamepad and lets
 * each player move their picture between a left and a right column. LoadContent stacks four slots
 * down the screen from a start point at fractions of the viewport. HandleInput refreshes which
 * slots are visible and changes only the X of the slot for whichever pad pressed left or right.
 * Draw renders a background box and the visible slots, faded by TransitionAlpha. LoadContent has
 * to run before HandleInput, which relies on the viewport, texture and font it stores.
 */
namespace AvatarKarateMenu {
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using UtilityLib;
    
    
    internal class TeamSelectionMenuScreen : MenuScreen {
        private SpriteBatch spriteBatch;
        private ContentManager contentManager;
        private Texture2D controllerTexture;
        private Texture2D gradientTexture;
        private Vector2 drawPosition;
        private Color color;
        private Viewport viewport;
        /// <summary>
        /// Indexed by (int)PlayerIndex, so slots 0 to 3 belong to pads One to Four.
        /// </summary>
        private Vector2[]  controllerDrawPositions = new Vector2[4];
        private Vector2[]  gamerTagDrawPositions = new Vector2[4];
        private SpriteFont font;
        private Boolean[]  showControllers = new bool[4];
        /// <summary>
        /// Fractions of the viewport: on a 1280×720 viewport the first slot starts at X 256 and Y
        /// 136.8.
        /// </summary>
        private float heightValue = 0.19f;
        private float widthValue = 0.2f;
        
        public TeamSelectionMenuScreen() : 
                base("Team Selection") {
            this.IsPopup = true;
            MenuSoundSystem.PlaySound(MenuSettings.soundMenuEnter);
        }
        
        public override void LoadContent() {
            spriteBatch = ScreenManager.SpriteBatch;
            if ((contentManager == null)) {
                contentManager = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            controllerTexture = MenuSettings.textureControllerSelection;
            gradientTexture = MenuSettings.textureMessageBoxBackground;
            font = GlobalSettings.FontMedium;
            viewport = UtilityLib.Utility.GraphicsDevice.Viewport;
            drawPosition.X = (viewport.Width * widthValue);
            drawPosition.Y = (viewport.Height * heightValue);
            int i = 0;
            for (; (i < 4); i = (i + 1)) {
                controllerDrawPositions[i] = drawPosition;
                gamerTagDrawPositions[i] = drawPosition;
                // Centres the tag on the picture: offset = half the texture width minus half the
                // measured text width.
                gamerTagDrawPositions[i].X += ((controllerTexture.Width / 2) 
                            - (font.MeasureString(GlobalSettings.playerGamerTags[i]).X / 2f));
                // Each slot sits 1.05 texture heights below the previous one; with a 100-pixel
                // texture the Y values run 136.8, 241.8, 346.8, 451.8.
                drawPosition.Y += (controllerTexture.Height 
                            + (controllerTexture.Height * 0.05f));
            }
        }
        
        public override void HandleInput(InputState input) {
            // Cancel is ignored when select is pressed in the same input state.
            if ((!input.MenuSelect && input.MenuCancel)) {
                this.OnCancel();
            }
            int i = 0;
            for (; (i < 4); i = (i + 1)) {
                // Visibility is recomputed on every call, so a pad that disconnects disappears on
                // the next frame.
                if (input.CurrentGamePadStates[i].IsConnected) {
                    showControllers[i] = true;
                }
                else {
                    showControllers[i] = false;
                }
            }
            PlayerIndex playerIndex;
            // A null controlling player accepts any pad, and playerIndex reports which one
            // pressed. Only X changes, so each slot keeps its row.
            if (input.IsMenuLeft(default(PlayerIndex?), out playerIndex)) {
                controllerDrawPositions[((int)(playerIndex))].X = (viewport.Width * widthValue);
                gamerTagDrawPositions[((int)(playerIndex))].X = (viewport.Width * widthValue);
                gamerTagDrawPositions[((int)(playerIndex))].X += ((controllerTexture.Width / 2) 
                            - (font.MeasureString(GlobalSettings.playerGamerTags[((int)(playerIndex))]).X / 2f));
            }
            if (input.IsMenuRight(default(PlayerIndex?), out playerIndex)) {
                // The slot's right edge lands at 80% of the width: on 1280 wide with a 200-pixel
                // texture, X = 1024 − 200 = 824.
                controllerDrawPositions[((int)(playerIndex))].X = ((viewport.Width 
                            * (1f - widthValue)) 
                            - controllerTexture.Width);
                gamerTagDrawPositions[((int)(playerIndex))].X = ((viewport.Width 
                            * (1f - widthValue)) 
                            - controllerTexture.Width);
                gamerTagDrawPositions[((int)(playerIndex))].X += ((controllerTexture.Width / 2) 
                            - (font.MeasureString(GlobalSettings.playerGamerTags[((int)(playerIndex))]).X / 2f));
            }
        }
        
        public override void Draw(GameTime gameTime) {
            // The background is dimmed to two thirds of the current transition alpha.
            this.ScreenManager.FadeBackBufferToBlack(this.TransitionAlpha*2/3);
            Rectangle messageBoxRect =
            new Rectangle(140, 60, 1000, 600);
            color = new Color(
            255, 255, 255, TransitionAlpha);
            // SaveState restores the previous device state when End is called.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            spriteBatch.Draw(gradientTexture, messageBoxRect, color);
            for (int i = 0; i < 4; i++)
            {
                if (showControllers[i])
                {
                    spriteBatch.Draw(controllerTexture,controllerDrawPositions[i], color);
                    spriteBatch.DrawString(GlobalSettings.FontMedium,GlobalSettings.playerGamerTags[i], gamerTagDrawPositions[i], color);
                }
            }
            spriteBatch.End();
            // The base draw runs after the sprite batch ends, so whatever it draws appears over
            // the controllers.
            base.Draw(gameTime);         
        }
    }
}
