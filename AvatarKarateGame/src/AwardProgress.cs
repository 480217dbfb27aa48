#if !WINDOWS_PHONE
using System;
using UtilityLib;

namespace AvatarKarateGame
{
    /// <summary>
    /// Contains a the gamer's progress toward an award.
    /// </summary>
    public sealed class AwardProgress
    {
        /// <summary>
        /// The related award
        /// </summary>
        public Award Award { get; set; }

        /// <summary>
        /// The gamertag of the user for this progress
        /// </summary>
        public string Gamertag { get; set; }

        /// <summary>
        /// The player's progress so far to the related award
        /// </summary>
        public int Progress { get; set; }

        /// <summary>
        /// Gets whether or not the award has been unlocked.
        /// </summary>
        public bool IsUnlocked
        {
            get
            { 
                return (Progress >= Award.ProgressNeeded);
            }
        }
    }
}
#endif
