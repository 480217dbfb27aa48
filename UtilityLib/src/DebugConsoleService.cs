/*
 * Wraps a DebugConsole to expose it as an IDebugConsoleService, and converts back to the console
 * implicitly wherever a DebugConsole is expected.
 */
using Microsoft.Xna.Framework;
namespace UtilityLib
{
	public class DebugConsoleService : IDebugConsoleService
	{
		private DebugConsole debugConsole;
		
		public DebugConsoleService(DebugConsole DebugConsole)
		{
			debugConsole = DebugConsole;
		}
		
		public DebugConsole DebugConsole
		{
			get
			{
				return debugConsole;
			}
		}
		
		public static implicit operator DebugConsole(DebugConsoleService debugConsoleService)
		{
			return debugConsoleService.DebugConsole;
		}
	}
}
