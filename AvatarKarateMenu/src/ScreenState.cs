using Microsoft.Xna.Framework;

using AvatarKarateGame;
using UtilityLib;

namespace AvatarKarateMenu
{
    // An enum describing the screen transition state.
    public enum ScreenState
    {
        /// <summary>
        /// The values run in a screen's order: fading in, shown, fading out, hidden.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

}
