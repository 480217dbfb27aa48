namespace AvatarKarateGame
{
    /// <summary>
    /// Something that gives off 3D sound: where it is, which way it faces and how it moves.
    /// </summary>
    public interface IAudioEmitter
    {
    }
}
