namespace UtilityLib
{
	/// <summary>
	/// Service interface for the input wrapper.
	/// </summary>
	public interface IInputService
	{
		InputState InputState { get; }
	}
}
