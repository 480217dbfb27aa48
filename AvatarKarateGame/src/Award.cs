#if !WINDOWS_PHONE
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using UtilityLib;

namespace AvatarKarateGame
{
    /// <summary>
    /// Contains the definition for our award goals and achievements
    /// </summary>
    public sealed class Award
    {
        /// <summary>
        /// Gets or sets the name of the award
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of the award
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the award icon's texture asset name
        /// </summary>
        public string TextureAssetName { get; set; }

        /// <summary>
        /// Gets the award icon's texture
        /// </summary>
        public Texture2D Texture { get; private set; }

        /// <summary>
        /// Gets or sets the amount of progress that needs to be obtained
        /// to unlock the award
        /// </summary>
        public int ProgressNeeded { get; set; }

        /// <summary>
        /// Gets or sets the progress that is incremented in a single
        /// game operation.
        /// </summary>
        public int ProgressIncrement { get; set; }

        /// <summary>
        /// Creates a new Award
        /// </summary>
        public Award()
        {
            ProgressNeeded = 1;
            ProgressIncrement = 1;
        }

        /// <summary>
        /// Loads the award texture
        /// </summary>
        /// <param name="content">The content manager to use to load the texture.</param>
        public void LoadTexture(ContentManager content)
        {
            Texture = content.Load<Texture2D>(TextureAssetName);
        }
    }
}
#endif
