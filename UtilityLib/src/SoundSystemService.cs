namespace UtilityLib
{
    /// <summary>
    /// Service wrapper so the SoundSystem can be fetched from Game.Services by type.
    /// </summary>
    public class SoundSystemService
    {
        SoundSystem soundSystem;

        public SoundSystemService(SoundSystem SoundSystem)
        {
            soundSystem = SoundSystem;
        }

        public SoundSystem SoundSystem
        {
            get { return soundSystem; }
        }
    }
}
