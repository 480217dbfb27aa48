namespace UtilityLib
{
    /// <summary>
    /// Service interface for the Xbox manager wrapper.
    /// </summary>
    public interface IXboxMangerService
    {
        XboxManger XboxManger { get; }
    }
}
