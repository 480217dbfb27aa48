/*
 * Shows a half-transparent text console across the top of the screen that the tilde key toggles,
 * and runs typed commands. Each Update compares this frame's keyboard state with the last frame's
 * to find new presses. It edits an input buffer at a cursor position, maps keys to characters
 * through keyMap, and walks command history. On Enter, the first word picks a handler registered
 * with BindCommandHandler, which receives the rest of the line as arguments. Draw paints the
 * background quad, then the prompt line, then up to numberOfLines messages above it with the
 * newest lowest. LoadContent must run before Update or Draw, because it builds the font metrics,
 * geometry and key map they use.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace UtilityLib
{
    public class DebugConsole : DrawableGameComponent
    {
		/// <summary>
		/// args holds the text after the command word, either as one string or split by the
		/// separators the handler was bound with.
		/// </summary>
		public delegate void ConsoleCommandHandler (GameTime time, string[] args);
		
		enum KeyModifier
		{
			None, Shift, Alt
		}
		
		/// <summary>
		/// Pairs a handler with its separators; an empty separator array means the handler gets the
		/// whole remainder as a single argument.
		/// </summary>
		sealed class ConsoleCommandHandlerInfo
		{
			public ConsoleCommandHandler Handler;
			public char[] ArgumentSeparators;
			public ConsoleCommandHandlerInfo(ConsoleCommandHandler handler, char[] separators)
			{
				Handler = handler;
				ArgumentSeparators = separators;
			}
		}
		
		#region Fields
		
		SpriteBatch spriteBatch;
		SpriteFont spriteFont;
		GraphicsDevice graphicsDevice;
		Color textColor = Color.White;
		Color backgroundColor = Color.Black;
		StringBuilder currentInputText = new StringBuilder();
		KeyboardState currentKeyboardState;
		KeyboardState previousKeyboardState;
		List<string> consoleMessages = new List<string>();
		List<string> commandHistory = new List<string>();
		/// <summary>
		/// Sets both the console height in text lines and the most messages drawn at once.
		/// </summary>
		int numberOfLines = 10;
		bool showConsole = false;
		int viewPortWidth;
		int viewPortHeight;
		BasicEffect basicEffect;
		VertexDeclaration vertexDeclaration;
		Vector3[] vertices;
		float lineHeight;
		float promptsize;
		Vector2 promptPosition;
		float consoleHeight;
		int cursorTimer;
		bool showCursor;
		Vector2 cursorPosition;
		Vector2 textPosition;
		/// <summary>
		/// Index of the message drawn lowest, just above the prompt; PrintToConsole moves it to the
		/// newest message.
		/// </summary>
		int currentLine;
		int lineSpacing = 1;
		/// <summary>
		/// Insertion point in currentInputText, kept between 0 and its Length.
		/// </summary>
		int currentInputPosition;
		bool blend;
		string commandPrompt = "# ";
		string cusorSymbol = "|";
		/// <summary>
		/// Entry the next Up press loads into the input line.
		/// </summary>
		int historyIndex = 0;
		char singleChar;
		KeyModifier keyModifier;
		/// <summary>
		/// Two triangles, 0-1-2 and 2-3-0, covering the four corners in vertices.
		/// </summary>
		short[] indices = new short[] { 0, 1, 2, 2, 3, 0 };
		/// <summary>
		/// Milliseconds between cursor visibility flips.
		/// </summary>
		int cursorBlinkRate = 500;
		string commandInput;
		string[] command;
		string[] args;
		/// <summary>
		/// Indexed by digit value, so Shift+1 gives numMods[1], '!', and Shift+0 gives '='.
		/// </summary>
		char[] numMods = new char[] { '=', '!', '"', ' ', '$', '%', '&', '/', '(', ')' };
		/// <summary>
		/// Alt with 7, 8, 9 and 0 gives these in that order.
		/// </summary>
		char[] numAltMods = new char[] { '{', '[', ']', '}' };
		/// <summary>
		/// Key to modifier to character; a missing key or modifier means the press types nothing.
		/// </summary>
		Dictionary<Keys, Dictionary<KeyModifier, char>> keyMap;
		Dictionary<string, ConsoleCommandHandlerInfo> commandHandlers;
		
		#endregion
		
        /// <summary>
        /// Constructs a Debug Console
        /// </summary>
        /// <param name="game">A XNA Game object</param>
        public DebugConsole(Game game) : base(game)
        {
			commandHandlers = new Dictionary<string, ConsoleCommandHandlerInfo>();
			BindCommandHandler("help", (time, args) =>
			{
				if (commandHandlers != null)
				{
					foreach (string c in commandHandlers.Keys)
					{
						PrintToConsole(c);
					}
				}
			});
			BindCommandHandler("history", (time, args) => ShowCommandHistory());
			BindCommandHandler("clear", (time, args) => ClearConsole());
			BindCommandHandler("quit", (time, args) => game.Exit());
			
			// One above the frame rate counter's order, so the console draws after it and covers
			// it.
			DrawOrder = Utility.FrameRateCounter.DrawOrder + 1;
		}
		
		protected override void LoadContent()
        {
			spriteBatch = new SpriteBatch(GraphicsDevice);
			graphicsDevice = GraphicsDevice;
			viewPortWidth = Game.GraphicsDevice.Viewport.Width;
			viewPortHeight = Game.GraphicsDevice.Viewport.Height;
			spriteFont = Utility.Game.Content.Load<SpriteFont>(Utility.FontFile);
			lineHeight = spriteFont.MeasureString("0").Y;
			promptsize = spriteFont.MeasureString(commandPrompt).X;
			basicEffect = new BasicEffect(graphicsDevice, null);
			vertexDeclaration = new VertexDeclaration(graphicsDevice, new VertexElement[]
			{
				new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0)
			});
			// For example, a line height of 20 with spacing 1 and 10 lines gives a 200-pixel
			// console.
			consoleHeight = lineHeight * lineSpacing * numberOfLines;
			vertices = new Vector3[]
			// top-left, top-right, bottom-right and bottom-left
			{
				new Vector3(0.0f, 0.0f, 0.0f),
				new Vector3(viewPortWidth, 0.0f, 0.0f),
				new Vector3(viewPortWidth, consoleHeight, 0.0f),
				new Vector3(0.0f, consoleHeight, 0.0f)
			};
			// The prompt sits on the bottom line: with the numbers above, Y = 200 - 20 - 1 = 179.
			promptPosition = new Vector2(0, consoleHeight - lineHeight - lineSpacing);
			textPosition = promptPosition;
			// Input text starts 5 pixels past the prompt; the cursor X set next is recomputed in
			// DrawInputText.
			textPosition.X += (promptsize + 5);
			cursorPosition = new Vector2(promptsize + 10, promptPosition.Y);
			// keyMap has to exist before Update, since GetCharacter reads it for every new key
			// press.
			CreateXboxKeyMap();
		}
		
		protected override void UnloadContent() { }
		
		#region Keyboard
		
		/// <summary>
		/// Digits type themselves, punctuation with Shift and brackets with Alt; letters type
		/// lowercase, uppercase with Shift, and Alt+Q gives '@'.
		/// </summary>
		private void CreateWindowsKeyMap()
		{
			keyMap = new Dictionary<Keys, Dictionary<KeyModifier, char>>();
			keyMap[Keys.Space] = new Dictionary<KeyModifier, char>();
			keyMap[Keys.Space][KeyModifier.None] = ' ';
			// The XNA Keys values for digit and letter keys equal their ASCII codes, so (Keys)'0'
			// is the 0 key.
			for (char c = '0'; c <= '9'; c++)
			{
				keyMap[(Keys)c] = new Dictionary<KeyModifier, char>();
				keyMap[(Keys)c][KeyModifier.None] = c;
				keyMap[(Keys)c][KeyModifier.Shift] = numMods[c - '0'];
				switch (c)
				{
					case '7':
						keyMap[(Keys)c][KeyModifier.Alt] = numAltMods[0];
						break;
					case '8':
						keyMap[(Keys)c][KeyModifier.Alt] = numAltMods[1];
						break;
					case '9':
						keyMap[(Keys)c][KeyModifier.Alt] = numAltMods[2];
						break;
					case '0':
						keyMap[(Keys)c][KeyModifier.Alt] = numAltMods[3];
						break;
				}
			}
			for (char c = 'A'; c <= 'Z'; c++)
			{
				keyMap[(Keys)c] = new Dictionary<KeyModifier, char>();
				// Adding 32 turns an uppercase ASCII letter into lowercase, e.g. 'A' (65) becomes
				// 'a' (97).
				keyMap[(Keys)c][KeyModifier.None] = (char)(c + 32);
				keyMap[(Keys)c][KeyModifier.Shift] = c;
				if (c == 'Q')
				{
					keyMap[(Keys)c][KeyModifier.Alt] = '@';
				}
			}
			keyMap[Keys.OemBackslash] = new Dictionary<KeyModifier, char>();
			keyMap[Keys.OemBackslash][KeyModifier.None] = '<';
			keyMap[Keys.OemBackslash][KeyModifier.Shift] = '>';
			keyMap[Keys.OemBackslash][KeyModifier.Alt] = '|';
			keyMap[Keys.OemOpenBrackets] = new Dictionary<KeyModifier, char>();
			keyMap[Keys.OemOpenBrackets][KeyModifier.Shift] = '?';
			keyMap[Keys.OemOpenBrackets][KeyModifier.Alt] = '\\';
			keyMap[Keys.OemComma] = new Dictionary<KeyModifier,char>();
			keyMap[Keys.OemComma][KeyModifier.None] = ',';
			keyMap[Keys.OemComma][KeyModifier.Shift] = ';';
			keyMap[Keys.OemPeriod] = new Dictionary<KeyModifier,char>();
			keyMap[Keys.OemPeriod][KeyModifier.None] = '.';
			keyMap[Keys.OemPeriod][KeyModifier.Shift] = ':';
			keyMap[Keys.OemQuestion] = new Dictionary<KeyModifier,char>();
			keyMap[Keys.OemQuestion][KeyModifier.None] = '#';
			keyMap[Keys.OemQuestion][KeyModifier.Shift] = '\'';
			keyMap[Keys.OemMinus] = new Dictionary<KeyModifier,char>();
			keyMap[Keys.OemMinus][KeyModifier.None] = '-';
			keyMap[Keys.OemMinus][KeyModifier.Shift] = '_';
			keyMap[Keys.OemPlus] = new Dictionary<KeyModifier, char>();
			keyMap[Keys.OemPlus][KeyModifier.None] = '+';
			keyMap[Keys.OemPlus][KeyModifier.Shift] = '*';
		}
		
		/// <summary>
		/// Same digit and letter rules as CreateWindowsKeyMap, but with Y and Z swapped and a
		/// different set of Oem keys bound.
		/// </summary>
		private void CreateXboxKeyMap()
		{
			keyMap = new Dictionary<Keys, Dictionary<KeyModifier, char>>();
			keyMap[Keys.Space] = new Dictionary<KeyModifier, char>();
			keyMap[Keys.Space][KeyModifier.None] = ' ';
			for (char c = '0'; c <= '9'; c++)
			{
				keyMap[(Keys)c] = new Dictionary<KeyModifier, char>();
				keyMap[(Keys)c][KeyModifier.None] = c;
				keyMap[(Keys)c][KeyModifier.Shift] = numMods[c - '0'];
				switch (c)
				{
					case '7':
						keyMap[(Keys)c][KeyModifier.Alt] = numAltMods[0];
						break;
					case '8':
						keyMap[(Keys)c][KeyModifier.Alt] = numAltMods[1];
						break;
					case '9':
						keyMap[(Keys)c][KeyModifier.Alt] = numAltMods[2];
						break;
					case '0':
						keyMap[(Keys)c][KeyModifier.Alt] = numAltMods[3];
						break;
				}
			}
			for (char c = 'A'; c <= 'Z'; c++)
			{
				keyMap[(Keys)c] = new Dictionary<KeyModifier, char>();
				keyMap[(Keys)c][KeyModifier.None] = (char)(c + 32);
				keyMap[(Keys)c][KeyModifier.Shift] = c;
				if (c == 'Q')
				{
					keyMap[(Keys)c][KeyModifier.Alt] = '@';
				}
				// The Z key types y and the Y key types z, overriding the entries set above.
				if (c == 'Z')
				{
					keyMap[(Keys)c][KeyModifier.None] = 'y';
					keyMap[(Keys)c][KeyModifier.Shift] = 'Y';
				}
				if (c == 'Y')
				{
					keyMap[(Keys)c][KeyModifier.None] = 'z';
					keyMap[(Keys)c][KeyModifier.Shift] = 'Z';
				}
			}
			keyMap[Keys.OemPipe] = new Dictionary<KeyModifier, char>();
			keyMap[Keys.OemPipe][KeyModifier.None] = '<';
			keyMap[Keys.OemPipe][KeyModifier.Shift] = '>';
			keyMap[Keys.OemPipe][KeyModifier.Alt] = '|';
			keyMap[Keys.OemCloseBrackets] = new Dictionary<KeyModifier, char>();
			keyMap[Keys.OemCloseBrackets][KeyModifier.None] = '+';
			keyMap[Keys.OemCloseBrackets][KeyModifier.Shift] = '*';
			keyMap[Keys.OemComma] = new Dictionary<KeyModifier, char>();
			keyMap[Keys.OemComma][KeyModifier.None] = ',';
			keyMap[Keys.OemComma][KeyModifier.Shift] = ';';
			keyMap[Keys.OemPeriod] = new Dictionary<KeyModifier, char>();
			keyMap[Keys.OemPeriod][KeyModifier.None] = '.';
			keyMap[Keys.OemPeriod][KeyModifier.Shift] = ':';
			keyMap[Keys.OemQuestion] = new Dictionary<KeyModifier, char>();
			keyMap[Keys.OemQuestion][KeyModifier.None] = '-';
			keyMap[Keys.OemQuestion][KeyModifier.Shift] = '_';
			keyMap[Keys.OemMinus] = new Dictionary<KeyModifier, char>();
			keyMap[Keys.OemMinus][KeyModifier.Shift] = '?';
			keyMap[Keys.OemMinus][KeyModifier.Alt] = '\\';
		}
		
		/// <summary>
		/// Returns false and leaves character unchanged for keys with no entry, such as arrows and
		/// Shift, or with no entry for the given modifier.
		/// </summary>
		private bool GetCharacter(Keys key, KeyModifier mod, ref char character)
		{
			if (!keyMap.ContainsKey(key))
			{
				return false;
			}
			if (!keyMap[key].ContainsKey(mod))
			{
				return false;
			}
			character = keyMap[key][mod];
			return true;
		}
		
		#endregion
		
		/// <summary>
		/// Binding a name again replaces the earlier handler, which is how built-ins can be
		/// overridden.
		/// </summary>
		public void BindCommandHandler(string command, ConsoleCommandHandler handler, params char[] argumentSeparators)
		{
			commandHandlers[command] = new ConsoleCommandHandlerInfo(handler, argumentSeparators);
		}
		
		public void PrintToConsole(string text)
		{
			consoleMessages.Add(text);
			// Moving currentLine to the newest message scrolls the view so it shows at the bottom.
			currentLine = consoleMessages.Count - 1;
		}
		
		private void ShowCommandHistory()
		{
			for (int i = 0; i < commandHistory.Count; i++)
			{
				PrintToConsole(i + ": " + commandHistory[i]);
			}
		}
		
		/// <summary>
		/// Clears the input, raises a negative historyIndex to 0, loads that entry if in range,
		/// otherwise leaves the line empty, and puts the cursor at the end.
		/// </summary>
		private void GetCommandFromHistory()
		{
			currentInputText.Remove(0, currentInputText.Length);
			if (historyIndex < 0)
			{
				historyIndex = 0;
			}
			if (commandHistory.Count > 0 && historyIndex < commandHistory.Count)
			{
				currentInputText.Insert(0, commandHistory[historyIndex]);
			}
			currentInputPosition = currentInputText.Length;
		}
		
		private void ClearConsole()
		{
			consoleMessages.Clear();
		}
		
		private bool IsNewKeyPress (Keys key)
		{
			return (currentKeyboardState.IsKeyDown(key) && previousKeyboardState.IsKeyUp(key));
		}
		
		private void ProcessEnterKey (GameTime gameTime)
		{
			currentInputPosition = 0;
			// Reset before the empty check, so even an empty Enter returns Up to the newest entry.
			historyIndex = commandHistory.Count - 1;
			if (currentInputText.Length == 0)
			{
				return;
			}
			commandInput = currentInputText.ToString();
			// The first word is the command; a leading space makes it empty, matching no handler
			// unless one is bound to the empty string.
			command = commandInput.Split(new char[]{' ', '\t'});
			if (command.Length == 0)
			{
				return;
			}
			commandHistory.Add(commandInput);
			// historyIndex was Count-1 before the Add, so the increment points it at the command
			// just added and Up recalls it first.
			historyIndex++;
			PrintToConsole(commandInput);
			// Strips the command word and one separator: "echo a b" leaves "a b", and "help" alone
			// leaves "".
			commandInput = commandInput.Remove(0, command[0].Length + (command.Length > 1 ? 1 : 0));
			currentInputText.Remove(0, currentInputText.Length);
			if (commandHandlers != null && commandHandlers.ContainsKey(command[0]))
			{
				args = new string[]{ commandInput };
				if (commandHandlers[command[0]].ArgumentSeparators.Length > 0)
				{
					// A handler bound with ',' receives "x,y" as ["x", "y"].
					args = commandInput.Split(commandHandlers[command[0]].ArgumentSeparators);
				}
				commandHandlers[command[0]].Handler(gameTime, args);
			}
			else
			{
				PrintToConsole(string.Format("unknown command: '{0}'", command[0]));
			}
			Array.Clear(command, 0, command.Length);
		}
		
        /// <summary>
        /// The console get key presses etc during Update and proccesses
        /// commands as required.
        /// </summary>
        /// <param name="gameTime">A XNA GameTime object</param>
        public override void Update(GameTime gameTime)
        {
			currentKeyboardState = Keyboard.GetState();
			if (IsNewKeyPress(Keys.OemTilde)&& previousKeyboardState[Keys.OemTilde] == KeyState.Up)
			{
				showConsole = !showConsole;
			}
			if (showConsole == true)
			{
				// Elapsed milliseconds pile up until they pass cursorBlinkRate, then the cursor
				// flips and the count restarts.
				cursorTimer += gameTime.ElapsedGameTime.Milliseconds;
				if (cursorTimer > cursorBlinkRate)
				{
					showCursor = !showCursor;
					cursorTimer = 0;
				}
				// Only keys that were up last frame act, so holding a key never repeats it.
				foreach (Keys key in currentKeyboardState.GetPressedKeys())
				{
					if (previousKeyboardState[key] == KeyState.Up)
					{
						if (key == Keys.Back)
						{
							if (currentInputPosition > 0)
							{
								currentInputText.Remove(currentInputPosition - 1, 1);
							}
							// Clamp keeps the position at 0 when Backspace is pressed at the
							// start.
							currentInputPosition = (int)MathHelper.Clamp(currentInputPosition - 1, 0, currentInputText.Length);
						}
						else if (key == Keys.Enter)
						{
							ProcessEnterKey(gameTime);
						}
						else
						{
							// Shift wins when Shift and Alt are held together.
							if (currentKeyboardState[Keys.LeftShift] == KeyState.Down || currentKeyboardState[Keys.RightShift] == KeyState.Down)
							{
								keyModifier = KeyModifier.Shift;
							}
							else if (currentKeyboardState[Keys.LeftAlt] == KeyState.Down || currentKeyboardState[Keys.RightAlt] == KeyState.Down)
							{
								keyModifier = KeyModifier.Alt;
							}
							else
							{
								keyModifier = KeyModifier.None;
							}
							if (key == Keys.Left)
							{
								if (currentInputPosition > 0)
								{
									currentInputPosition--;
								}
							}
							if (key == Keys.Right)
							{
								if (currentInputPosition < currentInputText.Length)
								{
									currentInputPosition++;
								}
							}
							if (key == Keys.End)
							{
								currentInputPosition = currentInputText.Length;
							}
							if (key == Keys.Home)
							{
								currentInputPosition = 0;
							}
							// With history [a, b] and index 1, Up shows b and leaves 0, then shows
							// a and leaves -1; another Up clamps to 0 and shows a again.
							if (key == Keys.Up)
							{
								GetCommandFromHistory();
								historyIndex--;
							}
							// Continuing that example, Down from -1 sets 1, shows b and leaves 0;
							// going past the newest entry clears the input line.
							if (key == Keys.Down)
							{
								// Up left the index one below the shown entry, so the newer one is
								// two above it.
								historyIndex += 2;
								GetCommandFromHistory();
								historyIndex--;
							}
							// Backspace and Enter were handled above; here keys that are in keyMap
							// insert their character at the cursor.
							if (GetCharacter(key, keyModifier, ref singleChar))
							{
								currentInputText.Insert(currentInputPosition, singleChar);
								currentInputPosition++;
							}
						}
					}
				}
			}
			// Saved even while the console is hidden, so the next frame can tell a new tilde
			// press.
			previousKeyboardState = currentKeyboardState;
		}
		
        /// <summary>
        /// Draws the console window to the display at the end of the frame
        /// </summary>
        /// <param name="gameTime">A XNA GameTime object</param>
        public override void Draw(GameTime gameTime)
        {
			if (showConsole == true)
			{
				DrawBackground();
				spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
				DrawInputText();
				DrawTextMessages();
				spriteBatch.End();
				// Restores the alpha blend setting that DrawBackground saved before forcing blending
				// on, after End, which puts back the state of Begin.
				graphicsDevice.RenderState.AlphaBlendEnable = blend;
			}
		}
		
		/// <summary>
		/// Draws the prompt, the input and the blinking cursor, then leaves textPosition one line
		/// up at the prompt's width for DrawTextMessages.
		/// </summary>
		private void DrawInputText()
		{
			spriteBatch.DrawString(spriteFont, commandPrompt, promptPosition, textColor);
			textPosition.Y = promptPosition.Y;
			string currentInputString = currentInputText.ToString();
			cursorPosition.X = textPosition.X;
			// The cursor X is the text start plus the width of the characters before the insertion
			// point.
			cursorPosition.X += spriteFont.MeasureString(currentInputString.Substring(0, currentInputPosition)).X;
			if (cursorPosition.X >= viewPortWidth - 5)
			{
				// Pulls the cursor back to 5 pixels inside the right edge when long input would
				// push it off screen.
				cursorPosition.X -= (cursorPosition.X - (viewPortWidth - 5));
			}
			spriteBatch.DrawString(spriteFont, currentInputString, textPosition, textColor);
			textPosition.Y -= (lineHeight + lineSpacing);
			textPosition.X = promptsize;
			if (showCursor)
			{
				spriteBatch.DrawString(spriteFont, cusorSymbol, cursorPosition, textColor);
			}
		}
		
		private void DrawTextMessages()
		{
			// Walks from currentLine toward older messages while moving up the screen, stopping
			// after numberOfLines; starting at -1 skips drawing when there are no messages.
			for (int line = (consoleMessages.Count > 0) ? currentLine : -1, linesLeft = numberOfLines; line >= 0 && linesLeft > 0; line--)
			{
				spriteBatch.DrawString(spriteFont, consoleMessages[line], textPosition, textColor);
				textPosition.Y -= (lineHeight + lineSpacing);
				if (--linesLeft <= 0)
				{
					break;
				}
			}
		}
		
		/// <summary>
		/// Draws the four vertices as a quad in screen pixels, tinted backgroundColor at 50% alpha,
		/// and saves the current blend setting in blend.
		/// </summary>
		private void DrawBackground()
		{
			graphicsDevice.VertexDeclaration = vertexDeclaration;
			// Bottom is the viewport height and top is 0, so Y grows downward and vertex
			// coordinates match sprite pixels.
			basicEffect.Projection = Matrix.CreateOrthographicOffCenter(0, viewPortWidth, viewPortHeight, 0, 0, 1);
			basicEffect.DiffuseColor = backgroundColor.ToVector3();
			basicEffect.Alpha = 0.5f;
			// Saves the caller's blend setting so Draw can put it back after the sprite batch.
			blend = graphicsDevice.RenderState.AlphaBlendEnable;
			graphicsDevice.RenderState.AlphaBlendEnable = true;
			graphicsDevice.RenderState.AlphaBlendOperation = BlendFunction.Add;
			graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
			graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
			graphicsDevice.RenderState.SeparateAlphaBlendEnabled = false;
			basicEffect.Begin();
			foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
			{
				pass.Begin();
				graphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, 4, indices, 0, 2);
				pass.End();
			}
			basicEffect.End();
		}
    }
}
