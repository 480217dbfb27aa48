namespace UtilityLib
{
    /// <summary>
    /// Service wrapper so the Camera can be fetched from Game.Services by type.
    /// </summary>
    public class CameraService
    {
        Camera camera;

        public CameraService(Camera Camera)
        {
            camera = Camera;
        }

        public Camera Camera
        {
            get { return camera; }
        }
    }
}
