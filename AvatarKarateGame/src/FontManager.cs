/*
 * Loads a fixed list of sprite fonts from the Font content folder and lets other code fetch them
 * by name. Initialize sizes the font array and the name-to-index Hashtable. Its final
 * base.Initialize call triggers LoadContent, which fills both in list order, so lookups only work
 * after that.
 */
#region Using Statements
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarKarateGame
{
    public class FontManager : DrawableGameComponent
    {
        ContentManager contentManager;
        int fontAmount;

        public SpriteFont[] fontSprite;

        string[] fontNames = new string[]{"Miramonte_Regular_Small", "Miramonte_Regular_Large", "Miramonte_Bold_Medium", "Miramonte_Bold_Large", 
                                          "Miramonte_Bold_Big", "Karate_large", "Karate_huge", "Controller"};
        Hashtable fontHashtable;

        public FontManager(Game game, ContentManager contentManager, GraphicsDeviceManager graphicsDeviceManager)
            : base(game)
        {
            this.contentManager = contentManager;
        }

        public override void Initialize()
        {
            fontAmount = fontNames.Length;

            fontSprite = new SpriteFont[fontAmount];

            // Capacity is ten times the font count, with the lowest load factor Hashtable accepts.
            fontHashtable = new Hashtable(fontAmount * 10, 0.1f);
            
            base.Initialize();
        }

        protected override void LoadContent()
        {
            for (int fontIndex = 0; fontIndex < fontNames.Length; fontIndex++)
            {
                fontSprite[fontIndex] = contentManager.Load<SpriteFont>("Font\\" + fontNames[fontIndex]);

                // Hashtable.Add throws on a repeated key, so the names in fontNames must be
                // distinct.
                fontHashtable.Add(fontNames[fontIndex], fontIndex);
            }
        }

        // Get font from font name entry
        public bool GetFont(string name, out SpriteFont spriteFont)
        {
            bool success = fontHashtable.ContainsKey(name);

            if (success == true)
            {
                spriteFont = fontSprite[(int)fontHashtable[name]];
            }
            else
            {
                spriteFont = null;
            }

            return success;
        }

        public int GetFontNumber(string name)
        {
            // An unknown name yields null from the Hashtable, and unboxing null to int throws;
            // GetFont is the checked lookup.
            return (int)fontHashtable[name];
        }
    }
    // ---------------------------------------------------------------------
}
