/*
 * Manages one fighter's Xbox avatar: it picks an avatar description, builds the AvatarRenderer for
 * it, updates the avatar each frame and draws it. The description comes from the signed-in gamer
 * at a controller, from a random one, or from a byte array loaded as content. InitAvatar creates
 * the input, player, movement, sound, animator, particle and expression components that Update and
 * Draw call, so it must run before them. Update loads a renderer lazily while none exists and
 * copies its bind pose and parent bones once the renderer reports loaded. Draw and DrawShadow each
 * change the renderer's World, View or AmbientLightColor for extra passes and then put back the
 * values they found.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using UtilityLib;
using Microsoft.Xna.Framework.Input;

namespace AvatarKarateGame
{
    public sealed class Avatar
    {
        #region Constants
        public const float ScaleFactor = 90;
        /// <summary>
        /// Milliseconds left in the red hit tint. Draw sets it to timeAvatarHittedDuration on every
        /// frame the player is hit and counts it down afterwards.
        /// </summary>
        private float timeAvatarHitted;
        private float timeAvatarHittedDuration = 300;
        #endregion

        #region is loaded mechanism
        /// <summary>
        /// Counts how long the renderer has been loaded without a break. IsLoadedCompletly turns
        /// true once 600 ms have passed, and both reset whenever the renderer is missing or not
        /// loaded.
        /// </summary>
        private TimeSpan timeIsLoadedCompletly = TimeSpan.Zero;
        private TimeSpan timeIsLoadedCompletlyDuration = TimeSpan.FromMilliseconds(600.0);
        public bool IsLoadedCompletly = false;
        public bool IsGamePaused = false;
        #endregion

        #region Field region

        private AnimationManager animationManager;
        private EffectManager effectManager;
        ContentManager contentManager;
        private GraphicsDevice graphicsDevice;
        private Camera camera;
        private LightSource lightSource;

        public AvatarRenderer AvatarRenderer;
        public AvatarDescription AvatarDescription;
        public AvatarPlayer AvatarPlayer;
        public AvatarAnimator AvatarAnimator;
        /// <summary>
        /// A looping Stand0 animation drives the small head portrait drawn in Draw, separate from
        /// the body's AvatarAnimator pose.
        /// </summary>
        AvatarAnimation avatarAnimationHead;
        Matrix[] boneTransformsHead;
        /// <summary>
        /// Ground plane with an upward normal for the planar shadow. DrawShadow sets its D from the
        /// camera each time.
        /// </summary>
        Plane avatarShadowPlane;
        Matrix avatarRendererWorld;
        /// <summary>
        /// The renderer's own ambient colour, captured in StoreAvatarInformation, is the base that
        /// the hit tint fades back to and that the shadow pass restores.
        /// </summary>
        private Vector3 avatarRendererAmbientLightColor = Vector3.One;
        private Vector3 avatarRendererLightColor = Vector3.One;
        private Vector3 startPosition = Vector3.Zero;

        public AvatarBodyType AvatarBodyType;
        public Matrix[] BindPose;
        public AvatarMovement AvatarMovement;
        public AvatarSound AvatarSound;
        public AvatarParticle AvatarParticle;

        public bool IsAvatarInitialized = false;
        public bool IsStartAnimationInitialized = false;
        /// <summary>
        /// Set from the network player index, not the controller index. It selects the HUD corner
        /// in Draw and is passed to the animator, particles and sound.
        /// </summary>
        public PlayerIndex PlayerIndex;
        private PlayerIndex localPlayerIndex;
        /// <summary>
        /// The controller whose signed-in gamer supplies the avatar, and which receives input and
        /// rumble.
        /// </summary>
        private PlayerIndex controllerPlayerIndex;
        float avatarHeight;
        public AvatarInput AvatarInput;
        public bool networkPlayer;
        public bool isAiControlled;
        public AvatarExpression CustomExpression = new AvatarExpression();
        AvatarExpressions avatarExpressions;
        public int[] ParentBones;
        #endregion

        #region Constructors

        public Avatar() { }
        /// <summary>
        /// Only loads a description and renderer. The components that Update and Draw use stay null
        /// until InitAvatar runs.
        /// </summary>
        public Avatar(PlayerIndex playerIndex) 
        {   
            TryToLoadUserAvatar(playerIndex);
        }

        /// <summary>
        /// Takes the content manager as an argument because the contentManager field is still unset
        /// when this constructor runs.
        /// </summary>
        public Avatar(string fileName, ref ContentManager contentManager) 
        {
            LoadCustomAvatar(fileName, ref contentManager);
        }

        public Avatar(ref EffectManager effectManager, 
            ref ContentManager contentManager, 
            ref GraphicsDevice graphicsDevice,
            AnimationManager animationManager,
            Vector3 startPosition, 
            ref Camera camera, 
            ref LightSource lightSource,
            PlayerIndex localPlayerIndex,
            PlayerIndex networkPlayerIndex,
            PlayerIndex controllerPlayerIndex,
            bool networkPlayer) 
        {
            InitAvatar(ref effectManager, ref contentManager, ref graphicsDevice,
                animationManager, startPosition, ref camera, ref lightSource, 
                localPlayerIndex, networkPlayerIndex, controllerPlayerIndex,
                networkPlayer);
        }

        /// <summary>
        /// Order matters here: AvatarPlayer and AvatarMovement must exist before they are passed by
        /// ref to AvatarAnimator, and the animator before AvatarParticle. No renderer is created
        /// here; Update loads one on its first call.
        /// </summary>
        public void InitAvatar(ref EffectManager effectManager, 
            ref ContentManager contentManager, 
            ref GraphicsDevice graphicsDevice,
            AnimationManager animationManager, 
            Vector3 startPosition,
            ref Camera camera, 
            ref LightSource lightSource, 
            PlayerIndex localPlayerIndex,
            PlayerIndex networkPlayerIndex,
            PlayerIndex controllerPlayerIndex,
            bool isNetworkPlayer)
        {
            this.effectManager = effectManager;
            this.contentManager = contentManager;
            this.graphicsDevice = graphicsDevice;
            this.animationManager = animationManager;
            this.camera = camera;
            this.lightSource = lightSource;
            this.localPlayerIndex = localPlayerIndex;
            PlayerIndex = networkPlayerIndex;
            this.controllerPlayerIndex = controllerPlayerIndex;
            this.networkPlayer = isNetworkPlayer;
            this.startPosition = startPosition;

            // A network player has no local controller, so AvatarInput stays null. Update only
            // touches it when networkPlayer is false.
            if (!isNetworkPlayer)
            {
                AvatarInput = new AvatarInput(this, controllerPlayerIndex);
            }
            AvatarPlayer = new AvatarPlayer(this, Settings.AvatarHitPointsMax);

            AvatarMovement = new AvatarMovement(ref camera, startPosition, isNetworkPlayer);

            AvatarSound = new AvatarSound();

            avatarShadowPlane = new Plane(Vector3.Up, 0.0f);
            AvatarAnimator = new AvatarAnimator(this, ref animationManager, ref AvatarMovement, ref AvatarPlayer,
                ref PlayerIndex, ref camera);
            AvatarParticle = new AvatarParticle(ref AvatarPlayer, ref AvatarAnimator, (int)PlayerIndex);
            
            avatarExpressions = new AvatarExpressions(this);

            avatarAnimationHead = new AvatarAnimation(AvatarAnimationPreset.Stand0);
            // The head bone buffer is sized once from the preset's bone count and refilled every
            // Update.
            boneTransformsHead = new Matrix[avatarAnimationHead.BoneTransforms.Count];
        }

        #endregion

        #region Public methods

        public void Update(GameTime gameTime)
        {
            // For a network player LoadAvatar loads nothing, so the renderer stays null until a
            // description is supplied through LoadAvatarFromArray or StoreAvatarInformation.
            if (AvatarRenderer == null)
            {
                LoadAvatar(gameTime, controllerPlayerIndex);
            }
            else if (AvatarRenderer.IsLoaded)
            {
                // Runs once per renderer. StoreAvatarInformation clears IsAvatarInitialized, so a
                // newly loaded avatar gets its own bone copies.
                if (IsAvatarInitialized == false)
                {
                    ParentBones = new int[AvatarRenderer.ParentBones.Count];
                    for (int i = 0; i < AvatarRenderer.ParentBones.Count; i++)
                    {
                        ParentBones[i] = AvatarRenderer.ParentBones[i];
                    }
                    BindPose = new Matrix[AvatarRenderer.BindPose.Count];
                    for (int i = 0; i < AvatarRenderer.BindPose.Count; i++)
                    {
                        BindPose[i] = AvatarRenderer.BindPose[i];
                    }
                    IsAvatarInitialized = true;
                }
                // Nothing here resets IsStartAnimationInitialized, so the angry start preset is
                // chosen only once, using the body type known at that moment.
                if (IsStartAnimationInitialized == false)
                {
                    if (AvatarBodyType == AvatarBodyType.Male)
                    {
                        AvatarAnimator.AvatarAnimationPreset = AvatarAnimationPreset.MaleAngry;
                    }
                    else
                    {
                        AvatarAnimator.AvatarAnimationPreset = AvatarAnimationPreset.FemaleAngry;
                    }

                    IsStartAnimationInitialized = true;
                }
            }

            if (AvatarRenderer != null && AvatarRenderer.IsLoaded)
            {
                timeIsLoadedCompletly += gameTime.ElapsedGameTime;
                if (timeIsLoadedCompletly >= timeIsLoadedCompletlyDuration)
                {
                    IsLoadedCompletly = true;
                }
            }
            else
            {
                timeIsLoadedCompletly = TimeSpan.Zero;
                IsLoadedCompletly = false;
            }

            AvatarAnimator.Update(gameTime);

            // While paused, a local avatar gets its input cleared, its rotation zeroed and its
            // height in WorldNormalized pinned to Y = 0, keeping its X and Z.
            if (IsGamePaused && !networkPlayer)
            {
                AvatarInput.ResetInput();
                AvatarMovement.SetRotation(Vector3.Zero);
                AvatarMovement.WorldNormalized.Translation = new Vector3(
                    AvatarMovement.WorldNormalized.Translation.X, 
                    0, 
                    AvatarMovement.WorldNormalized.Translation.Z);
            }

            // Rumble is only for a local human player; AI and network avatars never rumble a
            // controller.
            if (!IsGamePaused && !isAiControlled && !networkPlayer)
            {
                if (AvatarPlayer.IsFaintingStart)
                {
                    RumbleComponent.StartRumble(controllerPlayerIndex, 0.8f, 0.8f, 800, true);
                }
                // Compares the gap between HitPointsTotal and HitPointsDelay with a tenth of the
                // maximum hit points. With a maximum of 100, a gap of 15 gives the 0.7 rumble and
                // a gap of 5 the 0.6 one.
                if (AvatarPlayer.IsHitted && (((AvatarPlayer.HitPointsTotal - AvatarPlayer.HitPointsDelay) > Settings.AvatarHitPointsMax / 10f)))
                {
                    RumbleComponent.StartRumble(controllerPlayerIndex, 0.7f, 0.7f, 500, false);
                }
                else if (AvatarPlayer.IsHitted)
                {
                    RumbleComponent.StartRumble(controllerPlayerIndex, 0.6f, 0.6f, 500, true);
                }
            }

            avatarExpressions.Update(gameTime);

            AvatarSound.Update(gameTime, ref AvatarPlayer, PlayerIndex,
                AvatarMovement.World, AvatarMovement.GetAnimationTypeNetwork());

            // The head animation loops. Bones 0, 1, 5 and 14 are scaled by 0.1, bone 19 by 10000
            // and every other bone by zero, giving the head-only pose drawn in the HUD portrait.
            avatarAnimationHead.Update(gameTime.ElapsedGameTime, true);
            for (int i = 0; i < avatarAnimationHead.BoneTransforms.Count; i++)
            {
                boneTransformsHead[i] = avatarAnimationHead.BoneTransforms[i];
                if (i == 0 || i == 1 || i == 5 || i == 14 || i == 19)
                {
                    if (i != 19)
                    {
                        boneTransformsHead[i] *= Matrix.CreateScale(0.1f);
                    }
                    else
                    {
                        boneTransformsHead[i] *= Matrix.CreateScale(10000f);
                    }
                }
                else
                {
                    boneTransformsHead[i] *= Matrix.CreateScale(0f);
                }
            }
        }

        /// <summary>
        /// Draws the body, then the HUD head portrait when the GUI is shown. DrawShadow relies on
        /// the World that this method leaves on the renderer.
        /// </summary>
        public void Draw(Matrix view, GameTime gameTime)
        {
            if (AvatarRenderer != null)
            {
                if (Settings.ShowPerformanceMonitor)
                {
                    PerformanceMonitor.SetTimeSpanGpu(TimeSpanGpuEnum.Avatar);
                }

                // World, View, Projection and light direction are set again on every call because
                // the portrait and shadow passes change the renderer's matrices.
                AvatarRenderer.World = AvatarMovement.World;
                AvatarRenderer.View = view;
                AvatarRenderer.Projection = camera.Projection;
                AvatarRenderer.LightDirection = lightSource.Direction;

                if (Settings.WithAvatarColorBlending)
                {
                    // While hit, the ambient colour is the average of white and the base. For a
                    // base of (0.6, 0.6, 0.6) that gives (0.8, 0.8, 0.8).
                    if (AvatarPlayer.IsHitted)
                    {
                        AvatarRenderer.AmbientLightColor = (1 * Color.White.ToVector3() + avatarRendererAmbientLightColor) / 2.0f;
                        timeAvatarHitted = timeAvatarHittedDuration;
                    }
                    else
                    {
                        if (timeAvatarHitted > 0)
                        {
                            Color lightColor = new Color(avatarRendererAmbientLightColor);
                            Color color = Color.Red;
                            // hitColor is one third red and two thirds base ambient. For a base of
                            // (1,1,1) that gives (1, 0.67, 0.67).
                            Color hitColor = new Color((color.ToVector3() + 2 * avatarRendererAmbientLightColor) / 3.0f);
                            // Fades from hitColor back to the base colour over timeAvatarHittedDuration.
                            // With 300 ms left the amount is 0 (full hitColor), and with 150 ms left it
                            // is 0.5.
                            AvatarRenderer.AmbientLightColor = Color.Lerp(hitColor, lightColor, 1 - timeAvatarHitted / timeAvatarHittedDuration).ToVector3();
                            // Milliseconds is the whole-millisecond part of the elapsed time, so a
                            // 16.67 ms frame subtracts 16 and the 300 ms fade lasts about 19
                            // frames.
                            timeAvatarHitted -= gameTime.ElapsedGameTime.Milliseconds;
                        }
                        else
                        {
                            AvatarRenderer.AmbientLightColor = avatarRendererAmbientLightColor;
                        }
                    }
                }
                else
                {
                    AvatarRenderer.AmbientLightColor = avatarRendererAmbientLightColor;
                } 

                // The body uses the animator's current pose; the portrait below reuses the same
                // renderer with the head pose.
                AvatarRenderer.Draw(AvatarAnimator.CurrentBoneTransforms, CustomExpression);

                // World and View are saved so the portrait pass can draw with its own fixed camera
                // and put the body's matrices back afterwards.
                if (Settings.UseGameGui && Settings.WithGameGui && !IsGamePaused)
                {
                    Matrix world = AvatarRenderer.World;
                    Matrix v = AvatarRenderer.View;
                    // Each player index gets its own corner: One and Three at positive X, Two and
                    // Four at negative X, and One and Two higher than Three and Four. The height
                    // term moves shorter avatars up. An avatar 1.5 tall sits (1.61 - 1.5) * 26 =
                    // 2.86 units higher in slot One.
                    switch (PlayerIndex)
                    {
                        case PlayerIndex.One:
                            {
                                AvatarRenderer.World = Matrix.CreateScale(40)
                                    * Matrix.CreateRotationX(-0.1f)
                                    * Matrix.CreateRotationY(MathHelper.PiOver4)
                                    * Matrix.CreateTranslation(new Vector3(140, 27 + (1.61f - avatarHeight) * 26, 120));
                                break;
                            }
                        case PlayerIndex.Two:
                            {
                                AvatarRenderer.World = Matrix.CreateScale(40)
                                    * Matrix.CreateRotationX(-0.1f)
                                    * Matrix.CreateRotationY(-MathHelper.PiOver4)
                                    * Matrix.CreateTranslation(new Vector3(-140, 27 + (1.61f - avatarHeight) * 26, 120));
                                break;
                            }
                        case PlayerIndex.Three:
                            {
                                AvatarRenderer.World = Matrix.CreateScale(40)
                                    * Matrix.CreateRotationX(0.3f)
                                    * Matrix.CreateRotationY(MathHelper.PiOver4)
                                    * Matrix.CreateTranslation(new Vector3(136, -106 + (1.61f - avatarHeight) * 23, 120));
                                break;
                            }
                        case PlayerIndex.Four:
                            {
                                AvatarRenderer.World = Matrix.CreateScale(40)
                                    * Matrix.CreateRotationX(0.3f)
                                    * Matrix.CreateRotationY(-MathHelper.PiOver4)
                                    * Matrix.CreateTranslation(new Vector3(-136, -106 + (1.61f - avatarHeight) * 23, 120));
                                break;
                            }
                    }

                    // A fixed camera at z = -100 looks along +Z, so the portrait does not depend
                    // on the game camera.
                    AvatarRenderer.View =
                        Matrix.CreateLookAt(new Vector3(0, 0, -100), Vector3.UnitZ, Vector3.Up);

                    AvatarRenderer.Draw(boneTransformsHead, CustomExpression);

                    // The body's World is put back so that DrawShadow projects the body and not
                    // the portrait.
                    AvatarRenderer.World = world;
                    AvatarRenderer.View = v;
                }
            }
        }


        /// <summary>
        /// Skipped once the game is over. Works on the World left by Draw, so it needs Draw to have
        /// run first in the frame.
        /// </summary>
        public void DrawShadow(Matrix view)
        {
            if (AvatarRenderer != null && !GamePlay.IsGameOver)
            {
                avatarRendererWorld = AvatarRenderer.World;
                // A float.MinValue ambient colour pushes the lit result down so the avatar draws
                // as a dark silhouette.
                AvatarRenderer.AmbientLightColor = float.MinValue * Vector3.One;
                // With an upward normal the plane satisfies y + D = 0, so this puts the projection
                // plane at the camera world's Y. The extra translation then lifts the shadow 5
                // units.
                avatarShadowPlane.D = -camera.World.Translation.Y;
                AvatarRenderer.World *= Matrix.CreateShadow(AvatarRenderer.LightDirection, avatarShadowPlane) * Matrix.CreateTranslation(Vector3.Up * 5);
                AvatarRenderer.Draw(AvatarAnimator.CurrentBoneTransforms, CustomExpression);
                // The ambient colour goes back to the base, not to any hit tint. Draw sets the
                // tint again on the next frame.
                AvatarRenderer.AmbientLightColor = avatarRendererAmbientLightColor;
                AvatarRenderer.World = avatarRendererWorld;
            }
        }

        #endregion

        #region Helper methods
        /// <summary>
        /// Falls back to controller One when no index is given.
        /// </summary>
        private void LoadAvatar(GameTime gameTime)
        {
            LoadAvatar(gameTime, PlayerIndex.One);
        }

        /// <summary>
        /// A local player tries the signed-in gamer's avatar first and falls back to a random one.
        /// A network player loads nothing here.
        /// </summary>
        public void LoadAvatar(GameTime gameTime, PlayerIndex playerIndex)
        {
            bool avatarLoaded;

            if (!networkPlayer)
            {
                avatarLoaded = TryToLoadUserAvatar(playerIndex);
            }
            else
            {
                avatarLoaded = false;
            }

            if (!avatarLoaded && !networkPlayer)
            {
                LoadRandomAvatar();
            }
        }

        /// <summary>
        /// Returns true whenever a gamer is signed in at that index, even when an invalid
        /// description causes a random avatar to be loaded. It returns false only when nobody is
        /// signed in.
        /// </summary>
        private bool TryToLoadUserAvatar(PlayerIndex playerIndex)
        {
            UnloadAvatar();

            if (Gamer.SignedInGamers[playerIndex] != null)
            {
                AvatarDescription = Gamer.SignedInGamers[playerIndex].Avatar;

                if (AvatarDescription.IsValid)
                {
                    StoreAvatarInformation(AvatarDescription);
                }
                else
                {
                    LoadRandomAvatar();
                }
                return true;
            }
            return false;
        }

        public void LoadRandomAvatar()
        {
            UnloadAvatar();

            AvatarDescription = AvatarDescription.CreateRandom();

            StoreAvatarInformation(AvatarDescription);
        }

        /// <summary>
        /// Uses the contentManager field, which InitAvatar sets, unlike the overload that takes a
        /// content manager.
        /// </summary>
        public void LoadCustomAvatar(string fileName)
        {
            byte[] avatarDescriptionArray = contentManager.Load<byte[]>(fileName);
            LoadAvatarFromArray(avatarDescriptionArray);
        }

        public void LoadCustomAvatar(string fileName, ref ContentManager contentManager)
        {
            byte[] avatarDescriptionArray = contentManager.Load<byte[]>(fileName);
            LoadAvatarFromArray(avatarDescriptionArray);
        }

        /// <summary>
        /// An invalid array changes nothing, and the current description and renderer stay as they
        /// are.
        /// </summary>
        public void LoadAvatarFromArray(byte[] avatarDescriptionArray)
        {
            AvatarDescription tempAvatarDescription = new AvatarDescription(avatarDescriptionArray);
            if (tempAvatarDescription.IsValid)
            {
                AvatarDescription = tempAvatarDescription;
                StoreAvatarInformation(AvatarDescription);
            }
        }

        public void StoreAvatarInformation(AvatarDescription avatarDescription)
        {
            // The previous renderer is released before the new one replaces it.
            UnloadAvatar();
            // open the avatar renderer with the just loaded avatar description
            AvatarRenderer = new AvatarRenderer(avatarDescription);
            // The height moves the HUD portrait, the body type picks the start preset, and the two
            // colours become the base the lighting passes restore.
            avatarHeight = avatarDescription.Height;
            AvatarBodyType = avatarDescription.BodyType;
            avatarRendererAmbientLightColor = AvatarRenderer.AmbientLightColor;
            avatarRendererLightColor = AvatarRenderer.LightColor;
            // Clearing this makes Update copy the new renderer's bind pose and parent bones once
            // it finishes loading.
            IsAvatarInitialized = false;
        }

        public void SetStartPositionAndForward()
        {
            AvatarMovement.SetStartPositionAndForward(startPosition);
        }

        /// <summary>
        /// Disposes the renderer and nulls the field, so Update tries to load a new avatar on its
        /// next call.
        /// </summary>
        private void UnloadAvatar()
        {
            if (AvatarRenderer != null)
            {
                AvatarRenderer.Dispose();
                AvatarRenderer = null;
            }
        }
        #endregion
    }
}
