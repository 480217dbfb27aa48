namespace UtilityLib
{
	/// <summary>
	/// Service interface for the debug console wrapper.
	/// </summary>
	public interface IDebugConsoleService
	{
		DebugConsole DebugConsole { get; }
	}
}
