using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace UtilityLib
{
	/// <summary>
	/// A fancy component that provides GC, fps, and memory consumption, 
	/// as well as setting up a faux Safe area for UIControl drawing.
	/// </summary>

	public sealed class FrameRateCounter : DrawableGameComponent
	{
		//Fields
		SpriteBatch spriteBatch;
		SpriteFont spriteFont;
		/// <summary>
		/// Text origin. The GC and memory readouts are drawn 30 and 60 pixels to the right of it.
		/// </summary>
		Vector2 drawPosition = new Vector2(70, 20);
		int lineSpaceing;
		Texture2D safeAreaTexture;
		/// <summary>
		/// An alpha of 20 makes the bands a faint tint over the scene.
		/// </summary>
		Color notActionSafeColor = new Color(255, 100, 100, 20);
		Color notTitleSafeColor = new Color(255, 255, 100, 20);
		int viewPortWidth;
		int viewPortHeight;
		int dx, dy;

		//Fields for fps and memory
		TimeSpan elapsedTime = TimeSpan.Zero;
		/// <summary>
		/// Shown until the first changed reading. After that only the bare number is drawn.
		/// </summary>
		string fps = "FPS: " + 60;
		int frameRate, previosFrameRate;
		int frameCounter = 0;
		TimeSpan oneSecond = TimeSpan.FromSeconds(1);

		// Fields for GC
		WeakReference gcTracker = new WeakReference(new object());
		string garbageCollectorCalls = "GC: " + 0;
		//only show garbage collection if it is 
		//being called outside the methods above
		int gcCalls = 0;

		//Fields for manged memory
		long memoryUsage = 0;
		long previousMemoryUsage = 0;
		string memory = "TM: " + 0;


		public bool showFPS = true;
		public bool showGC = true;
		public bool showMemory = true;
		public bool showSafeArea = true;

		public FrameRateCounter(Game game)
			: base(game)
		{
		}

		protected override void LoadContent()
		{
			spriteFont = Utility.Game.Content.Load<SpriteFont>(Utility.FontFile);
			lineSpaceing = (int)spriteFont.MeasureString("0").Y;
			spriteBatch = new SpriteBatch(Game.GraphicsDevice);

			//Set up safe areas
			safeAreaTexture = new Texture2D(Game.GraphicsDevice, 1, 1, 1,
				TextureUsage.None, SurfaceFormat.Color);
			safeAreaTexture.SetData(new Color[] { Color.White });

			// Read once at load, so a later viewport resize leaves the bands at the old size.
			viewPortWidth = Game.GraphicsDevice.Viewport.Width;
			viewPortHeight = Game.GraphicsDevice.Viewport.Height;
			// A 5% margin per edge; 1280x720 gives dx=64 and dy=36.
			dx = (int)(viewPortWidth * 0.05);
			dy = (int)(viewPortHeight * 0.05);

			//Bind Console Commands to turn off and on features
			Utility.DebugConsole.BindCommandHandler("show_fps", delegate(GameTime time, string[] args)
			{
				showFPS = !showFPS;
			});

			Utility.DebugConsole.BindCommandHandler("show_gc", delegate(GameTime time, string[] args)
			{
				showGC = !showGC;
			});

			Utility.DebugConsole.BindCommandHandler("show_mem", delegate(GameTime time, string[] args)
			{
				showMemory = !showMemory;
			});

			Utility.DebugConsole.BindCommandHandler("show_safearea", delegate(GameTime time, string[] args)
			{
				showSafeArea = !showSafeArea;
			});

		}

		protected override void UnloadContent()
		{
			spriteBatch.Dispose();
			safeAreaTexture.Dispose();
		}

		public override void Update(GameTime gameTime)
		{
			//Calculate the garbage collector
			if (showGC && !gcTracker.IsAlive)
			{
				gcCalls++;
				garbageCollectorCalls = "" + gcCalls;
				gcTracker = new WeakReference(new object());						
			}

			//Calculate the fps
			if (showFPS)
			{
				// Frames are counted in Draw, so this reports draws per window. Subtracting one
				// second instead of resetting carries the leftover time into the next window.
				elapsedTime += gameTime.ElapsedGameTime;

				if (elapsedTime > oneSecond)
				{
					elapsedTime -= oneSecond;
					previosFrameRate = frameRate;
					frameRate = frameCounter;
					frameCounter = 0;
					if (frameRate != previosFrameRate)
					{
						fps = "" + frameRate;
					}
				}
			}

			//Calculate the memory
			if (showMemory)
			{
				previousMemoryUsage = memoryUsage;
				// Passing false avoids forcing a collection, which would itself show up in the GC
				// count. The value is in KB.
				memoryUsage = GC.GetTotalMemory(false) / 1024;
				if (memoryUsage != previousMemoryUsage)
				{
					memory = "" + memoryUsage;
				}
			}
		}

		public override void Draw(GameTime gameTime)
		{
			// Counts even while FPS is hidden. elapsedTime stops then, so the first reading after
			// re-enabling is inflated.
			frameCounter++;
			// SaveState restores the device render states after End, so the game's own drawing is
			// unaffected.
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

			int offset = 0;
			if (showFPS)
			{
				//This is a way of carving out and underline effect to the text, helps it to stand out and blend in.
				spriteBatch.DrawString(spriteFont, fps, new Vector2(drawPosition.X - 1, drawPosition.Y - 1), Color.Black);
				spriteBatch.DrawString(spriteFont, fps, new Vector2(drawPosition.X + 1, drawPosition.Y + 1), Color.Black);
				spriteBatch.DrawString(spriteFont, fps, new Vector2(drawPosition.X + 0, drawPosition.Y + 0), Color.White);
			}

			// The offset advances even when an item is hidden, so each readout keeps its column.
			offset += 30;
			if (showGC)
			{
				spriteBatch.DrawString(spriteFont, garbageCollectorCalls, new Vector2(drawPosition.X - 1 + offset, drawPosition.Y - 1), Color.Black);
				spriteBatch.DrawString(spriteFont, garbageCollectorCalls, new Vector2(drawPosition.X + 1 + offset, drawPosition.Y + 1), Color.Black);
				spriteBatch.DrawString(spriteFont, garbageCollectorCalls, new Vector2(drawPosition.X + 0 + offset, drawPosition.Y + 0), Color.White);
			}

			offset += 30;
			if (showMemory)
			{
				spriteBatch.DrawString(spriteFont, memory, new Vector2(drawPosition.X - 1 + offset, drawPosition.Y - 1), Color.Black);
				spriteBatch.DrawString(spriteFont, memory, new Vector2(drawPosition.X + 1 + offset, drawPosition.Y + 1), Color.Black);
				spriteBatch.DrawString(spriteFont, memory, new Vector2(drawPosition.X + 0 + offset, drawPosition.Y + 0), Color.White);
			}

			//Draw safe areas
			if (showSafeArea)
			{
				//Draw action areas.
				spriteBatch.Draw(safeAreaTexture, new Rectangle(0, 0, viewPortWidth, dy), notActionSafeColor);
                // Outer 5% ring. Top and bottom span the full width; the sides fill only between
                // them, e.g. 720-72=648 tall, so no band overlaps.
                spriteBatch.Draw(safeAreaTexture, new Rectangle(0, viewPortHeight - dy, viewPortWidth, dy), notActionSafeColor);
                spriteBatch.Draw(safeAreaTexture, new Rectangle(0, dy, dx, viewPortHeight - 2 * dy), notActionSafeColor);
                spriteBatch.Draw(safeAreaTexture, new Rectangle(viewPortWidth - dx, dy, dx, viewPortHeight - 2 * dy), notActionSafeColor);

				//Draw title areas.
                spriteBatch.Draw(safeAreaTexture, new Rectangle(dx, dy, viewPortWidth - 2 * dx, dy), notTitleSafeColor);
                // Second ring, 5% to 10% in from each edge. The sides start at 2*dy so they do not
                // overlap the top and bottom strips.
                spriteBatch.Draw(safeAreaTexture, new Rectangle(dx, viewPortHeight - 2 * dy, viewPortWidth - 2 * dx, dy), notTitleSafeColor);
                spriteBatch.Draw(safeAreaTexture, new Rectangle(dx, 2 * dy, dx, viewPortHeight - 4 * dy), notTitleSafeColor);
                spriteBatch.Draw(safeAreaTexture, new Rectangle(viewPortWidth - 2 * dx, 2 * dy, dx, viewPortHeight - 4 * dy), notTitleSafeColor);
			}

			spriteBatch.End();
		}
	}

	/// <summary>
	/// Service wrapper so we don't need to create a static FrameRateCounter.
	/// </summary>

	public class FrameRateCounterService : IFrameRateCounterService
	{
		public FrameRateCounterService(FrameRateCounter FrameRateCounter)
		{
			this.frameRateCounter = FrameRateCounter;
		}

		public FrameRateCounter FrameRateCounter { get { return frameRateCounter; } }

		private FrameRateCounter frameRateCounter;

		/// <summary>
		/// Support implicit conversion to FrameRateCounter.  
		/// So we don't have to type service.FrameRateCounter, just service.
		/// </summary>
		public static implicit operator FrameRateCounter(FrameRateCounterService FrameRateCounterService)
		{
			return FrameRateCounterService.FrameRateCounter;
		}
	}
}
