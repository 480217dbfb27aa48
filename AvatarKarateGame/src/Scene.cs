/*
 * Renders the karate game's 3D arena each frame: the current scene model and its transparent
 * parts, power-ups, a podium after game over, avatars, particles and two kinds of shadow. The
 * constructor prepares the effects of four scene models up front. Update only re-points the shared
 * fields (model names, scene transform, light setting) when Settings.Scene changes, and raises
 * isInitial. Draw first refreshes the light's depth map when needed. It then renders either one
 * view straight to the back buffer or two eye views into render targets that an anaglyph effect
 * merges. The depth texture from the shadow pass feeds both the scene effects and the
 * contact-shadow model, so it has to be built before either of them is drawn.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using UtilityLib;

namespace AvatarKarateGame
{
    /// <summary>
    /// Keeps references to the game's shared managers, camera and light, and owns the shadow,
    /// power-up, quad, shape and stereo resources it creates itself.
    /// </summary>
    class Scene
    {
        RenderTarget2D menuScreenRenderTarget;
        SceneManager sceneManager;
        ModelManager modelManager;
        SkydomeManager skydomeManager;
        EffectManager effectManager;
        TextureManager textureManager;
        VideoManager videoManager;
        Particle.ParticleSystem[] particleSystem;
        QuadRenderer quadRenderer;
        ModelPowerUp modelPowerUp;
        GraphicsDevice graphicsDevice;
        GraphicsDeviceManager graphicsDeviceManager;
        Camera camera;
        LightSource lightSource;
        /// <summary>
        /// Placement of the current scene model, filled by sceneManager.Initialize; every mesh
        /// world matrix applies it after the bone transform and before camera.World.
        /// </summary>
        Matrix sceneTransformation;
        LightScene lightScene;
        Shadow shadow;
        RenderTarget2D renderTarget2DStereoLeft;
        RenderTarget2D renderTarget2DStereoRight;
        SpriteBatch spriteBatch;
        Effect effectStereo;
        Effect effectAlpha;
        Shape shape;

        /// <summary>
        /// Lift and enlargement applied to the contact-shadow model in drawShadowSingleEye, so it
        /// sits just above the surfaces it darkens.
        /// </summary>
        float shadowTranslationY = 0.2f;
        float shadowScale = 1.003f;
        /// <summary>
        /// True on the first Draw and on the first Draw after a scene change; Draw clears it at its
        /// end, so the shadow map and the glass-type flags are refreshed exactly once then.
        /// </summary>
        bool isInitial = true;
        /// <summary>
        /// Set through the out parameters of sceneManager.Initialize; they choose which models the
        /// draw methods fetch from modelManager.
        /// </summary>
        string modelNormalName = "";
        string modelShadowName = "";
        /// <summary>
        /// Used as an index into lightScene.lightSettings by initializeScene.
        /// </summary>
        LightSettingEnum lightSettingEnum = LightSettingEnum.BasicEffectDefaultLights;
        /// <summary>
        /// Captured when the Scene is built, so Update reacts only to later changes of
        /// Settings.Scene.
        /// </summary>
        SceneEnum previousScene = Settings.Scene;
        /// <summary>
        /// Compared in Draw so the stereo effect's colour flags are rewritten only when the glass
        /// type changes.
        /// </summary>
        Stereo3DGlassTypeEnum previousGlassType = Settings.GlassType;

        public Scene(ref SceneManager sceneManager, ref ModelManager modelManager, ref EffectManager effectManager, ref TextureManager textureManager, ref SkydomeManager skydomeManager, ref VideoManager videoManager, ref Particle.ParticleSystem[] particleSystem, ref GraphicsDeviceManager graphicsDeviceManager, ref GraphicsDevice graphicsDevice, ref Camera camera, ref LightSource lightSource, ref RenderTarget2D menuScreenRenderTarget)
        {
            this.sceneManager = sceneManager;
            this.modelManager = modelManager;
            this.skydomeManager = skydomeManager;
            this.effectManager = effectManager;
            this.textureManager = textureManager;
            this.videoManager = videoManager;
            this.particleSystem = particleSystem;
            this.graphicsDevice = graphicsDevice;
            this.graphicsDeviceManager = graphicsDeviceManager;
            this.camera = camera;
            this.lightSource = lightSource;
            this.menuScreenRenderTarget = menuScreenRenderTarget;

            lightScene = new LightScene();
            shadow = new Shadow(ref graphicsDevice, ref effectManager);
            modelPowerUp = new ModelPowerUp(ref modelManager, ref graphicsDevice);
            quadRenderer = new QuadRenderer(ref graphicsDevice);

            // Reset here so the counters sum over the normal models of the four scenes the loop
            // below prepares.
            Settings.CounterMeshes = 0;
            Settings.CounterParts = 0;
            Settings.CounterFaces = 0;
            Settings.CounterVertices = 0;
            // Runs for indices 3, 2, 1, 0; each Initialize call overwrites the out fields, so
            // initializeScene prepares that scene's models, and after the loop the fields hold the
            // values for index 0.
            for (int i = 3; i >= 0; --i)
            {
                sceneManager.Initialize((SceneEnum)i, ref camera, out modelNormalName, out modelShadowName, out sceneTransformation, out lightSettingEnum);

                initializeScene(lightSettingEnum);
            }

            spriteBatch = new SpriteBatch(graphicsDevice);

            PresentationParameters pp = graphicsDevice.PresentationParameters;
            // Both eye targets match the back buffer's size and multisampling at construction, so
            // the composite maps them pixel for pixel onto the screen.
            renderTarget2DStereoLeft = new RenderTarget2D(graphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, 1,
                                                  SurfaceFormat.Color, pp.MultiSampleType, pp.MultiSampleQuality);
            renderTarget2DStereoRight = new RenderTarget2D(graphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, 1,
                                                  SurfaceFormat.Color, pp.MultiSampleType, pp.MultiSampleQuality);

            // Effect instances fetched once and reused every frame for the anaglyph merge and the
            // stencil-shadow quad.
            effectStereo = effectManager.effectShader[effectManager.GetEffectNumber("Stereo")];
            effectAlpha = effectManager.effectShader[effectManager.GetEffectNumber("AlphaQuad")];

            shape = new Shape(ref graphicsDevice, ref camera, ref textureManager);
        }

        public void Update(GameTime gameTime)
        {
            // The light only moves with dynamic shadows, which matches Draw rebuilding the shadow
            // map every frame only in that mode.
            if (Settings.WithDynamicShadow)
            {
                lightSource.Update(gameTime);
            }

            if (Settings.WithVideo)
            {
                // A stopped player is restarted muted and looping, so the menu video keeps running
                // as long as video is enabled.
                if (videoManager.VideoPlayer.State == Microsoft.Xna.Framework.Media.MediaState.Stopped)
                {
                    videoManager.VideoPlayer.IsLooped = true;
                    videoManager.VideoPlayer.IsMuted = true;
                    videoManager.VideoPlayer.Play(videoManager.videos[videoManager.GetVideoNumber(Settings.VideoMenuName)]);
                }

                // V toggles between Paused and playing; any state other than Paused is treated as
                // playing and gets paused.
                if (Utility.InputState.IsKeyPress(Microsoft.Xna.Framework.Input.Keys.V))
                {
                    if (videoManager.VideoPlayer.State == Microsoft.Xna.Framework.Media.MediaState.Paused)
                    {
                        videoManager.VideoPlayer.Resume();
                    }
                    else
                    {
                        videoManager.VideoPlayer.Pause();
                    }
                }
            }

            // Only the shared fields are re-pointed; the normal models for indices 0 to 3 already
            // had their effects replaced in the constructor, so initializeScene is not called
            // again here.
            if(Settings.Scene != previousScene)
            {
                sceneManager.Initialize(Settings.Scene, ref camera, out modelNormalName, out modelShadowName, out sceneTransformation, out lightSettingEnum);
                isInitial = true;
                previousScene = Settings.Scene;
            }

        }

        public void Draw(ref List<Avatar> avatarList, ref List<PowerUp> powerUpList, GameTime gameTime, bool isGamePaused)
        {
            //Draw shadow map
            if (Settings.WithShadow)
            {
                // A static light needs its depth map only once per scene, while a dynamic light
                // needs a new one every frame.
                if (isInitial || Settings.WithDynamicShadow)
                {
                    drawShadowMap(ref avatarList);
                }
            }

            // Wrap addressing lets tiled texture coordinates outside 0..1 repeat on the scene
            // meshes.
            graphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            graphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            // Each eye is rendered into its own target with its own view matrix, then both are
            // merged on the back buffer by effectStereo.
            if (Settings.WithStereo3D)
            {
                //Left Eye
                graphicsDevice.SetRenderTarget(0, renderTarget2DStereoLeft);
                graphicsDevice.Clear(Color.Black);

                Matrix viewLeft = camera.ViewLeft;

                drawSceneSingleEye(viewLeft, ref avatarList, ref powerUpList, gameTime, isGamePaused);

                // Setting target 0 back to null resolves the eye image so GetTexture can read it
                // during the merge.
                graphicsDevice.SetRenderTarget(0, null);

                //Right Eye
                graphicsDevice.SetRenderTarget(0, renderTarget2DStereoRight);
                graphicsDevice.Clear(Color.Black);

                Matrix viewRight = camera.ViewRight;

                drawSceneSingleEye(viewRight, ref avatarList, ref powerUpList, gameTime, isGamePaused);

                graphicsDevice.SetRenderTarget(0, null);

                // Clears the back buffer after both eye passes, because those passes reused its
                // depth buffer.
                graphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);

                //spriteBatch
                graphicsDevice.RenderState.DepthBufferEnable = true;
                graphicsDevice.RenderState.AlphaBlendEnable = false;

                // Immediate sorting makes the sprite draw go out at once under the effect pass
                // begun below; SaveState restores the device states at End.
                spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.SaveState);

                // All four colour flags are cleared first so that exactly one is true afterwards.
                if (previousGlassType != Settings.GlassType || isInitial)
                {
                    effectStereo.Parameters["RedCyan"].SetValue(false);
                    effectStereo.Parameters["RedGreen"].SetValue(false);
                    effectStereo.Parameters["RedBlue"].SetValue(false);
                    effectStereo.Parameters["GreenMagenta"].SetValue(false);
                    // The parameter is looked up by the enum value's name, e.g. GlassType RedCyan
                    // sets the RedCyan flag, so the enum names must match the shader's parameter
                    // names.
                    effectStereo.Parameters[Settings.GlassType.ToString()].SetValue(true);

                    previousGlassType = Settings.GlassType;
                }

                effectStereo.Begin();
                effectStereo.CurrentTechnique.Passes[0].Begin();
                effectStereo.Parameters["LeftEyeMap"].SetValue(renderTarget2DStereoLeft.GetTexture());
                effectStereo.Parameters["RightEyeMap"].SetValue(renderTarget2DStereoRight.GetTexture());
                // The left texture only serves as the full-screen sprite; the shader itself
                // samples both LeftEyeMap and RightEyeMap.
                spriteBatch.Draw(renderTarget2DStereoLeft.GetTexture(), Vector2.Zero, Color.White);
                effectStereo.CurrentTechnique.Passes[0].End();
                effectStereo.End();
                spriteBatch.End();
            }
            else
            {
                drawSceneSingleEye(camera.View, ref avatarList, ref powerUpList, gameTime, isGamePaused);
            }

            // Cleared only after both the shadow map and the stereo flags have had their one
            // forced refresh.
            isInitial = false;
        }

        /// <summary>
        /// Swaps the BasicEffect on every part of the current normal model for a shadow-capable
        /// shader, loads it with the chosen light setting, and points the shadow model's parts at
        /// the depth shader; it depends on modelNormalName and modelShadowName already being set by
        /// sceneManager.Initialize.
        /// </summary>
        void initializeScene(LightSettingEnum lightSettingEnum)
        {
            LightSetting lightSetting = lightScene.lightSettings[(int)lightSettingEnum];
            Texture2D texture;

            //Pre-draw normal
            foreach (ModelMesh modelMesh in modelManager.modelObject[modelManager.GetModelNumber(modelNormalName)].Meshes)
            {
                foreach (ModelMeshPart modelMeshPart in modelMesh.MeshParts)
                {
                    try
                    {
                        // The texture is read from the original BasicEffect before the effect is
                        // replaced; if the part no longer holds a BasicEffect, the cast throws and
                        // the catch below leaves the part's effect unchanged.
                        texture = ((BasicEffect)modelMeshPart.Effect).Texture;
                        // Cloning gives every part its own parameter set, so the per-part texture
                        // and shader index don't leak across parts.
                        modelMeshPart.Effect = effectManager.effectShader[effectManager.GetEffectNumber("BasicEffectWithShadow")].Clone(graphicsDevice);

                        if (texture != null)
                        {
                            modelMeshPart.Effect.Parameters["BasicTexture"].SetValue(texture);
                            modelMeshPart.Effect.Parameters["ShaderIndex"].SetValue(10);//Basic Texture
                        }
                        else
                        {
                            modelMeshPart.Effect.Parameters["ShaderIndex"].SetValue(8);//Basic No Texture
                        }
                    }
                    catch (Exception exp)
                    {
                        /* if more then 1 primitive and of different type (eg. mix of triangles and lines! )
                         * or if 2 models are using the same effect!
                         */
                        System.Diagnostics.Debug.WriteLine(exp.Message);
                    }

                    // Projection and lighting are fixed here once per scene; View, World and
                    // shadow inputs are set every frame in drawSceneSingleEye.
                    modelMeshPart.Effect.Parameters["Projection"].SetValue(camera.Projection);

                    modelMeshPart.Effect.Parameters["DiffuseColor"].SetValue(lightSetting.DiffuseColor);
                    modelMeshPart.Effect.Parameters["EmissiveColor"].SetValue(lightSetting.EmissiveColor);
                    modelMeshPart.Effect.Parameters["SpecularColor"].SetValue(lightSetting.SpecularColor);
                    modelMeshPart.Effect.Parameters["SpecularPower"].SetValue(lightSetting.SpecularPower);

                    modelMeshPart.Effect.Parameters["AmbientLightColor"].SetValue(lightSetting.AmbientLightColor);

                    modelMeshPart.Effect.Parameters["DirLight0DiffuseColor"].SetValue(lightSetting.DirectionalLight0_DiffuseColor);
                    modelMeshPart.Effect.Parameters["DirLight0SpecularColor"].SetValue(lightSetting.DirectionalLight0_SpecularColor);
                    modelMeshPart.Effect.Parameters["DirLight0Direction"].SetValue(lightSetting.DirectionalLight0_Direction);

                    modelMeshPart.Effect.Parameters["DirLight1DiffuseColor"].SetValue(lightSetting.DirectionalLight1_DiffuseColor);
                    modelMeshPart.Effect.Parameters["DirLight1SpecularColor"].SetValue(lightSetting.DirectionalLight1_SpecularColor);
                    modelMeshPart.Effect.Parameters["DirLight1Direction"].SetValue(lightSetting.DirectionalLight1_Direction);

                    modelMeshPart.Effect.Parameters["DirLight2DiffuseColor"].SetValue(lightSetting.DirectionalLight2_DiffuseColor);
                    modelMeshPart.Effect.Parameters["DirLight2SpecularColor"].SetValue(lightSetting.DirectionalLight2_SpecularColor);
                    modelMeshPart.Effect.Parameters["DirLight2Direction"].SetValue(lightSetting.DirectionalLight2_Direction);

                    // Fog is written only during preparation, in black from distance 200 to 900,
                    // so a later change of Settings.WithFog shows only when these effects are
                    // prepared again.
                    if (Settings.WithFog)
                    {
                        modelMeshPart.Effect.Parameters["FogEnabled"].SetValue(true);
                        modelMeshPart.Effect.Parameters["FogColor"].SetValue(Color.Black.ToVector3());
                        modelMeshPart.Effect.Parameters["FogStart"].SetValue(200.0f);
                        modelMeshPart.Effect.Parameters["FogEnd"].SetValue(900.0f);
                    }
                    else
                    {
                        modelMeshPart.Effect.Parameters["FogEnabled"].SetValue(false);
                    }
                }

                Settings.CounterMeshes++;
                Settings.CounterParts += modelMesh.MeshParts.Count;
                // Each face is counted as 6 bytes of index data (three 16-bit indices), for example
                // 600 bytes gives 100 faces.
                Settings.CounterFaces += (modelMesh.IndexBuffer.SizeInBytes / 6);//index buffer = ushort = int16 = 2 * bytes
                // Each vertex is counted as 32 bytes, e.g. a 3200-byte vertex buffer adds 100
                // vertices.
                Settings.CounterVertices += modelMesh.VertexBuffer.SizeInBytes / 32; /* VertexPositionNormalColorTexture */
            }

            //Pre-draw shadow
            foreach (ModelMesh modelMesh in modelManager.modelObject[modelManager.GetModelNumber(modelShadowName)].Meshes)
            {
                foreach (ModelMeshPart modelMeshPart in modelMesh.MeshParts)
                {
                    // Every shadow part gets the same Depth effect instance, not a clone, so its
                    // technique and parameters are set again before each draw in drawShadowMap and
                    // drawShadowSingleEye.
                    modelMeshPart.Effect = effectManager.effectShader[effectManager.GetEffectNumber("Depth")];
                }
            }
        }

        /// <summary>
        /// Draws one eye's image in a fixed order: skydome, opaque scene meshes, blended Logo,
        /// Ground and Glass meshes, power-ups, the podium, the contact shadow, avatars, particles
        /// and finally the stencil shadow of the avatars. Mesh groups are told apart only by their
        /// name prefixes.
        /// </summary>
        private void drawSceneSingleEye(Matrix view, ref List<Avatar> avatarList, ref List<PowerUp> powerUpList, GameTime gameTime, bool isGamePaused)
        {
            //Draw Skydome
            if (Settings.WithSkydome)
            {
                skydomeManager.SkydomeObject[skydomeManager.GetSkydomeNumber(Settings.Skydome)].Draw(camera.View, camera.Projection);
            }

            Model model;

            //Draw Scene Model
            modelManager.GetModel(modelNormalName, out model);

            if (Settings.WithSceneModel)
            {
                for (int i = 0; i < model.Meshes.Count; i++)
                {
                    // Meshes with these prefixes are held back for the blended passes below, so
                    // they are drawn over the opaque scene.
                    if (!model.Meshes[i].Name.StartsWith("Glass") && !model.Meshes[i].Name.StartsWith("Logo") && !model.Meshes[i].Name.StartsWith("Ground"))
                    {
                        for (int j = 0; j < model.Meshes[i].Effects.Count; j++)
                        {
                            model.Meshes[i].Effects[j].Parameters["View"].SetValue(view);
                            // Bone transform first puts the mesh into model space, then
                            // sceneTransformation places the model, then camera.World applies
                            // last.
                            model.Meshes[i].Effects[j].Parameters["World"].SetValue(modelManager.modelTransforms[modelManager.GetModelNumber(modelNormalName)][model.Meshes[i].ParentBone.Index] * sceneTransformation * camera.World);
                            model.Meshes[i].Effects[j].Parameters["LightPosition"].SetValue(lightSource.Position);
                            model.Meshes[i].Effects[j].Parameters["LightProjection"].SetValue(lightSource.Projection);
                            model.Meshes[i].Effects[j].Parameters["FarPlane"].SetValue(lightSource.FarPlane);
                            // The depth texture from drawShadowMap lets the shader compare each
                            // pixel with the light's depth.
                            model.Meshes[i].Effects[j].Parameters["ShadowMap"].SetValue(shadow.depthTexture);
                        }

                        model.Meshes[i].Draw();
                    }
                }
            }

            //Draw Scene Model transparency
            if (Settings.WithSceneModel)
            {
                // Blending stays on for all three transparent groups and is switched off again at
                // the end of this block.
                graphicsDevice.RenderState.AlphaBlendEnable = true;

                if (Settings.WithVideo)
                {
                    // With video the logo is added onto the destination scaled by itself, e.g.
                    // source 0.5 over destination 0.4 gives 0.5 + 0.4 × 0.4 = 0.66.
                    graphicsDevice.RenderState.SourceBlend = Blend.One;
                    graphicsDevice.RenderState.DestinationBlend = Blend.DestinationColor;
                }
                else
                {
                    graphicsDevice.RenderState.SourceBlend = Blend.One;
                    // Without video the source is added unscaled and the destination is weighted
                    // by one minus the source alpha.
                    graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                }

                // Labels the GPU time that follows for the performance monitor; the same call
                // marks each later section.
                if (Settings.ShowPerformanceMonitor)
                {
                    PerformanceMonitor.SetTimeSpanGpu(TimeSpanGpuEnum.SceneTransparency);
                }

                for (int i = 0; i < model.Meshes.Count; i++)
                {
                    if (model.Meshes[i].Name.StartsWith("Logo"))
                    {
                        for (int j = 0; j < model.Meshes[i].Effects.Count; j++)
                        {
                            model.Meshes[i].Effects[j].Parameters["View"].SetValue(view);
                            model.Meshes[i].Effects[j].Parameters["World"].SetValue(modelManager.modelTransforms[modelManager.GetModelNumber(modelNormalName)][model.Meshes[i].ParentBone.Index] * sceneTransformation * camera.World);

                            // The menu screen is shown on the logo only when its target exists and
                            // carries the Name "inititalized".
                            if (menuScreenRenderTarget != null && menuScreenRenderTarget.Name == "inititalized")
                            {
                                model.Meshes[i].Effects[j].Parameters["BasicTexture"].SetValue(menuScreenRenderTarget.GetTexture());
                            }

                            // Set after the menu texture, so when video is on the video frame
                            // replaces it.
                            if (Settings.WithVideo)
                            {
                                model.Meshes[i].Effects[j].Parameters["BasicTexture"].SetValue(videoManager.VideoPlayer.GetTexture());
                            }
                        }

                        model.Meshes[i].Draw();
                    }
                }


                // Ground meshes are drawn only in the Playground scene, with ordinary alpha
                // blending.
                if(Settings.Scene == SceneEnum.Playground)
                {
                    graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                    graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

                    for (int i = 0; i < model.Meshes.Count; i++)
                    {
                        if (model.Meshes[i].Name.StartsWith("Ground"))
                        {
                            for (int j = 0; j < model.Meshes[i].Effects.Count; j++)
                            {
                                model.Meshes[i].Effects[j].Parameters["View"].SetValue(view);
                                model.Meshes[i].Effects[j].Parameters["World"].SetValue(modelManager.modelTransforms[modelManager.GetModelNumber(modelNormalName)][model.Meshes[i].ParentBone.Index] * sceneTransformation * camera.World);

                            }

                            model.Meshes[i].Draw();
                        }
                    }

                }

                // The blend for the Glass meshes depends on the model name: Dojo_Normal adds
                // source to destination scaled by source, and the other scenes use source × (1 −
                // source) + destination × destination.
                if (modelNormalName == "Dojo_Normal")
                {
                    graphicsDevice.RenderState.SourceBlend = Blend.One;
                    graphicsDevice.RenderState.DestinationBlend = Blend.SourceColor;
                }
                else
                {
                    graphicsDevice.RenderState.SourceBlend = Blend.InverseSourceColor;
                    graphicsDevice.RenderState.DestinationBlend = Blend.DestinationColor;
                }

                for (int i = 0; i < model.Meshes.Count; i++)
                {
                    if (model.Meshes[i].Name.StartsWith("Glass"))
                    {
                        for (int j = 0; j < model.Meshes[i].Effects.Count; j++)
                        {
                            model.Meshes[i].Effects[j].Parameters["View"].SetValue(view);
                            model.Meshes[i].Effects[j].Parameters["World"].SetValue(modelManager.modelTransforms[modelManager.GetModelNumber(modelNormalName)][model.Meshes[i].ParentBone.Index] * sceneTransformation * camera.World);
                        }

                        model.Meshes[i].Draw();
                    }
                }

                // Resets blending so the power-ups and later passes start opaque.
                graphicsDevice.RenderState.AlphaBlendEnable = false;
            }

            //draw powerup
            modelPowerUp.Draw(gameTime, ref powerUpList, ref camera, ref view);

            //calculate shape position
            modelManager.GetModel(modelNormalName, out model);

            // Only the matrices of the shape are updated here; if several meshes start with
            // Glass_Birne, the last one sets the position.
            for (int i = 0; i < model.Meshes.Count; i++)
            {
                if (model.Meshes[i].Name.StartsWith("Glass_Birne"))
                {
                    shape.World = Matrix.CreateTranslation(model.Meshes[i].BoundingSphere.Center) * camera.World;
                    shape.Projection = camera.Projection;
                    shape.View = camera.View;
                }
            }

            //Draw Podium
            if (GamePlay.IsGameOver)
            {
                // Ancient_Dojo uses Podium_2 and every other scene Podium_1.
                if (Settings.Scene == SceneEnum.Ancient_Dojo)
                {
                    modelManager.GetModel("Podium_2", out model);
                }
                else
                {
                    modelManager.GetModel("Podium_1", out model);
                }

                for (int i = 0; i < model.Meshes.Count; i++)
                {

                    for (int j = 0; j < model.Meshes[i].Effects.Count; j++)
                    {
                        // The podium's effects are not prepared by initializeScene, so Projection
                        // is set here as well.
                        model.Meshes[i].Effects[j].Parameters["Projection"].SetValue(camera.Projection);
                        model.Meshes[i].Effects[j].Parameters["View"].SetValue(view);
                        // Scale is applied after the translation, so the offset is scaled too:
                        // (-140, 20, 80) ends up at (-210, 30, 120), and camera world comes last.
                        model.Meshes[i].Effects[j].Parameters["World"].SetValue(Matrix.CreateTranslation(-140, 20, 80) * Matrix.CreateScale(1.5f) * camera.World);
                    }

                    model.Meshes[i].Draw();
                }
            }

            // The contact shadow goes down before the avatars so they are drawn over it.
            drawShadowSingleEye(view, ref avatarList);

            //Draw Avatar Model
            if (Settings.WithAvatarModel)
            {
                for (int i = 0; i < avatarList.Count; i++)
                {
                    avatarList[i].Draw(view, gameTime);
                }
            }

            //Draw Particle System
            if (Settings.ShowPerformanceMonitor)
            {
                PerformanceMonitor.SetTimeSpanGpu(TimeSpanGpuEnum.Particle);
            }

            // While the game is paused the particle systems are not drawn at all.
            if (isGamePaused == false)
            {
                for (int i = 0; i < particleSystem.Length; i++)
                {
                    particleSystem[i].SetCamera(view, camera.Projection);
                    particleSystem[i].DrawParticle(gameTime);
                }
            }

            if (Settings.ShowPerformanceMonitor)
            {
                PerformanceMonitor.SetTimeSpanGpu(TimeSpanGpuEnum.AvatarShadow);
            }

            //Draw Shadow for Avatar
            if (Settings.WithShadow)
            {
                //Starts the actual shadow process Step 1
                graphicsDevice.Clear(ClearOptions.Stencil, Color.Black, 0.0f, 0);

                // Step 1 writes only to the stencil buffer, with colour writes off, marking where
                // avatar shadows fall.
                graphicsDevice.RenderState.StencilEnable = true;
                graphicsDevice.RenderState.ColorWriteChannels = ColorWriteChannels.None;

                graphicsDevice.RenderState.ReferenceStencil = 0;
                graphicsDevice.RenderState.StencilFunction = CompareFunction.Equal;
                // A pixel passes only while its stencil is still 0 and then becomes 1, so
                // overlapping shadow geometry marks a pixel once and it is not darkened twice.
                graphicsDevice.RenderState.StencilPass = StencilOperation.Increment;

                for (int i = 0; i < avatarList.Count; i++)
                {
                    if (avatarList[i].IsLoadedCompletly)
                    {
                        avatarList[i].DrawShadow(view);
                    }
                }

                //Step 2 - using a black quad and the stencil settings
                graphicsDevice.RenderState.ColorWriteChannels = ColorWriteChannels.Alpha | ColorWriteChannels.Blue | ColorWriteChannels.Green | ColorWriteChannels.Red;

                // Step 2 restores colour writes and lets only pixels marked 1 receive the quad.
                graphicsDevice.RenderState.ReferenceStencil = 1;
                graphicsDevice.RenderState.StencilFunction = CompareFunction.Equal;

                graphicsDevice.RenderState.AlphaBlendEnable = true;

                effectAlpha.Parameters["baseTexture"].SetValue(textureManager.texture2D[textureManager.GetTextureNumber("Alpha")]);
                effectAlpha.Begin();
                effectAlpha.Techniques[0].Passes[0].Begin();
                // A quad from (-1,-1) to (1,1) covers the whole screen, blended with the Alpha
                // texture to darken the marked pixels.
                quadRenderer.Draw(-Vector2.One, Vector2.One);
                effectAlpha.Techniques[0].Passes[0].End();

                effectAlpha.End();

                // Blending and stencil are switched off so later drawing is not masked.
                graphicsDevice.RenderState.AlphaBlendEnable = false;
                graphicsDevice.RenderState.StencilEnable = false;
            }
        }

        /// <summary>
        /// Renders the shadow model's depth from the light into the shadow object's depth target,
        /// bracketed by BeginShadowMap and EndShadowMap.
        /// </summary>
        private void drawShadowMap(ref List<Avatar> avatarList)
        {
            Model model;
            modelManager.GetModel(modelShadowName, out model);

            if (Settings.ShowPerformanceMonitor)
            {
                PerformanceMonitor.SetTimeSpanGpu(TimeSpanGpuEnum.SceneShadowMap);
            }

            shadow.BeginShadowMap();

            for (int i = 0; i < model.Meshes.Count; i++)
            {
                for (int j = 0; j < model.Meshes[i].Effects.Count; j++)
                {
                    // The shared Depth effect is switched to DepthMap here, because
                    // drawShadowSingleEye leaves it on the Color technique.
                    model.Meshes[i].Effects[j].CurrentTechnique = model.Meshes[i].Effects[j].Techniques["DepthMap"];
                    model.Meshes[i].Effects[j].Parameters["FarPlane"].SetValue(lightSource.FarPlane);
                    // No bone transform is applied here, unlike the scene meshes, so each mesh is
                    // used in its own coordinates under the scene placement.
                    model.Meshes[i].Effects[j].Parameters["World"].SetValue(sceneTransformation * camera.World);
                    model.Meshes[i].Effects[j].Parameters["LightView"].SetValue(lightSource.View);
                    model.Meshes[i].Effects[j].Parameters["LightProjection"].SetValue(lightSource.Projection);
                    // Draw sits inside the effect loop, so the mesh is drawn once per entry of its
                    // Effects collection.
                    model.Meshes[i].Draw();
                }
            }

            // After this the shadow's depthTexture holds the map read by the scene and
            // contact-shadow passes.
            shadow.EndShadowMap();
        }

        /// <summary>
        /// Draws the shadow model in colour with alpha blending, using the depth map to shade it as
        /// a contact shadow under the current eye's view.
        /// </summary>
        private void drawShadowSingleEye(Matrix view, ref List<Avatar> avatarList)
        {
            //Draw contact Shadow Model
            if (Settings.WithShadow)
            {
                graphicsDevice.RenderState.AlphaBlendEnable = true;
                graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                graphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

                Model model;
                modelManager.GetModel(modelShadowName, out model);

                if (Settings.ShowPerformanceMonitor)
                {
                    PerformanceMonitor.SetTimeSpanGpu(TimeSpanGpuEnum.SceneShadow);
                }

                for (int i = 0; i < model.Meshes.Count; i++)
                {
                    for (int j = 0; j < model.Meshes[i].Effects.Count; j++)
                    {
                        // Sets the technique back to Color because drawShadowMap leaves the shared
                        // effect on DepthMap.
                        model.Meshes[i].Effects[j].CurrentTechnique = model.Meshes[i].Effects[j].Techniques["Color"];
                        // The translation is applied before the scale, so the lift is scaled too:
                        // a point at height 0 ends at 0.2 × 1.003 = 0.2006 before camera.World.
                        model.Meshes[i].Effects[j].Parameters["World"].SetValue(sceneTransformation * Matrix.CreateTranslation(0, shadowTranslationY, 0) * Matrix.CreateScale(shadowScale) * camera.World);
                        model.Meshes[i].Effects[j].Parameters["View"].SetValue(view);
                        model.Meshes[i].Effects[j].Parameters["Projection"].SetValue(camera.Projection);
                        model.Meshes[i].Effects[j].Parameters["LightPosition"].SetValue(lightSource.Position);
                        model.Meshes[i].Effects[j].Parameters["FarPlane"].SetValue(lightSource.FarPlane);
                        model.Meshes[i].Effects[j].Parameters["ShadowMap"].SetValue(shadow.depthTexture);
                        model.Meshes[i].Draw();
                    }
                }
                // Turns blending off again so the avatars drawn next are opaque.
                graphicsDevice.RenderState.AlphaBlendEnable = false;
            }
        }
    }
}
