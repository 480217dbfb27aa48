namespace UtilityLib
{
    /// <summary>
    /// Service wrapper so the VectorRenderer can be fetched from Game.Services by type.
    /// </summary>
    public class VectorRendererService
    {
        VectorRenderer vectorRenderer;

        public VectorRendererService(VectorRenderer VectorRenderer)
        {
            vectorRenderer = VectorRenderer;
        }

        public VectorRenderer VectorRenderer
        {
            get { return vectorRenderer; }
        }
    }
}
