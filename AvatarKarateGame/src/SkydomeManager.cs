/*
 * Loads four skydome assets from the Texture\\Skydome content folder, named after SkydomeEnum
 * values 0 to 3, and hands them out by enum value. Initialize sets the count and the array before
 * base.Initialize, which in XNA triggers LoadContent.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace AvatarKarateGame
{
    public class SkydomeManager : DrawableGameComponent
    {
        #region Variables
        private ContentManager contentManager;

        private int skydomeAmount;
        public Skydome[] SkydomeObject;
        #endregion

        public SkydomeManager(Game game, ContentManager contentManager)
            : base(game)
        {
            this.contentManager = contentManager;
        }

        public override void Initialize()
        {
            this.skydomeAmount = 4;
            this.SkydomeObject = new Skydome[skydomeAmount];

            base.Initialize();
        }

        protected override void LoadContent()
        {
            for (int i = 0; i < skydomeAmount; i++)
            {
                // Value i is cast to SkydomeEnum and its name is used as the asset name, so the
                // array index and the enum value match.
                this.SkydomeObject[i] = contentManager.Load<Skydome>("Texture\\Skydome\\" +
                    ((SkydomeEnum)i).ToString());
            }
        }

        protected override void UnloadContent()
        {

        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        public void GetSkydome(SkydomeEnum skydomeEnum, out Skydome skydome)
        {
            skydome = this.SkydomeObject[(int)skydomeEnum];
        }

        /// <summary>
        /// The enum value itself is the array index, so no lookup is needed.
        /// </summary>
        public int GetSkydomeNumber(SkydomeEnum skydomeEnum)
        {
            return (int)skydomeEnum;
        }
    }
}
