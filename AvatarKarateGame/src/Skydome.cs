/*
 * Draws a textured sky model by writing the given view, projection and Texture into every effect
 * of each mesh, then drawing the mesh. Model and Texture must be set before Draw, and every effect
 * must expose those three parameters.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarKarateGame
{
    public class Skydome
    {
        public Model Model;
        public Texture Texture;

        public void Draw(Matrix view, Matrix projection)
        {
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.Parameters["View"].SetValue(view);
                    effect.Parameters["Projection"].SetValue(projection);
                    effect.Parameters["Texture"].SetValue(Texture);
                }
                mesh.Draw(SaveStateMode.SaveState);
            }
        }
    }
}
