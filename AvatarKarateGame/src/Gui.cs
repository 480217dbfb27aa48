/*
 * Draws a heads-up display for up to four players, one per screen corner: a layered health bar, a
 * name plate with the gamer tag, knockout points and power-up icons, and during play the round and
 * time strings centred near the top. The constructor loads the textures and fonts and fixes each
 * corner's base position from the preferred back-buffer size. Draw is called each frame inside an
 * open SpriteBatch. It advances one shared timer that steps each player's HitPointsDelay toward
 * HitPointsTotal, then sizes the bar strips from both values. Player slot i maps to corner i and
 * to flipEffect[i].
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UtilityLib;
using System;
#endregion

namespace AvatarKarateGame
{
    /// <summary>
    /// Provides methods for managing the application's Gamer Interface.
    /// </summary>
    public sealed class Gui
    {
        private Texture2D gamerTagBar; // Gui gamer tag bar texture
        /// <summary>
        /// The texture is cut into three stacked strips, each Height / 3 tall: the top strip is the
        /// bar frame, the middle the fill drawn from HitPointsTotal, and the bottom the fill drawn
        /// from HitPointsDelay.
        /// </summary>
        private Texture2D healthBar; // Gui health bar texture
        private Texture2D downs; // Gui downs
        /// <summary>
        /// Holds three equal-width frames side by side; DrawPlayerInfo takes the first frame for
        /// strength and the second for speed.
        /// </summary>
        private Texture2D powerUps; // Gui power ups

        /// <summary>
        /// Each per-slot array here has four entries: 0 top-left, 1 top-right, 2 bottom-left, 3
        /// bottom-right.
        /// </summary>
        private Vector2[] healthBarEmptyPosition; // Gui health bar empty position 
        private Rectangle healthBarEmptyRectangle; // Gui health bar empty rectangle 
        private Vector2[] healthBarFullPosition; // Gui health bar full position
        private Rectangle[] healthBarFullRectangle; // Gui health bar full rectangle
        private Vector2[] healthBarFirePosition; // Gui health bar fire position
        private Rectangle[] healthBarFireRectangle; // Gui health bar fire rectangle
        private Vector2[] gamerTagBarPosition; // Gui gamer tag bar position
        private Rectangle gamerTagBarRectangle; // Gui gamer tag bar rectangle

        /// <summary>
        /// Collects elapsed game time; once it passes hitPointsDelayDuration, one step is taken and
        /// the duration is subtracted, so the remainder carries into the next frame. The duration
        /// starts at zero, so the first Draw with any elapsed time steps at once.
        /// </summary>
        private TimeSpan hitPointsDelayTime = TimeSpan.Zero;
        private TimeSpan hitPointsDelayDuration = TimeSpan.Zero;
        /// <summary>
        /// This is the slowest step interval; Draw divides it by 4 or 2 when a player's gap is
        /// large.
        /// </summary>
        private TimeSpan hitPointsDelayDurationMax = TimeSpan.FromMilliseconds(60);

        public Texture2D[] gamerPicture; // Gui gamer picture
        /// <summary>
        /// Static, so it is shared by every Gui instance; a null entry skips that slot's name plate
        /// and text.
        /// </summary>
        public static string[] gamerTag = new string[4]; // Gui gamer tag, default size of avatarmax
        private Vector2[] gamerTagPosition; // Gui gamer tag position
        /// <summary>
        /// Pixel offset of the tag text, measured from the bar's left edge for slots 0 and 2 and
        /// from the screen's right edge for slots 1 and 3.
        /// </summary>
        private Vector2 gamerTagOffset = new Vector2(145, 95);

        private List<Avatar> avatarList; // Gui avatar list

        private SpriteFont fontKarateLarge; // Gui karate large font
        private SpriteFont fontMiramonteBoldMedium; // Gui miramonte bold medium font

        private float leftPosition = 0; // Gui leftPosition
        private float topPosition = 0; // Gui topPosition
        private float rightDistance = 0; // Gui rightDistance
        private float bottomDistance = 0; // Gui bottomDistance

        /// <summary>
        /// Indexed by slot: slot 1 is mirrored horizontally, slot 2 vertically and slot 3 both, so
        /// one set of art fits all four corners.
        /// </summary>
        private SpriteEffects[] flipEffect = { 
                                                 SpriteEffects.None, 
                                                 SpriteEffects.FlipHorizontally,
                                                 SpriteEffects.FlipVertically,
                                                 SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically 
                                             };
        private GamePlay gamePlay; // Gui gamePlay
        private Viewport viewport;
        /// <summary>
        /// Utility.GraphicsDeviceManager and Utility.GraphicsDevice must be ready before this runs;
        /// corner positions and the viewport are read once here.
        /// </summary>
        public Gui(ref TextureManager textureManager, ref FontManager fontManager, ref List<Avatar> avatarList, GamePlay gamePlay)
        {
            this.avatarList = avatarList; // Get the master avatar variable
            this.gamePlay = gamePlay; // Get the gamePlay handel
            textureManager.GetTexture("Energy_Bar", out this.healthBar); // Get the healthbar texture                                                       
            textureManager.GetTexture("Name_Bar", out this.gamerTagBar); // Get the gamer tag texture                                                       
            textureManager.GetTexture("Downs", out this.downs); // Get the downs texture                                                       
            textureManager.GetTexture("PowerUps", out this.powerUps); // Get the power ups texture                                                       
            fontManager.GetFont("Karate_large", out this.fontKarateLarge); // Get the karate large font                                             
            fontManager.GetFont("Miramonte_Bold_Medium", out this.fontMiramonteBoldMedium); // Get the miramonte bold medium font
            // rightDistance is the full bar width and bottomDistance one strip height, so
            // right-hand bars end at the screen's right edge and bottom bars end at the bottom
            // edge. With a 1280-wide buffer and a 600-pixel bar, slot 1 starts at X = 680.
            rightDistance = healthBar.Width;
            bottomDistance = healthBar.Height / 3;
            this.gamerPicture = new Texture2D[4]; // Default size of avatarmax
            this.healthBarEmptyPosition = new Vector2[4]; // Default size of avatarmax


            healthBarEmptyPosition[0] = new Vector2(leftPosition, topPosition);
            healthBarEmptyPosition[1] = new Vector2(Utility.GraphicsDeviceManager.PreferredBackBufferWidth - rightDistance, topPosition);
            healthBarEmptyPosition[2] = new Vector2(leftPosition, Utility.GraphicsDeviceManager.PreferredBackBufferHeight - bottomDistance);
            healthBarEmptyPosition[3] = new Vector2(Utility.GraphicsDeviceManager.PreferredBackBufferWidth - rightDistance, Utility.GraphicsDeviceManager.PreferredBackBufferHeight - bottomDistance);

            // The full-fill and delayed-fill positions start as copies of the frame position; Draw
            // moves them only for slots 1 and 3.
            this.healthBarFullPosition = new Vector2[4];
            healthBarFullPosition[0] = new Vector2(healthBarEmptyPosition[0].X, healthBarEmptyPosition[0].Y);
            healthBarFullPosition[1] = new Vector2(healthBarEmptyPosition[1].X, healthBarEmptyPosition[1].Y);
            healthBarFullPosition[2] = new Vector2(healthBarEmptyPosition[2].X, healthBarEmptyPosition[2].Y);
            healthBarFullPosition[3] = new Vector2(healthBarEmptyPosition[3].X, healthBarEmptyPosition[3].Y);

            this.healthBarFirePosition = new Vector2[4];
            healthBarFirePosition[0] = new Vector2(healthBarEmptyPosition[0].X, healthBarEmptyPosition[0].Y);
            healthBarFirePosition[1] = new Vector2(healthBarEmptyPosition[1].X, healthBarEmptyPosition[1].Y);
            healthBarFirePosition[2] = new Vector2(healthBarEmptyPosition[2].X, healthBarEmptyPosition[2].Y);
            healthBarFirePosition[3] = new Vector2(healthBarEmptyPosition[3].X, healthBarEmptyPosition[3].Y);

            // Source rectangle for the frame: the top strip of the texture.
            healthBarEmptyRectangle = new Rectangle(0, 0, healthBar.Width, healthBar.Height / 3);

            this.gamerTagBarPosition = new Vector2[4]; // Default size of avatarmax
            // Name plates sit 26 pixels below the top bars and 26 pixels above the bottom bars.
            gamerTagBarPosition[0] = new Vector2(healthBarEmptyPosition[0].X, healthBarEmptyPosition[0].Y + 26);
            gamerTagBarPosition[1] = new Vector2(healthBarEmptyPosition[1].X, healthBarEmptyPosition[1].Y + 26);
            gamerTagBarPosition[2] = new Vector2(healthBarEmptyPosition[2].X, healthBarEmptyPosition[2].Y - 26);
            gamerTagBarPosition[3] = new Vector2(healthBarEmptyPosition[3].X, healthBarEmptyPosition[3].Y - 26);
            gamerTagBarRectangle = new Rectangle(0, 0, gamerTagBar.Width, gamerTagBar.Height);

            // These are starting values; Draw rebuilds the width of every fill rectangle each
            // frame.
            this.healthBarFullRectangle = new Rectangle[4]; // Default size of avatarmax
            for (int i = 0; i < healthBarFullRectangle.Length; i++)
            {
                healthBarFullRectangle[i] = new Rectangle(0, healthBar.Height / 3, healthBar.Width, healthBar.Height / 3);
            }

            this.healthBarFireRectangle = new Rectangle[4]; // Default size of avatarmax
            for (int i = 0; i < healthBarFireRectangle.Length; i++)
            {
                healthBarFireRectangle[i] = new Rectangle(0, healthBar.Height * 2 / 3, healthBar.Width, healthBar.Height / 3);
            }

            gamerTagPosition = new Vector2[4];

            // The round and time text is centred on this captured viewport's width.
            viewport = Utility.GraphicsDevice.Viewport;
        }

        /// <summary>
        /// Draws all visible GameGui elements.
        /// </summary>
        /// <param name="spriteBatch">The spriteBatch where the GameGui draws.</param>
        /// <param name="gameTime">Provides snapshot of timing values.</param>
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Both flags must be set; otherwise nothing is drawn and the delay timer does not
            // advance.
            if (Settings.UseGameGui && Settings.WithGameGui)
            {
                // The step decision is made once per frame and applies to every player in the loop
                // below.
                bool hitPointsDelayStep = false;

                hitPointsDelayTime += gameTime.ElapsedGameTime;
                if (hitPointsDelayTime > hitPointsDelayDuration)
                {
                    hitPointsDelayTime -= hitPointsDelayDuration;
                    hitPointsDelayStep = true;
                }
                for (int i = 0; i < avatarList.Count; i++)
                {
                    int damage = 3;

                    // The gap between HitPointsTotal and HitPointsDelay picks the step speed. With
                    // Settings.AvatarHitPointsMax at 1000: a gap above 200 steps by 10 every 15
                    // ms, above 100 by 6 every 30 ms, otherwise by 3 every 60 ms. The duration is
                    // shared, so the value set for the last avatar in the list is the one checked
                    // on the next frame.
                    if ((avatarList[i].AvatarPlayer.HitPointsTotal - avatarList[i].AvatarPlayer.HitPointsDelay) > Settings.AvatarHitPointsMax / 5.0f)
                    {
                        // TimeSpan.Milliseconds is the millisecond component, 60 here, so this
                        // gives 15 ms.
                        hitPointsDelayDuration = TimeSpan.FromMilliseconds(hitPointsDelayDurationMax.Milliseconds / 4.0f);
                        damage = 10;
                    }
                    else if ((avatarList[i].AvatarPlayer.HitPointsTotal - avatarList[i].AvatarPlayer.HitPointsDelay) > Settings.AvatarHitPointsMax / 10.0f)
                    {
                        hitPointsDelayDuration = TimeSpan.FromMilliseconds(hitPointsDelayDurationMax.Milliseconds / 2.0f);
                        damage = 6;
                    }
                    else
                    {
                        hitPointsDelayDuration = hitPointsDelayDurationMax;
                    }

                    // The delayed value only rises here, and only while it is below the total.
                    if (hitPointsDelayStep && avatarList[i].AvatarPlayer.HitPointsDelay < avatarList[i].AvatarPlayer.HitPointsTotal)
                    {
                        avatarList[i].AvatarPlayer.HitPointsDelay += damage;
                    }

                    // HitPointsDelay is scaled to 0–400 against the player's own HitPointsMax,
                    // then 100 is added, and the strip width is the texture width minus that.
                    // Example: max 1000, delay 500 gives 200, then 300, so the strip is Width −
                    // 300 wide. At 400 or more, the width is fixed at Width − 500 and the shift is
                    // 140.
                    int hitPointsTotalFire = (int)(avatarList[i].AvatarPlayer.HitPointsDelay * (400.0f / avatarList[i].AvatarPlayer.HitPointsMax));
                    int hitPointsTotalFireAdjust = 0;
                    if (hitPointsTotalFire < 400)
                    {
                        hitPointsTotalFire = hitPointsTotalFire + 100;
                        hitPointsTotalFireAdjust = hitPointsTotalFire;
                    }
                    else
                    {
                        hitPointsTotalFire = 500;
                        hitPointsTotalFireAdjust = 140;
                    }

                    // For the horizontally mirrored slots, the strip is moved right by the adjust
                    // value. In the below-400 case, this keeps its outer end at the bar's outer
                    // end, so it shrinks from the inner side.
                    if (i == 1 || i == 3)
                    {
                        healthBarFirePosition[i] = new Vector2(healthBarEmptyPosition[i].X + hitPointsTotalFireAdjust, healthBarEmptyPosition[i].Y);
                    }

                    healthBarFireRectangle[i] = new Rectangle(0, healthBar.Height * 2 / 3,
                        healthBar.Width - hitPointsTotalFire, healthBar.Height / 3);

                    // Layer depths 0.2 for the fills and 0.3 for the frame and name plate only
                    // order sprites if the caller's Begin uses a depth-sorting mode; otherwise the
                    // call order here decides.
                    spriteBatch.Draw(healthBar, healthBarFirePosition[i],
                        healthBarFireRectangle[i], new Color(Color.White, 0.8f),
                        0, Vector2.Zero, 1.0f, flipEffect[i], 0.2f);

                    // Same mapping as the delayed strip, but driven by HitPointsTotal and tinted
                    // LawnGreen.
                    int hitPointsTotalFull = (int)(avatarList[i].AvatarPlayer.HitPointsTotal * (400.0f / avatarList[i].AvatarPlayer.HitPointsMax));
                    int hitPointsTotalFullAdjust = 0;
                    if (hitPointsTotalFull < 400)
                    {
                        hitPointsTotalFull = hitPointsTotalFull + 100;
                        hitPointsTotalFullAdjust = hitPointsTotalFull;
                    }
                    else
                    {
                        hitPointsTotalFull = 500;
                        hitPointsTotalFullAdjust = 140;
                    }

                    if (i == 1 || i == 3)
                    {
                        healthBarFullPosition[i] = new Vector2(healthBarEmptyPosition[i].X + hitPointsTotalFullAdjust, healthBarEmptyPosition[i].Y);
                    }

                    healthBarFullRectangle[i] = new Rectangle(0, healthBar.Height / 3,
                        healthBar.Width - hitPointsTotalFull, healthBar.Height / 3);

                    spriteBatch.Draw(healthBar, healthBarFullPosition[i],
                        healthBarFullRectangle[i], new Color(Color.LawnGreen, 0.9f),
                        0, Vector2.Zero, 1.0f, flipEffect[i], 0.2f);

                    // Now draw the progress bar
                    spriteBatch.Draw(healthBar, healthBarEmptyPosition[i],
                        healthBarEmptyRectangle, new Color(Color.White, 0.5f), 0,
                        Vector2.Zero, 1.0f, flipEffect[i], 0.3f);

                    // Draw the name of the character in the bar

                    if (gamerTag[i] != null)
                    {
                        // Left slots place the tag at a fixed offset from the bar's corner. Right
                        // slots measure the text so it ends 145 pixels from the screen's right
                        // edge. Bottom slots drop it 35 pixels further.
                        switch (i)
                        {
                            case 0:
                                gamerTagPosition[0] = new Vector2(healthBarEmptyPosition[0].X + gamerTagOffset.X,
                                                              healthBarEmptyPosition[0].Y + gamerTagOffset.Y);
                                break;
                            case 1:
                                gamerTagPosition[1] = new Vector2(Utility.GraphicsDeviceManager.PreferredBackBufferWidth -
                                                              gamerTagOffset.X - fontKarateLarge.MeasureString(gamerTag[1]).X,
                                                              healthBarEmptyPosition[1].Y + gamerTagOffset.Y);
                                break;
                            case 2:
                                gamerTagPosition[2] = new Vector2(healthBarEmptyPosition[2].X + gamerTagOffset.X,
                                                              healthBarEmptyPosition[2].Y + gamerTagOffset.Y + 35);
                                break;
                            case 3:
                                gamerTagPosition[3] = new Vector2(Utility.GraphicsDeviceManager.PreferredBackBufferWidth -
                                                              gamerTagOffset.X - fontKarateLarge.MeasureString(gamerTag[3]).X,
                                                              healthBarEmptyPosition[3].Y + gamerTagOffset.Y + 35);
                                break;
                        }

                        spriteBatch.Draw(gamerTagBar, gamerTagBarPosition[i], gamerTagBarRectangle, Color.White, 0, Vector2.Zero, 1.0f, flipEffect[i], 0.3f);
                        // Two black copies offset by (−1,−1) and (+1,+1) sit under the white text
                        // to give it a dark edge.
                        spriteBatch.DrawString(fontKarateLarge, gamerTag[i], gamerTagPosition[i] - Vector2.One, Color.Black);
                        spriteBatch.DrawString(fontKarateLarge, gamerTag[i], gamerTagPosition[i] + Vector2.One, Color.Black);
                        spriteBatch.DrawString(fontKarateLarge, gamerTag[i], gamerTagPosition[i], Color.White);
                    }

                    //Draw the player info (knockout points and power ups)
                    DrawPlayerInfo(spriteBatch, i);
                }//next i
                // Round and time lines are drawn only while play is running, not during the
                // countdown or after game over.
                if (Settings.UseGamePlay && !GamePlay.ShowCountDown && !GamePlay.IsGameOver)
                {
                    Vector2 gamerTagFontPosition = Vector2.Zero;

                    // A round count of zero hides the round line.
                    if (Settings.numberOfRounds != 0)
                    {
                        gamerTagFontPosition.X = viewport.Width / 2 - fontKarateLarge.MeasureString(gamePlay.roundString).X / 2;
                        gamerTagFontPosition.Y = viewport.Height * 0.1f;

                        spriteBatch.DrawString(fontKarateLarge, gamePlay.roundString, gamerTagFontPosition - Vector2.One, Color.Black);
                        spriteBatch.DrawString(fontKarateLarge, gamePlay.roundString, gamerTagFontPosition + Vector2.One, Color.Black);
                        spriteBatch.DrawString(fontKarateLarge, gamePlay.roundString, gamerTagFontPosition, Color.White);
                    }
                    if (Settings.timeLimit != 0)
                    {
                        gamerTagFontPosition.X = viewport.Width / 2 - fontKarateLarge.MeasureString(gamePlay.timeString).X / 2;
                        // The time line sits one round-string height below the round line. If the
                        // round line is hidden, Y is still zero, so the time is drawn one line
                        // height below the top edge.
                        gamerTagFontPosition.Y = gamerTagFontPosition.Y + fontKarateLarge.MeasureString(gamePlay.roundString).Y;
                        spriteBatch.DrawString(fontKarateLarge, gamePlay.timeString, gamerTagFontPosition - Vector2.One, Color.Black);
                        spriteBatch.DrawString(fontKarateLarge, gamePlay.timeString, gamerTagFontPosition + Vector2.One, Color.Black);
                        spriteBatch.DrawString(fontKarateLarge, gamePlay.timeString, gamerTagFontPosition, Color.White);
                    }
                }//end if (Settings.UseGamePlay)
            }//end if (Settings.UseGameGui)

        }//end Draw()

        /// <summary>
        /// Draws a player's knockout points and active power-up icons, offset from that slot's
        /// frame position. Left slots go 500 pixels right and right slots 105; top slots go 95
        /// pixels down and bottom slots 130. playerIndex must be below four and below
        /// avatarList.Count.
        /// </summary>
        private void DrawPlayerInfo(SpriteBatch spriteBatch, int playerIndex)
        {
            float spriteLeftOrRight;
            float spriteTopOrBottom;
            spriteLeftOrRight = 0;
            spriteTopOrBottom = 0;
            Vector2 leftTopVector = Vector2.Zero;
            leftTopVector.X = healthBarEmptyPosition[playerIndex].X;
            leftTopVector.Y = healthBarEmptyPosition[playerIndex].Y;

            if (playerIndex == 0 || playerIndex == 2)
            {
                spriteLeftOrRight = 500;
            }
            else
            {
                spriteLeftOrRight = 105;
            }
            if (playerIndex == 2 || playerIndex == 3)
            {
                spriteTopOrBottom = 130;
            }
            else
            {
                spriteTopOrBottom = 95;
            }

            spriteBatch.DrawString(fontKarateLarge, avatarList[playerIndex].AvatarPlayer.KnockoutPointsString,
                leftTopVector + new Vector2(spriteLeftOrRight, spriteTopOrBottom) - Vector2.One, Color.Black);
            spriteBatch.DrawString(fontKarateLarge, avatarList[playerIndex].AvatarPlayer.KnockoutPointsString,
                leftTopVector + new Vector2(spriteLeftOrRight, spriteTopOrBottom) + Vector2.One, Color.Black);
            spriteBatch.DrawString(fontKarateLarge, avatarList[playerIndex].AvatarPlayer.KnockoutPointsString,
                leftTopVector + new Vector2(spriteLeftOrRight, spriteTopOrBottom), Color.White);

            // The icons are drawn 2 pixels higher than the knockout text.
            spriteTopOrBottom = spriteTopOrBottom - 2;
            // The speed icon uses the texture's second frame. It sits at 467 for left slots, just
            // inside the text at 500, and at 143 for right slots.
            if (avatarList[playerIndex].AvatarPlayer.HasSpeedPowerUp)
            {
                if (playerIndex == 0 || playerIndex == 2)
                {
                    spriteLeftOrRight = 467;
                }
                else
                {
                    spriteLeftOrRight = 143;
                }
                spriteBatch.Draw(powerUps, leftTopVector + new Vector2(spriteLeftOrRight, spriteTopOrBottom),
                    new Rectangle(powerUps.Width * 1 / 3, 0, powerUps.Width / 3, powerUps.Height), Color.White);
            }

            // The strength icon uses the first frame and sits 26 pixels beyond the speed icon's
            // spot, farther from the text. Like the speed icon, it uses the plain Draw overload,
            // so it is never flipped.
            if (avatarList[playerIndex].AvatarPlayer.HasStrengthPowerUp)
            {
                if (playerIndex == 0 || playerIndex == 2)
                {
                    spriteLeftOrRight = 467 - 26;
                }
                else
                {
                    spriteLeftOrRight = 143 + 26;
                }
                spriteBatch.Draw(powerUps, leftTopVector + new Vector2(spriteLeftOrRight, spriteTopOrBottom),
                    new Rectangle(0, 0, powerUps.Width / 3, powerUps.Height), Color.White);
            }
        }//end DrawPlayerInfo()





    }//end class Gui
}
