/*
 * Loads each listed video once into an array and maps its name to its array index, so
 * GetVideoNumber turns a name into an index into videos; Initialize builds the array, the table
 * and the one VideoPlayer before LoadContent fills them.
 */
#region Using Statements
using System.Collections;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
#endregion

namespace AvatarKarateGame
{
    /// <summary>
    /// Loads the videos under "Video\" and looks them up by name, with the same table settings as
    /// ModelManager; one VideoPlayer plays them onto the scene's screens.
    /// </summary>
    public class VideoManager : DrawableGameComponent
    {
        #region Variables
        private ContentManager contentManager;

        private int videoAmount;
        public Video[] videos;
        public VideoPlayer VideoPlayer;
        private Hashtable videoHashtable;

        private string[] videoNames = new string[]{"Menu"};
        #endregion

        public VideoManager(Game game, ContentManager contentManager, GraphicsDeviceManager graphicsDeviceManager)
            : base(game)
        {
            this.contentManager = contentManager;
        }

        public override void Initialize()
        {
            this.videoAmount = videoNames.Length;
            this.videos = new Video[videoAmount];
            this.videoHashtable = new Hashtable(videoAmount * 10, 0.1f);
            this.VideoPlayer = new VideoPlayer();

            // Kept last, since the base call runs LoadContent, which needs the array and table
            // made above.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            for (int i = 0; i < videoNames.Length; i++)
            {
                this.videos[i] = contentManager.Load<Video>("Video\\" + videoNames[i]);
                // Add throws if a name is listed twice; here "Menu" maps to 0.
                this.videoHashtable.Add(videoNames[i], i);
            }
        }

        public int GetVideoNumber(string name)
        {
            // An unknown name gives null, and unboxing null to int throws.
            return (int)this.videoHashtable[name];
        }
    }
}
