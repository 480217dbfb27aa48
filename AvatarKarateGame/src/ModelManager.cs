/*
 * Loads a fixed list of models from the Model content folder and serves each model and its
 * absolute bone transforms by name. Initialize sizes the arrays and the name-to-index table before
 * base.Initialize, which in XNA calls LoadContent. LoadContent then fills the model, the index and
 * the transforms at the same position for each name.
 */
#region Using Statements
using System.Collections;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace AvatarKarateGame
{
    public class ModelManager : DrawableGameComponent
    {
        #region Variables
        private ContentManager contentManager;

        private int modelAmount;
        public Model[] modelObject;
        public Matrix[][] modelTransforms;
        private Hashtable modelHashtable;

        /// <summary>
        /// These names serve as both asset names and lookup keys; each must be unique, or
        /// Hashtable.Add throws during loading.
        /// </summary>
        private string[] modelNames = new string[]{"Roof_Normal", "Roof_Night_Normal", "Roof_Shadow",
                                                   "Dojo_Normal", "Dojo_Shadow",
                                                   "Play_Normal", "Play_Shadow",
                                                   "Powerup_Health", "Powerup_Speed", "Powerup_Damage",
                                                   "Podium_1", "Podium_2"};
        #endregion

        public ModelManager(Game game, ContentManager contentManager)
            : base(game)
        {
            this.contentManager = contentManager;
        }

        public override void Initialize()
        {
            this.modelAmount = modelNames.Length;
            this.modelObject = new Model[modelAmount];
            this.modelTransforms = new Matrix[modelAmount][];
            this.modelHashtable = new Hashtable(modelAmount * 10, 0.1f);

            base.Initialize();
        }

        protected override void LoadContent()
        {
            for (int i = 0; i < modelNames.Length; i++)
            {
                this.modelObject[i] = contentManager.Load<Model>("Model\\" + modelNames[i]);
                this.modelHashtable.Add(modelNames[i], i);

                this.modelTransforms[i] = new Matrix[this.modelObject[i].Bones.Count];
                // The transforms are computed once at load from the bones' transforms at that
                // time, and the same array is handed to every caller.
                this.modelObject[i].CopyAbsoluteBoneTransformsTo(this.modelTransforms[i]);
            }
        }

        /// <summary>
        /// An unknown name returns false with a null model instead of throwing.
        /// </summary>
        public bool GetModel(string name, out Model model)
        {
            bool retVal = this.modelHashtable.ContainsKey(name);
            if (retVal)
            {
                model = this.modelObject[(int)this.modelHashtable[name]];
            }
            else
            {
                model = null;
            }
            return retVal;
        }

        public bool GetModelTransforms(string name, out Matrix[] transforms)
        {
            bool retVal = this.modelHashtable.ContainsKey(name);
            if (retVal)
            {
                transforms = this.modelTransforms[(int)this.modelHashtable[name]];
            }
            else
            {
                transforms = null;
            }
            return retVal;
        }

        /// <summary>
        /// Unlike the Get methods, this throws for an unknown name, because the missing entry is
        /// null and cannot be unboxed to int.
        /// </summary>
        public int GetModelNumber(string name)
        {
            return (int)this.modelHashtable[name];
        }
    }
}
