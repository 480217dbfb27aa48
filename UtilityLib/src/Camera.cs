namespace UtilityLib
{
    /// <summary>
    /// The library's own camera, reached through Utility.Camera. The game keeps its own camera in
    /// AvatarKarateGame; this one is only created and registered as a service.
    /// </summary>
    public class Camera
    {
        public Camera()
        {
        }
    }
}
