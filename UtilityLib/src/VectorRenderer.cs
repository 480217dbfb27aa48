namespace UtilityLib
{
    /// <summary>
    /// Debug renderer for lines and shapes, reached through Utility.VectorRenderer. The library
    /// only creates it and registers it as a service; it draws nothing yet.
    /// </summary>
    public class VectorRenderer
    {
        public VectorRenderer()
        {
        }
    }
}
