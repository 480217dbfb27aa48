#if !WINDOWS_PHONE
using System;
using UtilityLib;

namespace AvatarKarateGame
{
    /// <summary>
    /// Information about an award that has been unlocked
    /// </summary>
    public sealed class AwardUnlockedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the award that was unlocked
        /// </summary>
        public Award Award { get; private set; }

        /// <summary>
        /// Gets the gamertag of the player who unlocked the award
        /// </summary>
        public string Gamertag { get; private set; }

        /// <summary>
        /// Creates a new AwardUnlockedEventArgs
        /// </summary>
        /// <param name="award">The award that was unlocked</param>
        /// <param name="gamertag">The gamertag of the player who unlocked the award</param>
        public AwardUnlockedEventArgs(Award award, string gamertag)
        {
            Award = award;
            Gamertag = gamertag;
        }
    }
}
#endif
