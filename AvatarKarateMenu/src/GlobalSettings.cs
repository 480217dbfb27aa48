/*
 * Holds process-wide static state shared across the menu and game: the 1280×720 reference
 * resolution and the current back buffer's scale against it, fonts and their content paths,
 * references to the running game objects, per-player names, pictures and avatars, and flags for
 * sign-in, storage, saving, loading and pausing. Nothing here loads or acts on anything. Every
 * member is a public static field, constant or enum, so other code sets and reads these values,
 * and they take effect only where that code checks them. The back buffer fields are computed once,
 * when the class's static fields are first initialized.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using UtilityLib;
using AvatarKarateGame;

namespace AvatarKarateMenu
{
    /// <summary>
    /// Because the class is static and has no static constructor, its field initializers run in the
    /// order written, at some point before first use; the back buffer scale fields below rely on
    /// that order.
    /// </summary>
    public static class GlobalSettings
    {
        #region FIELDS
        /// <summary>
        /// Reference resolution that the scale factors divide by; at exactly 1280×720 both scales
        /// come out as 1.
        /// </summary>
        public const int defaultResolutionWidth = 1280;
        public const int defaultResolutionHeight = 720;

        #region Fonts
        /// <summary>
        /// These have no initializers, so each font is null until some code assigns it; the
        /// Filename* strings further down hold content paths with matching names.
        /// </summary>
        public static SpriteFont FontController;
        public static SpriteFont FontSmall;
        public static SpriteFont FontMedium;
        public static SpriteFont FontLarge;
        public static SpriteFont FontBoldMedium;
        public static SpriteFont FontBoldLarge;
        public static SpriteFont FontBoldBig;
        #endregion

        #region Game global
        public static AvatarKarate AvatarKarate;
        public static GraphicsDeviceManager GraphicsDeviceManager;
        public static Game Game;
        /// <summary>
        /// Both player indexes default to PlayerIndex.One, the enum's zero value, until assigned,
        /// and playerIndexChoosen starts false.
        /// </summary>
        public static PlayerIndex controllingPlayerIndex;
        public static PlayerIndex gamestartPlayerIndex;
        public static bool playerIndexChoosen = false;
        #endregion

        #region Signed-in player and Highscore states
        public static PlayerSettings PlayerSettings;
        public static Highscore Highscore;
        #endregion

        #region Manual exceptions
        public static bool UnlockAllStagesAndOpponents = false;
        #endregion

        #region Custom screen states
        public static bool CreateNewHighscore = false;
        public static bool IsStartScreenShownAfterLoading = true;
        #endregion

        #region Profile, storage device and awards states
        public static bool IsProfileSignedIn = false;
        public static bool IsStorageDeviceReady = false;
        public static bool LoadPressStartScreen = false;
        #endregion

        #region Support widescreen TV
        // Seems that the preferred back buffer settings are not saved in the xbox profile setting, but the widescreen setting is.
        public static int PreferredBackBufferWidth = Utility.GraphicsDeviceManager.PreferredBackBufferWidth;
        /// <summary>
        /// Copied from Utility.GraphicsDeviceManager once, during static initialization, so a later
        /// change to the device's back buffer is not reflected here unless these fields are
        /// reassigned.
        /// </summary>
        public static int PreferredBackBufferHeight = Utility.GraphicsDeviceManager.PreferredBackBufferHeight;
        /// <summary>
        /// Declared after the width and height so those are already read when these run, and cast
        /// to float so the division is not integer division. Example: 1920×1080 gives 1920/1280 =
        /// 1.5 and 1080/720 = 1.5; 640×480 gives 0.5 and about 0.667, where integer division would
        /// give 0 for both.
        /// </summary>
        public static float PreferredBackBufferScaleWidth = (float)PreferredBackBufferWidth / defaultResolutionWidth;
        public static float PreferredBackBufferScaleHeight = (float)PreferredBackBufferHeight / defaultResolutionHeight;
        #endregion

        #region File Names
        /// <summary>
        /// Backslash-separated asset paths with no file extension; each doubled backslash in a
        /// literal is a single backslash in the string.
        /// </summary>
        public static string FilenameFontController = "Font\\Controller";
        public static string FilenameFontSmall = "Font\\Miramonte_Regular_Small";
        public static string FilenameFontMedium = "Font\\Miramonte_Regular_Medium";
        public static string FilenameFontLarge = "Font\\Miramonte_Regular_Large";
        public static string FilenameFontBoldMedium = "Font\\Miramonte_Bold_Medium";
        public static string FilenameFontBoldLarge = "Font\\Miramonte_Bold_Large";
        public static string FilenameFontBoldBig = "Font\\Miramonte_Bold_Big";
        #endregion

        /// <summary>
        /// The tags, pictures and avatars each have four slots. The tags start as placeholder
        /// names, while every picture and avatar slot starts null.
        /// </summary>
        public static string[] playerGamerTags = new string[4] { "Player One", "Player Two", "Player Three", "Player Four" };
        public static Texture2D[] playerGamerPictures = new Texture2D[4];
        public static Avatar[] playerAvatars = new Avatar[4];

        public static string PreviousProfileSignedInGamerTag = "";
        
        // The following enumeration is used to find out what draw order the component should have. To move a GameComponent in 
        // front of another just change the enumeration value. E.g.: We want debug console and frame rate info to be shown
        // in front of other components (such as the screen manager). Hence, the enumeration value for FrameRateCounter is 110
        // and DebugConsole is 120
        public enum ComponentDrawOrder
        {
            ScreenManager = 100,
            /// <summary>
            /// Higher DrawOrder values are drawn later, so with these numbers the award component
            /// ends up over the debug console, which is over the frame rate counter, the message
            /// display and finally the screen manager.
            /// </summary>
            MessageDisplay = 105,
            FrameRateCounter = 110,
            DebugConsole = 120,
            AwardComponent = 130
        }

        #region AI
        /// <summary>
        /// Twenty slots, all null until filled.
        /// </summary>
        public static Avatar[] aiAvatars = new Avatar[20];
        #endregion

        #region Save and load XML-files
        public static bool SavePlayerSettingsRequested = false;
        public static bool SaveHighscoreRequested = false;
        public static bool LoadPlayerDataRequested = false;
        #endregion

        #region Colors for GUI menus
        /// <summary>
        /// Each text colour has a matching border colour, and every border colour here is black.
        /// </summary>
        public static Color GUIMenuColorEntry = Color.White;
        public static Color GUIMenuColorEntryBorder = Color.Black;
        public static Color GUIMenuColorSelect = Color.Coral;
        public static Color GUIMenuColorSelectBorder = Color.Black;
        public static Color GUIMenuColorText = Color.White;
        public static Color GUIMenuColorTextBorder = Color.Black;
        public static Color GUIMenuColorTitle = Color.Peru;
        public static Color GUIMenuColorTitleBorder = Color.Black;
        public static Color GUIMenuColorLobbyTitle = Color.Peru;
        public static Color GUIMenuColorLobbyTitleBorder = Color.Black;
        public static Color GUIMenuColorLobbyUserLocal = Color.PaleGoldenrod;
        public static Color GUIMenuColorLobbyUserNetwork = Color.White;
        public static Color GUIMenuColorLobbyUserBorder = Color.Black;
        /// <summary>
        /// Pixels by which the two dark copies of a menu text are moved up-left and down-right to
        /// outline it.
        /// </summary>
        public static float ShadowOffset = 1;
        #endregion

        #region Pause states
        public static bool IsGamePaused = false;
        public static bool IsNetworkGamePaused = false;
        #endregion

        #region Default values
        public static int DefaultMusicVolume = 1;
        public static int DefaultSoundVolume = 3;
        public static float DefaultGamma = 0.1f;
        #endregion

        #region Filters and levels
        public static float PauseMenuOneMinusAlphaValue = 0.6f;
        #endregion
        #endregion
    }
}
