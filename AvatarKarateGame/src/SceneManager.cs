/*
 * Sets up a fighting scene from a SceneEnum: it picks the stage models, world transform, light
 * setting, skydome and fog, and adjusts the camera. Initialize writes the shared Settings values
 * and the ref camera directly, and returns the rest through out parameters.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using UtilityLib;

namespace AvatarKarateGame
{
    class SceneManager
    {
        public SceneManager()
        {
        }

        /// <summary>
        /// Defaults are set first: fog off, empty model names, identity transform and
        /// BasicEffectDefaultLights, which is what an unlisted scene ends up with.
        /// </summary>
        public void Initialize(SceneEnum sceneEnum, ref Camera camera, out String modelNormalName, out String modelShadowName, out Matrix transformation, out LightSettingEnum lightSettingEnum)
        {
            modelNormalName = "";
            modelShadowName = "";
            Matrix scaleMatrix = Matrix.Identity;
            Matrix rotationMatrix = Matrix.Identity;
            Matrix positionMatrix = Matrix.Identity;
            // Reset on every call, so fog stays on only for City_Lights.
            Settings.WithFog = false;
            
            lightSettingEnum = LightSettingEnum.BasicEffectDefaultLights;

            switch (sceneEnum)
            {
                case SceneEnum.Urban_City:
                    {
                        scaleMatrix = Matrix.CreateScale(1);
                        // Rotates -90° about X, then 180° about Y; both roof scenes share this
                        // rotation and position.
                        rotationMatrix = Matrix.CreateRotationX(-MathHelper.PiOver2) * Matrix.CreateRotationY((float)Math.PI);
                        positionMatrix = Matrix.CreateTranslation(new Vector3(300, 0.0f, 400));
                        Settings.Skydome = SkydomeEnum.Dubai_Morning;

                        camera.NearPlane = 100;
                        camera.RotationFactor = 0.002f;
                        // Called after NearPlane changes so that the projection uses the new
                        // value.
                        camera.SetProjection();
                        lightSettingEnum = LightSettingEnum.Roof_at_Daytime;
                        modelNormalName = "Roof_Normal";
                        modelShadowName = "Roof_Shadow"; 
                        break;
                    }
                case SceneEnum.City_Lights:
                    {
                        scaleMatrix = Matrix.CreateScale(1);
                        rotationMatrix = Matrix.CreateRotationX(-MathHelper.PiOver2) * Matrix.CreateRotationY((float)Math.PI);
                        positionMatrix = Matrix.CreateTranslation(new Vector3(300, 0.0f, 400));
                        Settings.Skydome = SkydomeEnum.Dubai_Night;
                        Settings.WithFog = true;

                        camera.NearPlane = 100;
                        camera.RotationFactor = 0.002f;
                        camera.SetProjection();
                        lightSettingEnum = LightSettingEnum.Roof_by_Night;
                        modelNormalName = "Roof_Night_Normal";
                        // The night roof reuses the daytime shadow model.
                        modelShadowName = "Roof_Shadow";  
                        break;
                    }
                case SceneEnum.Ancient_Dojo:
                    {
                        scaleMatrix = Matrix.CreateScale(1);
                        rotationMatrix = Matrix.CreateRotationX(-MathHelper.PiOver2);
                        // Rotated about X only and placed at (90, -2, -220); its NearPlane is 180,
                        // and its RotationFactor is ten times smaller than in the other scenes.
                        positionMatrix = Matrix.CreateTranslation(new Vector3(90, -2, -220));
                        Settings.Skydome = SkydomeEnum.Forest_Dark;

                        camera.NearPlane = 180;
                        // Only this scene sets DistanceOffset, so the other scenes keep whatever
                        // value the camera already holds.
                        camera.DistanceOffset = 20;
                        camera.RotationFactor = 0.0002f;
                        camera.SetProjection();
                        lightSettingEnum = LightSettingEnum.Dojo;
                        modelNormalName = "Dojo_Normal";
                        modelShadowName = "Dojo_Shadow"; 
                        break;
                    }
                case SceneEnum.Playground:
                    {
                        scaleMatrix = Matrix.CreateScale(1);
                        rotationMatrix = Matrix.CreateRotationX(-MathHelper.PiOver2);
                        positionMatrix = Matrix.CreateTranslation(new Vector3(-160, 0.0f, 150));
                        Settings.Skydome = SkydomeEnum.Sunset;
                        camera.NearPlane = 100;
                        camera.RotationFactor = 0.002f;
                        camera.SetProjection();
                        lightSettingEnum = LightSettingEnum.Playground;

                        modelNormalName = "Play_Normal";
                        modelShadowName = "Play_Shadow";
                        break;
                    }
            }
            // With XNA's row-vector matrices, the product applies scale, then rotation, then
            // translation; Playground, for example, is rotated -90° about X and then moved to
            // (-160, 0, 150).
            transformation = scaleMatrix * rotationMatrix * positionMatrix;
        }
    }
}
