/*
 * Holds the menu's shared configuration as public static members: nag-screen and attract-mode
 * timings in milliseconds, texture and effect slots, asset names for content, sound names and
 * screen positions. Each Texture2D or Effect slot is declared beside a string field whose name
 * matches it, and the slot stays null until some code assigns it, so it must be filled before
 * anything draws with it. Every member except the attract-mode timer is a mutable static, so a
 * change made by one screen is seen by all others. The timings are plain products: 90 * 1000 gives
 * 90000 ms before attract mode, and 60 * 1000 gives 60000 ms for the demo screen.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using UtilityLib;
#endregion

namespace AvatarKarateMenu {
    /// <summary>
    /// Static class that provides centralized management of menu settings.
    /// </summary>
    static class MenuSettings {
        // number of first nag screen to be displayed
        public static int NagScreenAmount = 4;
        // current number of first nag screen
        public static int NagScreenCurrentNumber = -1;
        // time before attract mode is enabled (mode demonstrating skills by default)
        public const int attrackModeTimer = 90 * 1000;
        // attract mode is enabled or not
        public static bool attrackModeActive = false;
        // time for demo screen in ms
        public static int NagScreenTime = 60 * 1000;
        // check if we are rendering our menu to a texture
        public static bool IsMenuRenderingToTexture = false;

        #region Textures
        /// <summary>
        /// Texture slots pair with the filename fields further down by name, for example
        /// textureMenuBackground with filenameMenuBackground. A slot read before assignment is
        /// null.
        /// </summary>
        public static Texture2D textureLoadingAnimation;
        // menu
        public static Texture2D textureMenuBackground;
        /// <summary>
        /// The overlay and foreground are separate references from the background, so replacing one
        /// leaves the other two untouched.
        /// </summary>
        public static Texture2D textureMenuBackgroundOverlay;
        public static Texture2D textureMenuForeground;
        // first nag screen
        public static Texture2D textureNagScreenBackground;
        // message box
        public static Texture2D textureMessageBoxBackground;
        // purchase screen
        public static Texture2D texturePurchaseBackground;
        // demo screen
        public static Texture2D[] textureNagScreen;
        // blank screen
        public static Texture2D textureBlank;
        // controller help screen
        public static Texture2D textureControllerDescription;        
		// how to play
		public static Texture2D textureHowToPlay;
        // controller selection screen
        public static Texture2D textureControllerSelection;
        // menu logo
        public static Texture2D textureLogoSun;
        /// <summary>
        /// The full logo and its Lower and Upper pieces are three independent slots, each with its
        /// own asset name, so they can be drawn apart or together.
        /// </summary>
        public static Texture2D textureLogoAvatarKarate;
        public static Texture2D textureLogoAvatarKarateLower;
        public static Texture2D textureLogoAvatarKarateUpper;
        // money screen
        public static Texture2D textureVersus;
        /// <summary>
        /// These sit under a money-screen heading while their asset names sit under a
        /// winning-screen heading; the pairing follows the field names, not the headings.
        /// </summary>
        public static Texture2D texturePowerBar;
        // background for credits
        public static Texture2D textureCredits;
        // highscore screen
        public static Texture2D textureHighscoreCharacter;
        public static Texture2D textureHighscoreTable;
        // sterescopic glasses screen
        public static Texture2D textureAnaglyphGlasses;
        /// <summary>
        /// There is one stage slot per colour pairing, and each matches the anaglyph asset name
        /// with the same suffix.
        /// </summary>
        public static Texture2D textureStageAnaglyphRedCyan;
        public static Texture2D textureStageAnaglyphRedGreen;
        public static Texture2D textureStageAnaglyphRedBlue;
        public static Texture2D textureStageAnaglyphGreenMagenta;
        // password screeen
        public static Texture2D textureStageLocked;
        // mode selection screen
        public static Texture2D textureStageDojo;
        /// <summary>
        /// The day and night roof stages are separate textures rather than one texture tinted at
        /// draw time.
        /// </summary>
        public static Texture2D textureStageRoofDay;
        public static Texture2D textureStageRoofNight;
        public static Texture2D textureStagePlayground;
        // frames
        public static Texture2D textureFrameEmpty;
        /// <summary>
        /// Six frame variants differ only by name suffix; the Mirror and Multiple suffixes combine,
        /// giving TransparentMirrorMultiple as its own slot.
        /// </summary>
        public static Texture2D textureFrameFull;
        public static Texture2D textureFrameTransparent;
        public static Texture2D textureFrameTransparentMirror;
        public static Texture2D textureFrameTransparentMultiple;
        public static Texture2D textureFrameTransparentMirrorMultiple;
        // horizontal and vertical lines
        public static Texture2D textureBarHorizontal;
        public static Texture2D textureBarVertical;
        /// <summary>
        /// This is the only Effect slot here, and its asset name points into the Effect folder
        /// rather than the Texture folder.
        /// </summary>
        public static Effect effectTransparent;

        // main menu
        public static string filenameLoadingAnimation = "Texture\\Menu\\Loading_Animation";
        /// <summary>
        /// Each path uses escaped backslashes, so a string such as
        /// "Texture\\Menu\\Background_Titel" holds single backslashes between folder parts, and
        /// none of the names carries a file extension.
        /// </summary>
        public static string filenameMenuBackground = "Texture\\Menu\\Background_Titel";
        public static string filenameMenuBackgroundOverlay = "Texture\\Menu\\Background_Overlay";
        public static string filenameMenuForeground = "Texture\\Menu\\Foreground_Titel";
        // first nag screen
        public static string filenameNagScreenBackground = "Texture\\Menu\\Background_NagScreen";
        // message box
        public static string filenameMessageBoxBackground = "Texture\\Menu\\Background_MessageBox";
        // purchase screen
        public static string filenamePurchaseBackground = "Texture\\Menu\\Background_Purchase";
        // demo screen
        public static string filenameNagScreen = "Texture\\Menu\\Nag_Screen";
        // blank screen
        public static string filenameBlank = "Texture\\Menu\\Background_Blank";
        // controller help screen
        public static string filenameControllerDescription = "Texture\\Menu\\Controller_Description";        
        // how to play
		public static string filenameHowToPlay = "Texture\\Menu\\How_To_Play";
        // controller selection screen
        public static string filenameControllerSelection = "Texture\\Menu\\Controller_Selection";
        // menu logo
        public static string filenameLogoSun = "Texture\\Menu\\Logo_Sun";
        /// <summary>
        /// The Lower and Upper names extend the base logo name with a suffix, matching the three
        /// logo slots above.
        /// </summary>
        public static string filenameLogoAvatarKarate = "Texture\\Menu\\Logo_AvatarKarate";
        public static string filenameLogoAvatarKarateLower = "Texture\\Menu\\Logo_AvatarKarate_Lower";
        public static string filenameLogoAvatarKarateUpper = "Texture\\Menu\\Logo_AvatarKarate_Upper";        
        // winning screen
        public static string filenameVersus = "Texture\\Menu\\Versus";
        public static string filenamePowerBar = "Texture\\Menu\\Power_Bar";
        // credits screen
        public static string filenameCredits = "Texture\\Menu\\Credits";
        // highscore screen
        public static string filenameHighscoreCharacter = "Texture\\Menu\\Highscore_Character";
        public static string filenameHighscoreTable = "Texture\\Menu\\Highscore_Table";
        // sterescopic glasses screen
        public static string filenameAnaglyphGlasses = "Texture\\Menu\\Anaglyph_Glasses";
        /// <summary>
        /// The four anaglyph stage names share the Stage_Anaglyph_ prefix and differ only in the
        /// colour-pair suffix.
        /// </summary>
        public static string filenameStageAnaglyphRedCyan = "Texture\\Menu\\Stage_Anaglyph_RedCyan";
        public static string filenameStageAnaglyphRedGreen = "Texture\\Menu\\Stage_Anaglyph_RedGreen";
        public static string filenameStageAnaglyphRedBlue = "Texture\\Menu\\Stage_Anaglyph_RedBlue";
        public static string filenameStageAnaglyphGreenMagenta = "Texture\\Menu\\Stage_Anaglyph_GreenMagenta";
        // password screeen
        public static string filenameStageLocked = "Texture\\Menu\\Stage_Locked";
        // mode selection screen
        public static string filenameStageDojo = "Texture\\Menu\\Stage_Dojo";
        /// <summary>
        /// The mode-selection stage names share the Stage_ prefix with the locked-stage name above;
        /// only the suffix tells them apart.
        /// </summary>
        public static string filenameStageRoofDay = "Texture\\Menu\\Stage_Roof_Day";
        public static string filenameStageRoofNight = "Texture\\Menu\\Stage_Roof_Night";
        public static string filenameStagePlayground = "Texture\\Menu\\Stage_Playground";
        // frames
        public static string filenameFrameEmpty = "Texture\\Menu\\Frame_Empty";
        /// <summary>
        /// The frame names mirror the six frame slots suffix for suffix.
        /// </summary>
        public static string filenameFrameFull = "Texture\\Menu\\Frame_Full";
        public static string filenameFrameTransparent = "Texture\\Menu\\Frame_Transparent";
        public static string filenameFrameTransparentMirror = "Texture\\Menu\\Frame_Transparent_Mirror";
        public static string filenameFrameTransparentMultiple = "Texture\\Menu\\Frame_Transparent_Multiple";
        public static string filenameFrameTransparentMirrorMultiple = "Texture\\Menu\\Frame_Transparent_Mirror_Multiple";
        // horizontal and vertical lines
        public static string filenameBarHorizontal = "Texture\\Menu\\Bar_Horizontal";
        public static string filenameBarVertical = "Texture\\Menu\\Bar_Vertical";
        // semi transparent shader
        public static string filenameEffectTransparent = "Effect\\Transparent";

        // network
        public static string filenameNetworkChatAble = "Texture\\NetworkIcons\\chat_able";
        /// <summary>
        /// The four chat icon names share the NetworkIcons folder, which is kept apart from the
        /// Menu folder used by the other textures.
        /// </summary>
        public static string filenameNetworkChatMute = "Texture\\NetworkIcons\\chat_mute";
        public static string filenameNetworkChatReady = "Texture\\NetworkIcons\\chat_ready";
        public static string filenameNetworkChatTalking = "Texture\\NetworkIcons\\chat_talking";

        #endregion

        #region Sounds
        // filename constants for loading menu sounds
        public static string soundMenuMoveNext = "Sound\\menu_move";
        /// <summary>
        /// Moving forward and backward use different sound names, so the two directions can sound
        /// different.
        /// </summary>
        public static string soundMenuMovePrevious = "Sound\\menu_move_previous";
        public static string soundMenuEnter = "Sound\\menu_enter";
        public static string soundMenuLeave = "Sound\\menu_leave";
        public static string soundMenuScroll = "Sound\\menu_scroll";
        public static string soundMenuInvalidSelection = "Sound\\menu_invalid_selection";
        // filename constants for loading menu music tracks
        public static bool playMenuMusic = true;
        /// <summary>
        /// Both music switches default to true, and any code may clear them at run time because
        /// they are plain static fields.
        /// </summary>
        public static string soundMenuMusicTrack = "Sound\\avatarkarate_menu";
        public static bool useIngameMusic = true;
        /// <summary>
        /// The array holds two track names, so valid indexes are 0 and 1, and any index chosen into
        /// it must stay below its Length.
        /// </summary>
        public static string[] soundIngameMusicTracks = { "Sound\\karate_level0", "Sound\\karate_level1" };

        #endregion

        #region Positions
        // common positions
        public static Vector2 positionMenuTitle = new Vector2(GlobalSettings.PreferredBackBufferWidth * 0.1f, GlobalSettings.PreferredBackBufferHeight * 0.1f);
        /// <summary>
        /// The positions are fractions of the preferred back buffer size, computed once when the
        /// class is initialized, so later changes to that size do not move them. At 1280 by 720,
        /// the title lands at (128, 72) and the entry at (646.4, 144).
        /// </summary>
        public static Vector2 positionMenuEntry = new Vector2(GlobalSettings.PreferredBackBufferWidth * 0.505f, GlobalSettings.PreferredBackBufferHeight * 0.20f);
        public static Vector2 positionMenuEntryDescription = new Vector2(GlobalSettings.PreferredBackBufferWidth * 0.1f, GlobalSettings.PreferredBackBufferHeight * 0.845f);
        /// <summary>
        /// Both buttons sit on the row at 0.825 of the height; at 1280 by 720 that is y 594, with x
        /// at 832 for select-and-back and 1024 for back.
        /// </summary>
        public static Vector2 positionSelectAndBack = new Vector2(GlobalSettings.PreferredBackBufferWidth * 0.65f, GlobalSettings.PreferredBackBufferHeight * 0.825f);
        public static Vector2 positionBack = new Vector2(GlobalSettings.PreferredBackBufferWidth * 0.80f, GlobalSettings.PreferredBackBufferHeight * 0.825f);

        /// <summary>
        /// position for special buttons which can be displayed instead of the titel
        /// </summary>
        public static Vector2 positionSpecialButtonOne = new Vector2(GlobalSettings.PreferredBackBufferWidth * 0.50f, GlobalSettings.PreferredBackBufferHeight * 0.825f);
        /// <summary>
        /// The special buttons step left by 0.15 of the width along the same 0.825 row; at 1280
        /// wide, x is 640, 448 and 256 for buttons one, two and three.
        /// </summary>
        public static Vector2 positionSpecialButtonTwo = new Vector2(GlobalSettings.PreferredBackBufferWidth * 0.35f, GlobalSettings.PreferredBackBufferHeight * 0.825f);
        public static Vector2 positionSpecialButtonThree = new Vector2(GlobalSettings.PreferredBackBufferWidth * 0.20f, GlobalSettings.PreferredBackBufferHeight * 0.825f);
        #endregion

    }
}
