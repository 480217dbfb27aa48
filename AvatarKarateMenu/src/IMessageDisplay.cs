using Microsoft.Xna.Framework;

namespace AvatarKarateMenu
{
    /// <summary>
    /// Service that shows notifications when players join or leave
    /// a network session.
    /// </summary>
    interface IMessageDisplay : IDrawable, IUpdateable
    {
        /// <summary>
        /// Callers pass a resource message and the gamertag as parameters.
        /// </summary>
        void ShowMessage(string message, params object[] parameters);
    }
}
