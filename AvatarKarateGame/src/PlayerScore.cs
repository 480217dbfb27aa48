/*
 * Holds per-player fight results and defines a sort order over them for ranking.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AvatarKarateGame
{
    struct PlayerScore
    {
        public PlayerIndex playerIndex;
        public int numberOfKnockouts;
        public int numberOfDowns;
        public int currentHitPoints;

        public PlayerScore(PlayerIndex playerIndex, int numberOfKnockouts, int numberOfDowns, int currentHitPoints)
        {
            this.playerIndex = playerIndex;
            this.numberOfKnockouts = numberOfKnockouts;
            this.numberOfDowns = numberOfDowns;
            this.currentHitPoints = currentHitPoints;
        }
    }

    sealed class ScoreComparer : IComparer<PlayerScore>
    {
        /// <summary>
        /// More knockouts sort first; with equal knockouts, fewer downs sort first; with equal
        /// downs, lower currentHitPoints sort first. For example, 3 knockouts against 2 gives
        /// 2.CompareTo(3) = -1, so the first score comes first.
        /// </summary>
        public int Compare(PlayerScore one, PlayerScore two)
        {
            int result = 1; 
            if (one.numberOfKnockouts == two.numberOfKnockouts)
            {
                if (one.numberOfDowns == two.numberOfDowns)
                {
                    result = one.currentHitPoints.CompareTo(two.currentHitPoints);
                }
                else
                {
                    result = one.numberOfDowns.CompareTo(two.numberOfDowns);
                }
            }
            else
            {
                // The operands are reversed so that knockouts sort in descending order.
                result = two.numberOfKnockouts.CompareTo(one.numberOfKnockouts);
            }
            return result;
        }
    }
}
