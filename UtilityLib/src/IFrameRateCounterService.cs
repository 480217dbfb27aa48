namespace UtilityLib
{
	/// <summary>
	/// Service interface for the frame rate counter wrapper.
	/// </summary>
	public interface IFrameRateCounterService
	{
		FrameRateCounter FrameRateCounter { get; }
	}
}
