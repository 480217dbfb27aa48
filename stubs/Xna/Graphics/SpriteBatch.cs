// Stand-in for XNA Framework 3.1: SpriteBatch records what it draws into the frame's screen log; SpriteFont measures with a fixed glyph size.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// What the screen shows: SpriteBatch adds one line per DrawString (<c>text "…" at (x, y)</c>, position rounded)
    /// and per Draw of a texture (<c>texture &lt;name&gt;</c>), in draw order. GraphicsDevice.Present() prints the
    /// frame's lines under <c>--- frame N ---</c> when they differ from the last printed list, which Current holds.
    /// Loading screens draw and present from a second thread, hence the lock.
    /// </summary>
    internal static class ScreenLog
    {
        static readonly object sync = new object();
        static List<string> pending = new List<string>();

        /// <summary>
        /// The last presented list.
        /// </summary>
        public static List<string> Current = new List<string>();

        internal static void Record(string line)
        {
            lock (sync)
                pending.Add(line);
        }

        internal static void Present()
        {
            lock (sync)
            {
                List<string> frame = pending;
                pending = new List<string>();
                if (!frame.SequenceEqual(Current))
                {
                    Current = frame;
                    HostOutput.WriteLine("--- frame " + HostOutput.Frame + " ---");
                    foreach (string line in frame)
                        HostOutput.WriteLine(line);
                }
            }
        }

        public static void ResetHost()
        {
            lock (sync)
            {
                pending = new List<string>();
                Current = new List<string>();
            }
        }
    }

    public class SpriteBatch : GraphicsResource
    {
        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
        }

        #region Begin, End
        public void Begin()
        {
        }

        public void Begin(SpriteBlendMode blendMode)
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void End()
        {
        }
        #endregion

        #region Draw
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            RecordTexture(texture);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            RecordTexture(texture);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            RecordTexture(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            RecordTexture(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            RecordTexture(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            RecordTexture(texture);
        }
        #endregion

        #region DrawString
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            RecordText(spriteFont, text, position);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            RecordText(spriteFont, text, position);
        }
        #endregion

        #region Screen log
        static void RecordTexture(Texture2D texture)
        {
            ScreenLog.Record("texture " + texture.LogName);
        }

        static void RecordText(SpriteFont spriteFont, string text, Vector2 position)
        {
            ScreenLog.Record("text \"" + text.Replace("\r", "\\r").Replace("\n", "\\n") + "\" at (" + Round(position.X) + ", " + Round(position.Y) + ")");
        }

        static string Round(float value)
        {
            if (float.IsNaN(value) || float.IsInfinity(value))
                return value.ToString(CultureInfo.InvariantCulture);
            return ((long)Math.Round(value, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture);
        }
        #endregion
    }

    /// <summary>
    /// Every glyph is GlyphWidth wide; a line is LineSpacing high.
    /// </summary>
    public sealed class SpriteFont
    {
        internal const int GlyphWidth = 16;
        internal const int DefaultLineSpacing = 32;

        internal SpriteFont(string assetName)
        {
            LineSpacing = DefaultLineSpacing;
        }

        public int LineSpacing { get; set; }

        /// <summary>
        /// Width of the longest line ('\n' separates lines, '\r' is skipped), height LineSpacing per line.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            if (text.Length == 0)
                return Vector2.Zero;
            string[] lines = text.Replace("\r", "").Split('\n');
            float width = 0;
            foreach (string line in lines)
                width = Math.Max(width, line.Length * GlyphWidth);
            return new Vector2(width, lines.Length * LineSpacing);
        }
    }
}
