using Microsoft.Xna.Framework;

namespace UtilityLib
{
    /// <summary>
    /// Service wrapper so the game can be fetched from Game.Services by type.
    /// </summary>
    public class GameService
    {
        Game game;

        public GameService(Game game)
        {
            this.game = game;
        }

        public Game Game
        {
            get { return game; }
        }
    }
}
