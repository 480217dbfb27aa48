#region Using Directives

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using UtilityLib;
using Particle;

#endregion Using Directives

namespace AvatarKarateGame
{
    #region Light

    /// <summary>
    /// types of the light sources
    /// </summary>
    public enum LightSourceEnum
    {
        //Three basic effect light sources
        BasicEffectDefault0,
        /// <summary>
        /// Default0–2 keep their order, so their values stay 0–2 and can be used as matching
        /// indices.
        /// </summary>
        BasicEffectDefault1,
        BasicEffectDefault2,

        //A deactivated light source
        Disabled,

        //Two colored lights
        BasicEffectYellow,
        BasicEffectRed
    }

    /// <summary>
    /// presets for setting the light
    /// </summary>
    public enum LightSettingEnum
    {
        Roof_at_Daytime,
        Roof_by_Night,
        Dojo,
        Playground,
        BasicEffectDefaultLight0,
        BasicEffectDefaultLight1,
        BasicEffectDefaultLight2,
        BasicEffectDefaultLights,
        /// <summary>
        /// The trailing comma is allowed; _EnumLength still equals the number of presets.
        /// </summary>
        _EnumLength,
    }

    #endregion Light

    #region Shapes

    /// <summary>
    /// a compressed forrm of shapes that will be generated
    /// </summary>
    public enum ShapeEnum
    {
        Cube,
        Quad
    }

    #endregion

    #region Time Span in µs

    /// <summary>
    /// Time Spans for all the modules of the game
    /// </summary>
    public enum TimeSpanGpuEnum
    {
        Start,
        SceneShadowMap,
        Skydome,
        Scene,
        SceneTransparency, 
        PowerUps,
        SceneShadow,
        Avatar,
        Particle,
        AvatarShadow,
        BoundingSpheres,
        Bloom,
        /// <summary>
        /// Each entry indexes a timing slot, and _EnumLength sizes that table.
        /// </summary>
        _EnumLength
    }

    #endregion Time Span

    #region Skydome

    /// <summary>
    /// presets for skydomes
    /// </summary>
    public enum SkydomeEnum
    {
        Dubai_Morning,
        Dubai_Night,
        Forest_Dark,
        Sunset,
        _EnumLength
    }

    #endregion Skydome

    #region Scene

    /// <summary>
    /// presets for scenes
    /// </summary>
    public enum SceneEnum
    {
        Urban_City,
        City_Lights,
        Ancient_Dojo,
        Playground,
        _EnumLength
    }


    #endregion Scene

    #region Settings

    /// <summary>
    /// Game-wide values shared by the game, the menus and the loader. Members that nothing writes
    /// are the game's configuration; the others start at the values a first match uses.
    /// </summary>
    public static class Settings
    {
        #region Match

        /// <summary>
        /// Number of avatars in the match, 1 to 4; it selects the row of start positions.
        /// </summary>
        public static int AvatarAmount = 2;
        /// <summary>
        /// The player count restored when a match against the computer is left.
        /// </summary>
        public static int AvatarAmountOriginal = 2;
        /// <summary>
        /// Hit points an avatar takes before it faints.
        /// </summary>
        public static int AvatarHitPointsMax = 100;
        /// <summary>
        /// Divides every animation speed; 1 plays at normal speed, 2 at half speed.
        /// </summary>
        public static float AvatarSlowMotionFactor = 1.0f;
        /// <summary>
        /// How long a fainted avatar stays down before its hit points are cleared.
        /// </summary>
        public static TimeSpan FaintDuration = TimeSpan.FromSeconds(3);
        /// <summary>
        /// Percent of AvatarHitPointsMax a player may lose in a round that still counts as
        /// excellent.
        /// </summary>
        public static int ExcellentRoundDifference = 10;

        /// <summary>
        /// Rules of the match; 0 means no limit. timeLimit is in minutes.
        /// </summary>
        public static int numberOfRounds = 3;
        public static int numberOfKnockouts = 0;
        public static int timeLimit = 3;
        /// <summary>
        /// The rules kept while a match against the computer uses its own.
        /// </summary>
        public static int previousRounds = 3;
        public static int previousKnockouts = 0;
        public static int previousTime = 3;
        public static bool previousPowerUpSetting = true;

        public static bool UseGamePlay = true;
        public static bool UseGameGui = true;
        public static bool UsePowerUps = true;
        public static bool useArtificialIntelligence = false;
        public static AiLevel currentAiLevel = AiLevel.Easy;
        public static int CurrentOpponent = 0;
        public static bool IsUnlockNextOpponent = false;
        public static bool IsFirework = false;

        /// <summary>
        /// The score of the last won match against the computer, waiting to be stored.
        /// </summary>
        public static bool StoreHighscore = false;
        public static string HighscoreGamertag = "";
        public static int HighscoreValue = 0;
        public static int HighscoreOpponent = 0;

        public static PlayerIndex controllingPlayerIndex = PlayerIndex.One;

        /// <summary>
        /// Corners of the arena floor: X is world X and Y is world Z. UpperLeftCorner must stay
        /// below LowerRightCorner on both axes.
        /// </summary>
        public static Vector2 UpperLeftCorner = new Vector2(-400, -400);
        public static Vector2 LowerRightCorner = new Vector2(400, 400);

        /// <summary>
        /// Where the avatars stand after the match, indexed by final placing: X and Z on the
        /// floor, Y the lift onto the podium.
        /// </summary>
        public static Vector3[] victoryPositions = new Vector3[] { new Vector3(-210, 30, 120),
                                                                   new Vector3(-260, 20, 120),
                                                                   new Vector3(-160, 10, 120),
                                                                   new Vector3(-210, 0, 200) };

        /// <summary>
        /// Faces shown for the avatar states; fields, so that their parts can be set one by one.
        /// </summary>
        public static AvatarExpression customExpressionNeutral;
        public static AvatarExpression customExpressionIsHitted;
        public static AvatarExpression customExpressionIsFainting;
        public static AvatarExpression customExpressionHasAttacked;
        public static AvatarExpression customExpressionKnockOut;

        #endregion Match

        #region Scene

        public static SceneEnum Scene = SceneEnum.Urban_City;
        public static SkydomeEnum Skydome = SkydomeEnum.Dubai_Morning;
        public static bool RenderScene = true;
        public static bool WithAntiAliasing = false;
        public static bool WithSceneModel = true;
        public static bool WithSkydome = true;
        public static bool WithAvatarModel = true;
        public static bool WithAvatarColorBlending = true;
        public static bool WithGameGui = true;
        public static bool WithParticle = true;
        public static bool WithShadow = true;
        public static bool WithShadowBlur = true;
        public static bool WithDynamicShadow = false;
        public static bool WithFog = false;
        public static bool WithBloom = true;
        public static bool WithVideo = false;
        /// <summary>
        /// Width and height of the shadow map in texels.
        /// </summary>
        public static int ShadowMapSize = 1024;
        /// <summary>
        /// Name of the video shown on the scene's screens when WithVideo is on.
        /// </summary>
        public static string VideoMenuName = "Menu";

        public static bool WithStereo3D = false;
        public static Stereo3DGlassTypeEnum GlassType = Stereo3DGlassTypeEnum.RedCyan;
        public static Stereo3EyeDistanceEnum EyeDistance = Stereo3EyeDistanceEnum.Medium;
        /// <summary>
        /// Share of the eye offset that also moves each eye's target; 0 makes the eyes meet at
        /// the target, 1 keeps them parallel.
        /// </summary>
        public static float EyeDistanceFactor = 0.5f;

        /// <summary>
        /// Statistics of the scene models, counted when the scenes are set up.
        /// </summary>
        public static int CounterMeshes;
        public static int CounterParts;
        public static int CounterFaces;
        public static int CounterVertices;

        #endregion Scene

        #region Camera

        public static bool WithAutomaticCameraControl = true;
        public static bool WithFixedCamera = false;
        /// <summary>
        /// With UseCaptureCamera the pad CaptureCameraPlayerIndex steers the camera and its
        /// avatar is left out of the fight.
        /// </summary>
        public static bool UseCaptureCamera = false;
        public static bool UseCameraWithLeftStick = false;
        public static PlayerIndex CaptureCameraPlayerIndex = PlayerIndex.Four;

        #endregion Camera

        #region Debug

        public static bool useDebugStartPositions = false;
        public static bool ShowInfoText = false;
        public static bool ShowPerformanceMonitor = false;

        #endregion Debug
    }

    #endregion Settings
}
