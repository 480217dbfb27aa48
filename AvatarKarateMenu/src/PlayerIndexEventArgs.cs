/*
 * Carries the controller index that raised a menu event; the value is fixed in the constructor and
 * read back through a get-only property.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace AvatarKarateMenu
{
    /// <summary>
    /// Custom EventArgs
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        private PlayerIndex playerIndex;
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
