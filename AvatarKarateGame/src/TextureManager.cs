/*
 * Loads a fixed list of GUI textures from the Texture\\Gui content folder and serves them by name
 * through a name-to-index Hashtable. Initialize allocates the array and the table before
 * base.Initialize, which in XNA runs LoadContent. LoadContent then stores each texture and its
 * index at the same position.
 */
#region Using Statements
using System.Collections;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace AvatarKarateGame
{
    public class TextureManager : DrawableGameComponent
    {
        #region Variables
        private ContentManager contentManager;
        private GraphicsDeviceManager graphicsDeviceManager;
        private GraphicsDevice graphicsDevice;

        private int textureAmount;
        public Texture2D[] texture2D;
        private Hashtable textureHashtable;

        private string[] textureNames = new string[]{"Energy_Bar", "Name_Bar", "Alpha", "Text_Bubble", "Downs", "PowerUps", "Black",
                                                     "Scoreboard", "YouWinYouLose", "Pointlight"};
        #endregion

        public TextureManager(Game game, ContentManager contentManager, GraphicsDeviceManager graphicsDeviceManager)
            : base(game)
        {
            this.contentManager = contentManager;
            this.graphicsDeviceManager = graphicsDeviceManager;
            // The device is read once here, so the stored value is whatever the manager holds when
            // this component is constructed.
            this.graphicsDevice = this.graphicsDeviceManager.GraphicsDevice;
        }

        public override void Initialize()
        {
            this.textureAmount = textureNames.Length;
            this.texture2D = new Texture2D[textureAmount];
            this.textureHashtable = new Hashtable(textureAmount * 10, 0.1f);

            base.Initialize();
        }

        protected override void LoadContent()
        {
            for (int i = 0; i < textureNames.Length; i++)
            {
                this.texture2D[i] = contentManager.Load<Texture2D>("Texture\\Gui\\" + textureNames[i]);
                // Names must be unique, or Hashtable.Add throws while loading.
                this.textureHashtable.Add(textureNames[i], i);
            }
        }

        /// <summary>
        /// An unknown name gives false and a null texture.
        /// </summary>
        public bool GetTexture(string name, out Texture2D texture)
        {
            bool retVal = this.textureHashtable.ContainsKey(name);
            if (retVal)
            {
                texture = this.texture2D[(int)this.textureHashtable[name]];
            }
            else
            {
                texture = null;
            }
            return retVal;
        }

        /// <summary>
        /// Throws for an unknown name, since the missing entry is null and cannot be unboxed to
        /// int.
        /// </summary>
        public int GetTextureNumber(string name)
        {
            return (int)this.textureHashtable[name];
        }
    }
}
