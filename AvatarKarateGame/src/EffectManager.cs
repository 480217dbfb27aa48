/*
 * Loads a fixed list of shader effects once and lets other code fetch them by name. Initialize
 * sizes the effect array and a name-to-index Hashtable. The base Initialize of a
 * DrawableGameComponent calls LoadContent, so this storage exists before LoadContent loads each
 * asset from the Effect folder into slot i and records its name against i.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections;

namespace AvatarKarateGame
{
    public class EffectManager : Microsoft.Xna.Framework.DrawableGameComponent
    {
        private ContentManager contentManager;
        private int effectAmount;

        public Effect[] effectShader;
        public Hashtable effectHashtable;

        

        string[] effectNames = new string[]
        {             
            "BasicEffectWithShadow",
            "BloomCombine",
            "BloomExtract",
            "GaussianBlur",
            "Depth",
            "Blur",
            "Skydome",
            "Stereo",
            "AlphaQuad"
        }; 

        public EffectManager(Game game, ContentManager contentManager)
            : base(game)
        {
            this.contentManager = contentManager;
            
        }//EffectManager

        public override void Initialize()
        {
            effectAmount = effectNames.Length;
            effectShader = new Effect[effectAmount];
            // Capacity is ten slots per effect, 90 for nine names, and 0.1 is the lowest load
            // factor Hashtable accepts.
            effectHashtable = new Hashtable(effectAmount * 10, 0.1f);
            
            base.Initialize();
        }

        protected override void LoadContent()
        {
            for (int i = 0; i < effectNames.Length; ++i)
            {
                effectShader[i] = contentManager.Load<Effect>("Effect\\" + effectNames[i]);
                // Hashtable.Add throws on a repeated key, so every name in effectNames must be
                // distinct.
                effectHashtable.Add(effectNames[i], i);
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

        /// <summary>
        /// Returns false with a null effect for an unknown name instead of throwing.
        /// </summary>
        public bool GetEffect(string name, out Effect effect)
        {
            bool nameFound = effectHashtable.ContainsKey(name);

            if (nameFound)
                effect = effectShader[(int)effectHashtable[name]];
            else
                effect = null;

            return nameFound;
        }

        /// <summary>
        /// For an unknown name the indexer returns null and the unboxing cast then throws, so
        /// callers must pass a name that was loaded.
        /// </summary>
        public int GetEffectNumber (string name)
        {
            return (int)effectHashtable[name];
        }


    }
}
