namespace UtilityLib
{
    /// <summary>
    /// Service wrapper so the RumbleComponent can be fetched from Game.Services by type.
    /// </summary>
    public class RumbleComponentService
    {
        RumbleComponent rumbleComponent;

        public RumbleComponentService(RumbleComponent RumbleComponent)
        {
            rumbleComponent = RumbleComponent;
        }

        public RumbleComponent RumbleComponent
        {
            get { return rumbleComponent; }
        }
    }
}
