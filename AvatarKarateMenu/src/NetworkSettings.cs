namespace AvatarKarateMenu
{
    public static class NetworkSettings
    {
        public const int maxGamers = 4;
        public const int maxLocalGamers = 4;

        /// <summary>
        /// Used for session types NetworkGame does not set. SystemLink uses 1 and PlayerMatch or
        /// Ranked use 2.
        /// </summary>
        public static int framesBetweenPackets = 3;
        public static bool enableSmoothing = true;

        /// <summary>
        /// Values go over the wire as one byte, so they must stay within 0 to 255. They must also
        /// match on every machine.
        /// </summary>
        public enum PacketTypes : int {
            PlayerData = 0, // client -> server
            PlayerDataServerPacket = 1, // server -> clients, states of all gamers
            SetupData = 2, // client -> server and back, gamer picture and avatar data
            GamePlaySettings = 3,    // setup game play settings on network  
            PowerUpSpawnData = 4,   // send over power up information

        };

    }
}
