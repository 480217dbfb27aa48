/*
 * Runs a karate match as a drawable game component. It creates and registers the content managers,
 * particle systems, camera, collision and gameplay helpers, and holds the avatar list they share.
 * The Add, Insert and Remove methods change that list and keep the bounding-sphere and collision
 * slots in step with it. Each Update builds the scene once, then moves the camera and runs
 * gameplay, power-ups, input and AI, followed by collision, hit and knockout bookkeeping, avatar
 * and scene updates and particle emission. Draw renders the scene, bloom and the HUD. IsActive,
 * set through the observer callback, gates most per-frame work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using UtilityLib;

namespace AvatarKarateGame
{
    /// <summary>
    /// Game component that owns the match state, also registered as an observer so another subject
    /// can switch its IsActive flag on and off.
    /// </summary>
    public class AvatarKarate : DrawableGameComponent, IObserver
    {   
        private Game game;
        private ContentManager contentManager;
        private GraphicsDeviceManager graphicsDeviceManager;
        private GraphicsDevice graphicsDevice;
        private SpriteBatch spriteBatch;

        //********************************************************************************************************
        #region Game Components / Manager / Logic
        public static bool IsGameLoaded = false;

        /// <summary>
        /// Gates input processing, power-ups, knockout and hit counting, and HUD drawing; while
        /// false the menu camera sway runs instead.
        /// </summary>
        public bool IsGamePlaying = false;
        /// <summary>
        /// Starts true and is copied onto every avatar each Update, so avatars begin paused until a
        /// caller clears it.
        /// </summary>
        public bool IsGamePaused = true;

        private AnimationManager animationManager;
        private AvatarCollision avatarCollision;
        private SceneManager sceneManager;
        private ModelManager modelManager;
        private SkydomeManager skydomeManager;
        private EffectManager effectManager;
        private TextureManager textureManager;
        private VideoManager videoManager;
        private FontManager fontManager;
        private Bloom bloom;
        private Camera camera;
        /// <summary>
        /// Base values for the camera; while no game is playing, Update adds a slow sine sway on
        /// top of them each frame.
        /// </summary>
        public float CameraRotation;
        public float CameraArc;
        public float CameraDistance;
        public Vector3 CameraTranslation = Vector3.Zero;
        private LightSource lightSource;
        private Scene scene;
        private Texture2D textureBlack;

        /// <summary>
        /// Start positions indexed first by player count and then by slot, e.g.
        /// avatarStartPosition[3][2] is the third fighter in a three-player match. Index 0 stays
        /// null, so the outer index must be 1 to 4.
        /// </summary>
        public static Vector3[][] avatarStartPosition;
        /// <summary>
        /// The same list instance is passed to collision, power-ups, gameplay and the GUI, so it
        /// must be emptied or changed in place and never reassigned.
        /// </summary>
        public List<Avatar> avatarList = new List<Avatar>();
        /// <summary>
        /// True until the first Update builds the Scene, so that step runs exactly once.
        /// </summary>
        private bool isInitialization = true;
        private BoundingSphereAvatar boundingSphereAvatar;

        /// <summary>
        /// Null means a local match, which enables local input processing and lets the AI bind to
        /// the controlling player's avatar.
        /// </summary>
        public NetworkSession networkSession = null;

        public Gui gui;

        /// <summary>
        /// Set by UpdateObserverState and copied to RumbleComponent each Update; when false,
        /// gameplay, AI, collision checks, avatar and scene updates and particle emission are
        /// skipped.
        /// </summary>
        public bool IsActive = false;

        public PowerUpManager powerUpManager;
        public GamePlay gamePlay;

        public ArtificialIntelligence artificialIntelligence;
        public AiManager aiManager;

        #region Firework
        /// <summary>
        /// Live fireworks; entries are removed when their Update reports false.
        /// </summary>
        private List<Particle.Firework> firework = new List<Particle.Firework>();
        /// <summary>
        /// Counts down toward the next launch; starting at zero means the first firework launches
        /// on the first eligible particle step.
        /// </summary>
        private TimeSpan fireworkTimer = TimeSpan.Zero;
        private TimeSpan fireworkTimespan = TimeSpan.FromSeconds(2);
        #endregion

        #region Menu Screen
        public RenderTarget2D MenuScreenRenderTarget;
        public ResolveTexture2D MenuScreenResolveTexture;
        #endregion

        #region Particle
        //Particle
        private Particle.ParticleSystem[] particleSystem;
        /// <summary>
        /// Accumulates time between chimney smoke bursts, which fire once per particleDuration (100
        /// ms).
        /// </summary>
        private TimeSpan particleTime = TimeSpan.Zero;
        private TimeSpan particleDuration = TimeSpan.FromMilliseconds(100);
        #endregion  

        /// <summary>
        /// Accumulates elapsed time so particle emission runs at most once per 1/60 s, whatever the
        /// frame rate.
        /// </summary>
        private TimeSpan drawTimer = TimeSpan.Zero;

        #endregion

        /// <summary>
        /// Stores the services, writes the anti-aliasing flag and facial expression presets into
        /// the static Settings, and fills the start-position table. The graphics device is read
        /// from the manager at this point, so it must already exist.
        /// </summary>
        public AvatarKarate(Game game, ContentManager contentManager, GraphicsDeviceManager graphicsDeviceManager, bool withAntiAliasing)
            : base(game)
        {
            this.game = game;
            this.contentManager = contentManager;
            this.graphicsDeviceManager = graphicsDeviceManager;
            this.graphicsDevice = graphicsDeviceManager.GraphicsDevice;

            // Settings is static, so this choice applies to every user of Settings, not only this
            // component.
            Settings.WithAntiAliasing = withAntiAliasing;

            // Five slots, so a player count from 1 to 4 can be used directly as the index.
            avatarStartPosition = new Vector3[5][];

            // The debug layout places fighters about 100 units from the centre; the normal layout
            // spreads them to about 200 to 250 units.
            if (Settings.useDebugStartPositions)//use close startpositions for better checking debug results   
            {
                avatarStartPosition[1] = new Vector3[1];
                // A single fighter sits just off the origin instead of exactly on it.
                avatarStartPosition[1][0] = new Vector3(0.01f, 0, 0.01f);

                avatarStartPosition[2] = new Vector3[2];
                avatarStartPosition[2][0] = new Vector3(100, 0, -0);
                avatarStartPosition[2][1] = new Vector3(-100, 0, -0);

                avatarStartPosition[3] = new Vector3[3];
                avatarStartPosition[3][0] = new Vector3(100, 0, 100);
                avatarStartPosition[3][1] = new Vector3(-100, 0, 100);
                avatarStartPosition[3][2] = new Vector3(-0, 0, -100);

                avatarStartPosition[4] = new Vector3[4];
                avatarStartPosition[4][0] = new Vector3(100, 0, 100);
                avatarStartPosition[4][1] = new Vector3(-100, 0, 100);
                avatarStartPosition[4][2] = new Vector3(100, 0, -100);
                avatarStartPosition[4][3] = new Vector3(-100, 0, -100); 
            }
            else
            {
                avatarStartPosition[1] = new Vector3[1];
                avatarStartPosition[1][0] = new Vector3(0.01f, 0, 0.01f);

                avatarStartPosition[2] = new Vector3[2];
                avatarStartPosition[2][0] = new Vector3(230, 0, -0);  
                avatarStartPosition[2][1] = new Vector3(-200, 0, -0);

                avatarStartPosition[3] = new Vector3[3];
                avatarStartPosition[3][0] = new Vector3(230, 0, 180); 
                avatarStartPosition[3][1] = new Vector3(-200, 0, 180);   
                avatarStartPosition[3][2] = new Vector3(-0, 0, -250);

                avatarStartPosition[4] = new Vector3[4];
                avatarStartPosition[4][0] = new Vector3(230, 0, 180);    
                avatarStartPosition[4][1] = new Vector3(-200, 0, 180);
                avatarStartPosition[4][2] = new Vector3(230, 0, -250);
                avatarStartPosition[4][3] = new Vector3(-200, 0, -250);
            }

            // Each preset sets both eyes, both eyebrows and the mouth; the avatars pick one by
            // state (neutral, hit, fainting, attacking, knocked out).
            Settings.customExpressionNeutral.LeftEye = AvatarEye.Neutral;
            Settings.customExpressionNeutral.RightEye = AvatarEye.Neutral;
            Settings.customExpressionNeutral.LeftEyebrow = AvatarEyebrow.Neutral;
            Settings.customExpressionNeutral.RightEyebrow = AvatarEyebrow.Neutral;
            Settings.customExpressionNeutral.Mouth = AvatarMouth.Neutral;

            Settings.customExpressionIsHitted.LeftEye = AvatarEye.Shocked;
            Settings.customExpressionIsHitted.RightEye = AvatarEye.Shocked;
            Settings.customExpressionIsHitted.LeftEyebrow = AvatarEyebrow.Raised;
            Settings.customExpressionIsHitted.RightEyebrow = AvatarEyebrow.Raised;
            Settings.customExpressionIsHitted.Mouth = (AvatarMouth)5;

            Settings.customExpressionIsFainting.LeftEye = AvatarEye.Confused;
            Settings.customExpressionIsFainting.RightEye = AvatarEye.Confused;
            Settings.customExpressionIsFainting.LeftEyebrow = AvatarEyebrow.Confused;
            Settings.customExpressionIsFainting.RightEyebrow = AvatarEyebrow.Confused;
            Settings.customExpressionIsFainting.Mouth = (AvatarMouth)3;

            Settings.customExpressionHasAttacked.LeftEye = AvatarEye.Angry;
            Settings.customExpressionHasAttacked.RightEye = AvatarEye.Angry;
            Settings.customExpressionHasAttacked.LeftEyebrow = AvatarEyebrow.Angry;
            Settings.customExpressionHasAttacked.RightEyebrow = AvatarEyebrow.Angry;
            Settings.customExpressionHasAttacked.Mouth = (AvatarMouth)8;

            Settings.customExpressionKnockOut.LeftEye = AvatarEye.Happy;
            Settings.customExpressionKnockOut.RightEye = AvatarEye.Happy;
            Settings.customExpressionKnockOut.LeftEyebrow = AvatarEyebrow.Raised;
            Settings.customExpressionKnockOut.RightEyebrow = AvatarEyebrow.Raised;
            Settings.customExpressionKnockOut.Mouth = (AvatarMouth)6;
        }

        /// <summary>
        /// Creates the managers and registers each one in game.Components so the framework updates
        /// and draws it. It then wires the collision, power-up, gameplay, AI and GUI helpers to the
        /// shared avatar list and creates the menu render target. The Scene itself is built later,
        /// in the first Update.
        /// </summary>
        public override void Initialize()
        {
            this.sceneManager = new SceneManager();

            this.animationManager = new AnimationManager(game, contentManager);
            game.Components.Add(animationManager);
            this.modelManager = new ModelManager(game, contentManager);
            game.Components.Add(modelManager);
            this.skydomeManager = new SkydomeManager(game, contentManager);
            game.Components.Add(skydomeManager);
            this.effectManager = new EffectManager(game, contentManager);
            game.Components.Add(effectManager);
            this.textureManager = new TextureManager(game, contentManager, graphicsDeviceManager);
            game.Components.Add(textureManager);
            this.videoManager = new VideoManager(game, contentManager, graphicsDeviceManager);
            game.Components.Add(videoManager);
            this.fontManager = new FontManager(game, contentManager, graphicsDeviceManager);
            game.Components.Add(fontManager);
            this.bloom = new Bloom(game, ref contentManager, ref graphicsDevice);
            game.Components.Add(bloom);

           // One particle system per value of ParticleSettingsEnum; the loop uses the value's name
           // as the settings name, so the enum must cover 0 to 13 in order.
           particleSystem = new Particle.ParticleSystem[14];
           for (int i = 0; i < particleSystem.Length; i++)
           {
                particleSystem[i] = new Particle.ParticleSystem(game, ref contentManager, ref graphicsDevice, ((Particle.ParticleSettingsEnum)i).ToString());
                game.Components.Add(particleSystem[i]);
           }

           SoundSystem soundSystem = Utility.SoundSystem;

           // The camera and light source are passed by ref to every avatar and to the Scene, so
           // all of them share these two instances.
           this.camera = new Camera(ref graphicsDeviceManager);
           this.lightSource = new LightSource();
           game.Components.Add(new GamerServicesComponent(game));

           this.boundingSphereAvatar = new BoundingSphereAvatar(ref graphicsDevice);
           this.avatarCollision = new AvatarCollision(ref avatarList);
           this.powerUpManager = new PowerUpManager(avatarList);
           this.gamePlay = new GamePlay(avatarList, fontManager, textureManager, powerUpManager);
           this.artificialIntelligence = new ArtificialIntelligence();
           this.aiManager = new AiManager(artificialIntelligence, this);
           Utility.RumbleComponent = Utility.RumbleComponent;
           this.gui = new Gui(ref textureManager, ref fontManager, ref avatarList, gamePlay);

           // Create a render target that's the same format as the back buffer 
           PresentationParameters pp = graphicsDevice.PresentationParameters;
           MenuScreenRenderTarget = new RenderTarget2D(graphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, 1,
               pp.BackBufferFormat, pp.MultiSampleType, pp.MultiSampleQuality);

           // Create the resolve texture that gets the resolved result from the render target. 
           MenuScreenResolveTexture = new ResolveTexture2D(graphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, 1,
               pp.BackBufferFormat);

            base.Initialize();
        }

        /// <summary>
        /// Builds a new avatar, places it at the start slot for the player count, and registers its
        /// bounding sphere and collision entries. The slot comes from the signed-in gamer index. A
        /// network player uses its player index instead, and AI mode forces slot 0. With
        /// numberOfPlayers 2 and slot 1, the avatar starts at avatarStartPosition[2][1].
        /// </summary>
        public Avatar AddAvatar(PlayerIndex playerIndex, bool networkPlayer, int numberOfPlayers)
        {
            int IndexOfAvatar = XboxManger.IntegerIndexOfSignedInGamer(playerIndex);
            if (networkPlayer)
                IndexOfAvatar = (int)playerIndex;

            if (Settings.useArtificialIntelligence)
                IndexOfAvatar = 0;

            PlayerIndex playerIndexOfAvatar = (PlayerIndex)IndexOfAvatar;
            // The slot must be below numberOfPlayers or the indexing throws; the same slot is
            // passed as both the avatar and network index, while the real controller index is
            // passed separately.
            Avatar avatar = new Avatar(ref effectManager, ref contentManager, ref graphicsDevice, animationManager, avatarStartPosition[numberOfPlayers][IndexOfAvatar], ref camera, ref lightSource, playerIndexOfAvatar, playerIndexOfAvatar, playerIndex, networkPlayer);
            avatar.isAiControlled = false;

            // A capture-camera player is never added to the fight list, yet it still gets
            // collision and bounding-sphere slots and is returned to the caller.
            if (!Settings.UseCaptureCamera || playerIndex != Settings.CaptureCameraPlayerIndex)
            {
                // The list is capped at four; past that, the avatar is returned and registered for
                // collision but not updated or drawn.
                if (avatarList.Count < 4)// max 4 players
                    avatarList.Add(avatar);
            }
    
            boundingSphereAvatar.AddAvatarBoundingsSphere(IndexOfAvatar);
            avatarCollision.AddAvatarCollision(IndexOfAvatar);

            // Only in a local AI game does the controlling player's avatar become the AI's
            // opponent reference.
            if (networkSession == null && Settings.useArtificialIntelligence && playerIndex == Settings.controllingPlayerIndex)
                artificialIntelligence.SetPlayerAvatar(avatar);

            return avatar;
        }

        /// <summary>
        /// Initialises an avatar the caller already created and adds it to the list. In AI mode the
        /// slot is forced to 1, next to the AI's slot 0.
        /// </summary>
        public void AddLocalAvatar(PlayerIndex localPlayerIndex, PlayerIndex localNetworkPlayerIndex, Avatar localAvatar, int numberOfPlayers, bool isNetworkGame)
        {
            int IndexOfAvatar = XboxManger.IntegerIndexOfSignedInGamer(localPlayerIndex);

            if (Settings.useArtificialIntelligence)
                IndexOfAvatar = 1;

            // The avatar's own index is taken before the network override below. In a network game
            // the avatar keeps its gamer or AI index, while its start position and collision slots
            // use localNetworkPlayerIndex.
            PlayerIndex playerIndexOfAvatar = (PlayerIndex)IndexOfAvatar;
            if (isNetworkGame)
                IndexOfAvatar = (int)localNetworkPlayerIndex;
            localAvatar.InitAvatar(ref effectManager, ref contentManager, ref graphicsDevice, animationManager, avatarStartPosition[numberOfPlayers][IndexOfAvatar], ref camera, ref lightSource, playerIndexOfAvatar, localNetworkPlayerIndex, localPlayerIndex, false);

            if (avatarList.Count < 4)// max 4 players
                avatarList.Add(localAvatar);
   
            boundingSphereAvatar.AddAvatarBoundingsSphere(IndexOfAvatar);
            avatarCollision.AddAvatarCollision(IndexOfAvatar);
        }

        /// <summary>
        /// Replaces the list entry at localPlayerIndex with a freshly initialised avatar. The list
        /// must already hold an entry at that index, and no new bounding-sphere or collision slot
        /// is added.
        /// </summary>
        public void InsertLocalAvatar(PlayerIndex localPlayerIndex, Avatar localAvatar, int numberOfPlayers)
        {
            int IndexOfAvatar = XboxManger.IntegerIndexOfSignedInGamer(localPlayerIndex);

            PlayerIndex playerIndexOfAvatar = (PlayerIndex)IndexOfAvatar;
            localAvatar.InitAvatar(ref effectManager, ref contentManager, ref graphicsDevice, animationManager, avatarStartPosition[numberOfPlayers][IndexOfAvatar], ref camera, ref lightSource, playerIndexOfAvatar, playerIndexOfAvatar, localPlayerIndex, false);

            avatarList.RemoveAt((int)localPlayerIndex);
            avatarList.Insert((int)localPlayerIndex, localAvatar);
        }

        /// <summary>
        /// Slots are released by avatar.PlayerIndex, so they line up only while that index matches
        /// the slot used when the avatar was added.
        /// </summary>
        public void RemoveAvatar(Avatar avatar)
        {
            avatarCollision.RemoveAvatarCollision(avatar.PlayerIndex);
            boundingSphereAvatar.RemoveAvatarBoundingSphere(avatar.PlayerIndex);

            avatarList.Remove(avatar);
        }

        public void RemoveAllAvatars()
        {
            // Walking backwards keeps the remaining indices valid while each RemoveAvatar shrinks
            // the list.
            for (int i = avatarList.Count - 1; i >= 0; i--)
                RemoveAvatar(avatarList[i]);

            avatarList.Clear();
        }

        protected override void LoadContent()
        {
            this.spriteBatch = new SpriteBatch(graphicsDevice);

            // textureBlack is used by Draw for the stereo 3D strip, so this must run before the
            // first Draw.
            textureManager.GetTexture("Black", out textureBlack);

            base.LoadContent();
        }

        /// <summary>
        /// Empties the shared avatar list in place and takes bloom, the content managers and the
        /// particle systems back out of game.Components.
        /// </summary>
        protected override void UnloadContent()
        {
            avatarList.Clear();

            game.Components.Remove(bloom);
            game.Components.Remove(effectManager);
            game.Components.Remove(skydomeManager);
            game.Components.Remove(modelManager);
            game.Components.Remove(animationManager);
            game.Components.Remove(textureManager);
            game.Components.Remove(fontManager);

            for (int i = 0; i < particleSystem.Length; i++)
                game.Components.Remove(particleSystem[i]);
        }

        /// <summary>
        /// Runs one frame. Order matters: the camera goes first, then gameplay, power-ups, input
        /// and AI. Collision follows, and it clears and recomputes hit regions before the hit and
        /// knockout counting reads them. Avatars, the scene and particles update last.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (isInitialization)
            {
                this.scene = new Scene(ref sceneManager, ref modelManager, ref effectManager, ref textureManager, ref skydomeManager, ref videoManager, ref particleSystem, ref graphicsDeviceManager, ref graphicsDevice, ref camera, ref lightSource, ref MenuScreenRenderTarget);
                this.isInitialization = false;
            }

            RumbleComponent.IsActive = IsActive;

            // The idle sway only starts once the menu render target carries the marker name, so
            // the Scene and menu image are ready. The rotation wobble is sin(t/2000)/100, about
            // ±0.01 with a period near 12.6 s. The arc wobble is ±0.0125 over about 17.6 s, and
            // the distance wobble is ±4 over about 22.6 s. The different periods and phase offsets
            // keep the motion from repeating in step.
            if (!IsGamePlaying && MenuScreenRenderTarget != null && MenuScreenRenderTarget.Name == "inititalized")
            {
                camera.Translation = this.CameraTranslation;
                camera.Rotation = this.CameraRotation + (float)(Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 2000)) / 100;
                camera.Arc = this.CameraArc + (float)(Math.Sin((gameTime.TotalGameTime.TotalMilliseconds / 2800) + 0.2f)) / 80;
                camera.Distance = this.CameraDistance + (float)(Math.Sin((gameTime.TotalGameTime.TotalMilliseconds / 3600) + 0.4f)) * 4.0f;
            }

            //Start animation
            if (Settings.useArtificialIntelligence && Settings.UseGamePlay && GamePlay.StartCountDown && gamePlay.CurrentCountDownTimer > 1)
            {
                // During the AI intro countdown the camera is placed by hand. A timer above 2
                // shows the (-300, 0, 340) side at rotation 2.6. Above 1 up to 2 it shows the
                // mirrored (300, 0, 340) side at -2.6. At 1 or below, automatic control comes
                // back.
                Settings.WithAutomaticCameraControl = false;
                camera.Distance = 420;
                camera.Arc = 0.5f;
                if (gamePlay.CurrentCountDownTimer > 2)
                {
                    camera.Translation = new Vector3(-300, 0, 340);
                    camera.Rotation = 2.6f;
                }
                else
                {
                    camera.Translation = new Vector3(300, 0, 340);
                    camera.Rotation = -2.6f;
                }
            }
            else
                Settings.WithAutomaticCameraControl = true;

            camera.Update(gameTime, ref gamePlay);

            if (IsActive && Settings.UseGamePlay)
                gamePlay.Update(gameTime, networkSession);

            if (Settings.UseGamePlay && Settings.UsePowerUps && !GamePlay.ShowCountDown && !GamePlay.IsGameOver && (IsGamePlaying == true))
                powerUpManager.Update(gameTime, networkSession, IsActive);

            // Local controller input is read only outside a network session.
            if (IsGamePlaying && networkSession == null)
                ProcessInput(gameTime);

            // The AI waits while the countdown is shown, so it cannot move before the players can.
            if (!GamePlay.ShowCountDown && IsActive && artificialIntelligence != null && Settings.useArtificialIntelligence)
                artificialIntelligence.Update(gameTime);
            
            UpdateCollision(gameTime, IsActive);

            // Every avatar's player state advances even while IsActive is false; only the full
            // avatar update further down is gated.
            for (int i = 0; i < avatarList.Count; i++)
            {
                avatarList[i].IsGamePaused = IsGamePaused;
                avatarList[i].AvatarPlayer.Update(gameTime);
            }

            if (IsGamePlaying)
            {
                for (int i = 0; i < avatarList.Count; i++)
                {
                    // A fighter's knockout points are the downs it caused: the sum over every
                    // avatar j of avatarList[j].Downs[i]. If avatar 0 was downed twice by avatar 1
                    // and avatar 2 once, avatar 1 scores 2.
                    avatarList[i].AvatarPlayer.KnockoutPoints = 0;
                    for(int j=0;j<avatarList.Count;j++)
                    {
                        avatarList[i].AvatarPlayer.KnockoutPoints += avatarList[j].AvatarPlayer.Downs[i];
                    }

                    // The display string is rebuilt only when the score changes, padded to two
                    // digits, so 7 shows as "07" and 12 as "12".
                    if (avatarList[i].AvatarPlayer.KnockoutPoints != avatarList[i].AvatarPlayer.PreviousKnockoutPoints)
                    {
                        if (avatarList[i].AvatarPlayer.KnockoutPoints < 10)
                            avatarList[i].AvatarPlayer.KnockoutPointsString = "0" + avatarList[i].AvatarPlayer.KnockoutPoints.ToString();
                        else
                            avatarList[i].AvatarPlayer.KnockoutPointsString = avatarList[i].AvatarPlayer.KnockoutPoints.ToString();
                    }
                    avatarList[i].AvatarPlayer.PreviousKnockoutPoints = avatarList[i].AvatarPlayer.KnockoutPoints;
                }

                //check total hit points
                for (int i = 0; i < avatarList.Count; i++)
                {
                    for (int j = 0; j < avatarList.Count; j++)
                    {
                        // HitRegion[j][0] marks that this frame avatar i was hit by avatar j, so i
                        // is flagged hit and j as having attacked.
                        if (avatarList[i].AvatarPlayer.HitRegion[j][0])
                        {
                            avatarList[i].AvatarPlayer.IsHitted = true;
                            avatarList[j].AvatarPlayer.HasAttacked = true;

                            // A down is counted once per faint. IsFaintingStart is set in the same
                            // step, so later frames of that hit cannot add another down. Network
                            // avatars are skipped here, so their downs are never counted locally.
                            if (avatarList[i].AvatarPlayer.HitPointsTotal >= avatarList[i].AvatarPlayer.HitPointsMax && !avatarList[i].AvatarPlayer.IsFaintingStart && !avatarList[i].AvatarPlayer.IsFainting && !avatarList[i].networkPlayer)
                            {
                                avatarList[i].AvatarPlayer.Downs[j]++;
                                avatarList[i].AvatarPlayer.IsFaintingStart = true;
                            }
                        }
                    }
                }
            }

            if (IsActive)
            {
                for (int i = 0; i < avatarList.Count; i++)
                    avatarList[i].Update(gameTime);

                scene.Update(gameTime);
                UpdateParticle(gameTime);
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Moves every initialised avatar's bounding spheres and refreshes the shared scene
        /// spheres. When active, it clears the hit, attack and block flags and the hit regions,
        /// then lets AvatarCollision compute this frame's contacts.
        /// </summary>
        public void UpdateCollision(GameTime gameTime, bool IsActive)
        {
            for (int i = 0; i < avatarList.Count; i++)
            {
                if (avatarList[i].IsAvatarInitialized == true)
                    boundingSphereAvatar.UpdateAvatar(avatarList[i]);
            }

            // Skipped on an empty list, so there are no avatar spheres to rebuild.
            if (avatarList.Count > 0)
                BoundingSphereAvatar.UpdateScene();

            if (IsActive)
            {
                for (int i = 0; i < avatarList.Count; i++)
                {
                    avatarList[i].AvatarPlayer.IsHitted = false;
                    avatarList[i].AvatarPlayer.HasAttacked = false;
                    avatarList[i].AvatarPlayer.HasBlocked = false;

                    // Only local avatars have their hit regions cleared; network avatars keep
                    // their HitRegion values across this reset. The loop covers four columns and
                    // one row per HitRegion entry.
                    if (!avatarList[i].networkPlayer)
                    {
                        for (int j = 0; j < 4; j++)
                            for (int k = 0; k < avatarList[i].AvatarPlayer.HitRegion.Length; k++)
                                avatarList[i].AvatarPlayer.HitRegion[k][j] = false;
                    }
                }

                avatarCollision.Update(gameTime);
            }
        }

        /// <summary>
        /// Emits scene, trail, dust, hit and firework particles at most once per 1000/60 ≈ 16.7 ms.
        /// Subtracting one step instead of zeroing keeps the leftover: at 20 ms frames, 3.3 ms
        /// carries into the next call. Only one step runs per call, so any extra backlog carries
        /// forward too.
        /// </summary>
        public void UpdateParticle(GameTime gameTime)
        {
            drawTimer += gameTime.ElapsedGameTime;
            if (Settings.WithParticle && drawTimer > TimeSpan.FromMilliseconds(1000.0 / 60))
            {
                drawTimer -= TimeSpan.FromMilliseconds(1000.0 / 60);

                switch (Settings.Scene)
                {
                    case SceneEnum.Urban_City:
                        {
                            // particleTime grows only on calls that pass the 60 Hz gate, and every
                            // 100 ms of it releases one puff from each of the four chimneys.
                            particleTime += gameTime.ElapsedGameTime;
                            if (particleTime > particleDuration)
                            {
                                particleTime -= particleDuration;
                                // Random.Next excludes its upper bound, so the +1 gives jitter of
                                // -5 to 5 inclusive on x and z and -10 to 10 on y.
                                particleSystem[(int)Particle.ParticleSettingsEnum.ChimneySmoke].AddParticle(new Vector3(396 + Utility.Random.Next(-5, 5 + 1), 75 + Utility.Random.Next(-10, 10 + 1), 96 + Utility.Random.Next(-5, 5 + 1)), Vector3.Zero);
                                particleSystem[(int)Particle.ParticleSettingsEnum.ChimneySmoke].AddParticle(new Vector3(396 + Utility.Random.Next(-5, 5 + 1), 70 + Utility.Random.Next(-10, 10 + 1), 51 + Utility.Random.Next(-5, 5 + 1)), Vector3.Zero);
                                particleSystem[(int)Particle.ParticleSettingsEnum.ChimneySmoke].AddParticle(new Vector3(220 + Utility.Random.Next(-5, 5 + 1), 165 + Utility.Random.Next(-10, 10 + 1), 659 + Utility.Random.Next(-5, 5 + 1)), Vector3.Zero);
                                particleSystem[(int)Particle.ParticleSettingsEnum.ChimneySmoke].AddParticle(new Vector3(-370 + Utility.Random.Next(-5, 5 + 1), 95 + Utility.Random.Next(-10, 10 + 1), 505 + Utility.Random.Next(-5, 5 + 1)), Vector3.Zero);
                            }
                            break;
                        }
                     case SceneEnum.City_Lights:
                        {
                            // Fire and smoke are added on every gated step, jittered by up to 12
                            // and 10 units around the barrel at (180, y, 340).
                            particleSystem[(int)Particle.ParticleSettingsEnum.BarrelFire].AddParticle(new Vector3(180 + Utility.Random.Next(-12, 12 + 1), 70, 340 + Utility.Random.Next(-12, 12 + 1)), Vector3.Zero);
                            particleSystem[(int)Particle.ParticleSettingsEnum.BarrelSmoke].AddParticle(new Vector3(180 + Utility.Random.Next(-10, 10 + 1), 115 + Utility.Random.Next(-20, 20 + 1), 340 + Utility.Random.Next(-10, 10 + 1)), Vector3.Zero);
                            break;
                        }    
                }

                for (int i = 0; i < avatarList.Count; i++)
                {
                    // The trail and hit systems are laid out one per avatar from AttackPlayer1 and
                    // Hit_Player_1, so avatar i uses base + i. This only works while the enum holds
                    // four consecutive entries for each.
                    avatarList[i].AvatarParticle.CalculateParticleTray(ref particleSystem[(int)Particle.ParticleSettingsEnum.AttackPlayer1 + i], gameTime);
                    // Every avatar shares the single Dust system.
                    avatarList[i].AvatarParticle.CalculateDust(ref particleSystem[(int)Particle.ParticleSettingsEnum.Dust], gameTime);

                    // The hit spark comes from the limb that matches the current attack animation:
                    // right foot, right forearm, left foot, or left forearm for left punches and
                    // slaps. For any other animation the position stays zero, and the Y > 10 test
                    // below then drops it.
                    if (avatarList[i].AvatarPlayer.HasAttacked)
                    {
                        Vector3 avatarPosition = Vector3.Zero;
                        if (avatarList[i].AvatarAnimator.CurrentAnimationType == AnimationType.KickRight || avatarList[i].AvatarAnimator.CurrentAnimationType == AnimationType.KickUpRight || avatarList[i].AvatarAnimator.CurrentAnimationType == AnimationType.KickDownRight || avatarList[i].AvatarAnimator.CurrentAnimationType == AnimationType.KickHalfRotate || avatarList[i].AvatarAnimator.CurrentAnimationType == AnimationType.KickFullRotate)
                            avatarPosition = BoundingSphereAvatar.boundingSpherePlayer[i][(int)HitRegionIndex.RIGHT_FOOT].Center;
                        else if (avatarList[i].AvatarAnimator.CurrentAnimationType == AnimationType.PunchRight)
                            avatarPosition = BoundingSphereAvatar.boundingSpherePlayer[i][(int)HitRegionIndex.RIGHT_FOREARM].Center;
                        else if (avatarList[i].AvatarAnimator.CurrentAnimationType == AnimationType.KickLeft || avatarList[i].AvatarAnimator.CurrentAnimationType == AnimationType.KickUpLeft || avatarList[i].AvatarAnimator.CurrentAnimationType == AnimationType.KickDownLeft)
                            avatarPosition = BoundingSphereAvatar.boundingSpherePlayer[i][(int)HitRegionIndex.LEFT_FOOT].Center;
                        else if (avatarList[i].AvatarAnimator.CurrentAnimationType == AnimationType.PunchLeft || avatarList[i].AvatarAnimator.CurrentAnimationType == AnimationType.Slap)
                            avatarPosition = BoundingSphereAvatar.boundingSpherePlayer[i][(int)HitRegionIndex.LEFT_FOREARM].Center;

                        // Also skips limbs at or below height 10, near the floor.
                        if (avatarPosition.Y > 10)
                            particleSystem[(int)(Particle.ParticleSettingsEnum.Hit_Player_1 + i)].AddParticle(avatarPosition, Vector3.Zero);
                    }
                }

                #region Firework
                if (Settings.IsFirework)
                {
                    // The index advances only when the firework survives, so removing an entry
                    // does not skip the one that shifts into its place.
                    for (int i = 0; i < firework.Count; )
                    {
                        if (!firework[i].Update(gameTime))
                        {
                            firework.RemoveAt(i);
                            continue;
                        }
                        i++;
                    }

                    fireworkTimer -= gameTime.ElapsedGameTime;

                    if (fireworkTimer <= TimeSpan.Zero)
                    {
                        firework.Add(new Particle.Firework(particleSystem[(int)Particle.ParticleSettingsEnum.FireworkTrail], particleSystem[(int)Particle.ParticleSettingsEnum.FireworkExplosion]));
                        SoundSystem.Play2DCueAndForget("sfx_firework_trail");
                        // The next delay is (random 0 to 1 + 0.5) × 2000 ms, so launches come
                        // every 1000 to 3000 ms. Adding to the timer keeps any overshoot below
                        // zero.
                        fireworkTimer += TimeSpan.FromMilliseconds(
                        (Utility.Random.NextDouble() + 0.5) *
                        fireworkTimespan.TotalMilliseconds);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Updates input for each local, human-controlled avatar, then movement for every avatar.
        /// During a countdown or game over, active human input is reset instead of read, so held
        /// buttons do not act when play resumes.
        /// </summary>
        public void ProcessInput(GameTime gameTime)
        {
            for (int i = 0; i < avatarList.Count; i++)
            {
                //lock controller input if there is a countdown or game over
                if (IsActive && (avatarList[i].isAiControlled == false) && !GamePlay.ShowCountDown && !GamePlay.IsGameOver)
                {
                    if (avatarList[i].AvatarInput != null)
                        avatarList[i].AvatarInput.Update(gameTime);
                }
                else
                    if (IsActive && (avatarList[i].isAiControlled == false))
                        if (avatarList[i].AvatarInput != null)
                            avatarList[i].AvatarInput.ResetInput();

                // Movement advances for AI and human avatars alike, whether or not input was read
                // this frame.
                avatarList[i].AvatarMovement.Update(gameTime);
            }
        }

        /// <summary>
        /// Clears colour and depth, then enables depth testing and turns off blending before the
        /// scene draws. Bloom is applied over the finished scene. The stereo strip and the HUD are
        /// sprite passes drawn on top.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.GraphicsDevice.Clear(ClearOptions.DepthBuffer | ClearOptions.Target, Color.Black, 1.0f, 0);
            base.GraphicsDevice.RenderState.DepthBufferEnable = true;
            base.GraphicsDevice.RenderState.AlphaBlendEnable = false;

            if (Settings.RenderScene)
                scene.Draw(ref avatarList, ref powerUpManager.allPowerUps, gameTime, IsGamePaused);
       
            if(Settings.WithBloom)
                bloom.DrawBloom(gameTime);

            #region Stereo 3D
            if (Settings.WithStereo3D)
            {
                // In stereo 3D mode, a black strip 4 pixels high is drawn across the full
                // back-buffer width at the top of the screen.
                spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                spriteBatch.Draw(textureBlack, new Rectangle(0, 0, graphicsDeviceManager.PreferredBackBufferWidth, 4), new Rectangle(0, 0, textureBlack.Width, textureBlack.Height), Color.White);
                spriteBatch.End();
            } 
            #endregion

            if (IsGamePlaying)
            {
                // SaveStateMode.SaveState restores the render state after the sprite batch, so the
                // next frame's 3D draw starts from the settings it set.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                SpriteFont spriteFont = fontManager.fontSprite[fontManager.GetFontNumber("Miramonte_Regular_Small")];

                this.gui.Draw(spriteBatch, gameTime);
                this.gamePlay.Draw(gameTime, spriteBatch);

                if (Settings.ShowInfoText && Settings.WithStereo3D)
                {
                    // The same text is drawn twice, black one pixel down and right, then white on
                    // top, which gives it a drop shadow.
                    spriteBatch.DrawString(spriteFont, "EyeDistance: " + Settings.EyeDistance + ";" + Settings.EyeDistanceFactor, new Vector2(21, 141), Color.Black);
                    spriteBatch.DrawString(spriteFont, "EyeDistance: " + Settings.EyeDistance + ";" + Settings.EyeDistanceFactor, new Vector2(20, 140), Color.White);
                }                

                spriteBatch.End();
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// Called by the observed subject; copies its active state into IsActive, which Update
        /// reads on the next frame.
        /// </summary>
        public void UpdateObserverState(ObserverSubject observerSubject)
        {
            IsActive = observerSubject.IsActiveObserverState;
        }
    }
}
