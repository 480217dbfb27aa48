#region File Description
//-----------------------------------------------------------------------------
// Gameplay mechanics for Karate (Avatar) game using the new Avatar models for XNA.
//-----------------------------------------------------------------------------
#endregion
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endregion
namespace AvatarKarateGame
{
    /// <summary>
    /// Draws every power-up in a list as a spinning model, fetching the model for each item's type
    /// from a ModelManager. For each mesh it sets the Projection, View and World parameters of
    /// every effect and then draws the mesh. Camera and view are passed in per call; the only state
    /// carried between calls is the last model fetched.
    /// </summary>
    public sealed class ModelPowerUp
    {
        #region Fields
        private ModelManager modelManager;

        private GraphicsDevice graphicsDevice;

        private Model model;
        #endregion

        #region Methods      
        public ModelPowerUp(ref ModelManager modelManager, ref GraphicsDevice graphicsDevice)
        {
            this.modelManager = modelManager;
            this.graphicsDevice = graphicsDevice;
        }

        /// <summary>
        /// Draws all power-ups.
        /// </summary>
        public void Draw(GameTime gameTime, ref List<PowerUp> powerUpList, ref Camera camera, ref Matrix view)
        {
            Vector3 position = Vector3.Zero;
            float rotation = 0;

            for (int i = 0; i < powerUpList.Count; i++)
            {
                // One full turn every 5000 ms, with each type shifted a quarter turn per enum
                // value so types spin out of phase; at 2500 ms a type of value 1 sits at 0.75 of a
                // turn, 1.5π radians.
                rotation = (float)(gameTime.TotalGameTime.TotalMilliseconds / 5000.0f + (int)powerUpList[i].PowerUpType / 4.0f) * MathHelper.TwoPi;
                position = powerUpList[i].Position;

                switch (powerUpList[i].PowerUpType)
                {
                    case PowerUp.PowerUpTypeEnum.Health:
                        {
                            modelManager.GetModel("Powerup_Health", out model);
                            break;
                        }
                    case PowerUp.PowerUpTypeEnum.Damage:
                        {
                            modelManager.GetModel("Powerup_Damage", out model);
                            break;
                        }
                    case PowerUp.PowerUpTypeEnum.Speed:
                        {
                            modelManager.GetModel("Powerup_Speed", out model);
                            break;
                        }
                }

                // Each effect of each mesh must expose parameters named Projection, View and
                // World.
                for (int j = 0; j < model.Meshes.Count; j++)
                {
                    for (int k = 0; k < model.Meshes[j].Effects.Count; k++)
                    {
                        model.Meshes[j].Effects[k].Parameters["Projection"].SetValue(camera.Projection);
                        model.Meshes[j].Effects[k].Parameters["View"].SetValue(view);

                        // With XNA's row-vector order the leftmost factor acts first: the model is
                        // shifted by a fixed offset, rotated about Y around the shifted origin,
                        // scaled by 3, transformed by the camera's World matrix and finally moved
                        // to the power-up position.
                        model.Meshes[j].Effects[k].Parameters["World"].SetValue(Matrix.CreateTranslation(new Vector3(-8.57465f, 0, -0.590551f)) * Matrix.CreateRotationY(rotation) * Matrix.CreateScale(3.0f) * camera.World * Matrix.CreateTranslation(position));
                    }

                    model.Meshes[j].Draw();
                }
            }
        }
        #endregion
    }
}
