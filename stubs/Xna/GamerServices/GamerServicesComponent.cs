// Stand-in for XNA Framework 3.1: the gamer services component and the privilege exception. Game.Tick drives the Guide, so the component has nothing to do.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException()
            : base("The gamer does not have the privilege for this operation.")
        {
        }
    }
}
