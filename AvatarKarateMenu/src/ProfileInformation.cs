//This class loads the signed-in players' gamer profile information and updates their rich presence.
#region Using Statements
using UtilityLib;
using AvatarKarateGame;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace AvatarKarateMenu
{
    #region ProfileInformation Class
    internal static class ProfileInformation
    {
        #region Set Gamer Profile Information
        /// <summary>
        /// This method sets the players gamer profile based on which playerIndex they are.
        /// </summary>
        public static void SetGamerProfileInformation()
        {
            // Set all of the player's gamerprofile information
            for (int i = 0; i < 4; i++)
            {
                // Only signed-in indexes are refreshed, and slots for signed-out players keep
                // their earlier values. The loop covers indexes 0 to 3, so each array needs at
                // least four elements.
                if (XboxManger.IsPlayerIndexSignedIn((PlayerIndex)i))
                {
                    GlobalSettings.playerGamerTags[i] = XboxManger.GetGamerTag((PlayerIndex)i);
                    GlobalSettings.playerGamerPictures[i] = XboxManger.GetGamerPicture((PlayerIndex)i);
                    // A new Avatar is created on every call for each signed-in player.
                    GlobalSettings.playerAvatars[i] = new Avatar((PlayerIndex)i);
                }
            }
        }
        #endregion
        #region Update Rich Presence
        /// <summary>
        /// This update rich presence method is for showing other players and friends on xbox live what the player is doing
        /// in the game, also to show the status of the player.
        /// </summary>
        /// <param name="playerIndex">The player whose presence is updated</param>
        public static void UpdateRichPresence(PlayerIndex playerIndex)
        {
            // Checked first because SignedInGamers has no gamer at a signed-out index.
            if (XboxManger.IsPlayerIndexSignedIn(playerIndex))
            {
                // The game's mode value is cast directly, so it must be a valid GamerPresenceMode
                // value.
                Gamer.SignedInGamers[playerIndex].Presence.PresenceMode = (GamerPresenceMode)RichPresenceGameModes.TransformingIntoKicking;
            }
        }
        #endregion
    }
    #endregion
}
