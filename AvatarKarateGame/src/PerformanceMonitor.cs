/*
 * Times the phases of a frame and draws them as a coloured bar near the bottom of the screen.
 * SetTimeSpanGpu stores, for each phase checkpoint, the Stopwatch ticks since the last Start call
 * in the static elapsedTicks array, which the constructor must create first. Draw turns these
 * cumulative offsets into bar segments between consecutive checkpoints, scaled so the _EnumLength
 * checkpoint spans the full width. Each segment is labelled with its phase name.
 */
#region Using Statements
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarKarateGame
{
    public class PerformanceMonitor
    {
        private GraphicsDeviceManager graphicsDeviceManager;
        private SpriteBatch spriteBatch;
        private SpriteFont spriteFont;
        private Texture2D onePixelWhite;
        private FontManager fontManager;

        /// <summary>
        /// The timing state is static and shared by all instances; each constructor call replaces
        /// elapsedTicks.
        /// </summary>
        private static long lastElapsedTicks = 0;
        private static long currentElapsedTicks = 0;
        public static long[] elapsedTicks;
        /// <summary>
        /// One colour per TimeSpanGpuEnum value, indexed the same way as the phases.
        /// </summary>
        private Color[] timeSpanGpuColors = new Color[]{Color.WhiteSmoke, Color.Black, Color.LightBlue, Color.GreenYellow, Color.LightGreen, 
                                                        Color.Lime, Color.DarkGreen, Color.Red, Color.Indigo, Color.DarkRed, Color.Yellow, Color.Cyan};
        public PerformanceMonitor(ref GraphicsDeviceManager graphicsDeviceManager, ref GraphicsDevice graphicsDevice, ref FontManager fontManager)
        {
            this.graphicsDeviceManager = graphicsDeviceManager;
            this.fontManager = fontManager;

            onePixelWhite = new Texture2D(graphicsDevice, 1, 1, 0, TextureUsage.None, SurfaceFormat.Color);
            onePixelWhite.SetData<Color>(new Color[]{ Color.White });

            // There are 13 slots, while the loop below only clears TimeSpanGpuEnum._EnumLength of
            // them. Draw reads index _EnumLength as the frame total and index+1 as the end of each
            // part, so at least _EnumLength+1 slots are needed.
            elapsedTicks = new long[13]; // Time to process between tow draws
            for (int index = 0; index < (int)TimeSpanGpuEnum._EnumLength; index++)
            {
                elapsedTicks[index] = 0;
            }

            spriteBatch = new SpriteBatch(graphicsDevice);
            // GetFontNumber throws for a name not yet loaded, so FontManager must have loaded its
            // content before this constructor runs.
            spriteFont = fontManager.fontSprite[fontManager.GetFontNumber("Miramonte_Regular_Small")];
        }

        public void Draw()
        {
            Vector2 position = new Vector2(50, graphicsDeviceManager.PreferredBackBufferHeight - 160);
            // The bar is inset 50 pixels on each side and is 15 pixels high.
            Vector2 size = new Vector2(graphicsDeviceManager.PreferredBackBufferWidth - 100, 15); // Height of rectangle/block

            // The total is the timestamp stored at the _EnumLength checkpoint. If it is zero, the
            // divisions below give infinity or NaN.
            int totalElapsedTicks = (int)elapsedTicks[(int)TimeSpanGpuEnum._EnumLength];
            int xStart = 0;
            int xStop  = (int)size.X;
            int xWidth = xStop - xStart;
            int xPrevious = 0;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            {
                for (int timeSpanGpuIndex = 0; timeSpanGpuIndex < (int)TimeSpanGpuEnum._EnumLength; timeSpanGpuIndex++)
                {
                    if ((int)TimeSpanGpuEnum.SceneShadowMap == timeSpanGpuIndex && Settings.WithDynamicShadow == false)
                    {
                        // With dynamic shadows off, the shadow map phase gets neither a segment
                        // nor a label.
                        continue;
                    }

                    // Segment i spans from checkpoint i to checkpoint i+1. Example: offsets 200
                    // and 500 of a 1000 total on an 800-pixel bar give xStart 160 and xStop 400.
                    xStart = (int)((float)elapsedTicks[timeSpanGpuIndex] / (float)totalElapsedTicks * size.X);
                    xStop  = (int)((float)elapsedTicks[timeSpanGpuIndex + 1] / (float)totalElapsedTicks * size.X);
                    xWidth = xStop - xStart;

                    Rectangle dst = new Rectangle((int)(position.X + xStart), (int)position.Y, xWidth, (int)size.Y);
                    spriteBatch.Draw(onePixelWhite, dst, timeSpanGpuColors[timeSpanGpuIndex]);

                    if (xStart - 12 < xPrevious)
                    {
                        // A label closer than 12 pixels to the previous one is pushed right:
                        // previous 100 and xStart 105 give 105 + 7 = 112. The rectangle was
                        // already drawn, so only the label moves.
                        xStart += (12 - (xStart - xPrevious));
                    }
                    xPrevious = xStart;

                    // Text
                    spriteBatch.DrawString(spriteFont, ((TimeSpanGpuEnum)timeSpanGpuIndex).ToString(), new Vector2(position.X + xStart - 10, position.Y) - Vector2.One, Color.Black, -MathHelper.PiOver2, Vector2.Zero, 1.0f, SpriteEffects.None, 0f);
                    spriteBatch.DrawString(spriteFont, ((TimeSpanGpuEnum)timeSpanGpuIndex).ToString(), new Vector2(position.X + xStart - 10, position.Y) + Vector2.One, Color.Black, -MathHelper.PiOver2, Vector2.Zero, 1.0f, SpriteEffects.None, 0f);
                    spriteBatch.DrawString(spriteFont, ((TimeSpanGpuEnum)timeSpanGpuIndex).ToString(), new Vector2(position.X + xStart - 10, position.Y), timeSpanGpuColors[timeSpanGpuIndex], -MathHelper.PiOver2, Vector2.Zero, 1.0f, SpriteEffects.None, 0f);
                }
            }
            spriteBatch.End();
        }

        public static void SetTimeSpanGpu(TimeSpanGpuEnum timeSpanGpuEnum)
        {
            // Start starts a new frame: every later checkpoint is measured from this timestamp, not
            // from the previous checkpoint.
            if (timeSpanGpuEnum == TimeSpanGpuEnum.Start)
            {
                currentElapsedTicks = 0;
                // Stopwatch ticks are not TimeSpan ticks, but Draw only uses ratios, so the unit
                // cancels out.
                lastElapsedTicks  = Stopwatch.GetTimestamp();
            }
            else
            {
                elapsedTicks[(int)timeSpanGpuEnum] = Stopwatch.GetTimestamp() - lastElapsedTicks;
                currentElapsedTicks += elapsedTicks[(int)timeSpanGpuEnum];
            }
        }
    }
}
