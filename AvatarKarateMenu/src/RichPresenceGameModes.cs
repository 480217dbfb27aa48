namespace AvatarKarateMenu
{
    /// <summary>
    /// The game's own rich presence modes. Each value is cast to GamerPresenceMode, so it must be
    /// a number the presence accepts.
    /// </summary>
    enum RichPresenceGameModes
    {
        TransformingIntoKicking
    }
}
