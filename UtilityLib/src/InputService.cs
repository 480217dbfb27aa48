namespace UtilityLib
{
	/// <summary>
	/// Handles input for the game.  Is passed a default InputState that it will use, which is preferred so we can disable controller support and to easily test.
	/// </summary>
	public class InputService : IInputService
	{
		/// <summary>
		/// The state is supplied from outside, so callers choose which InputState the game reads.
		/// </summary>
		public InputService(InputState inputState)
		{
			this.inputState = inputState;
		}

		public InputState InputState { get { return inputState; } }

		private InputState inputState;

		/// <summary>
		/// Support implicit conversion to InputState.  
		/// So we don't have to type inputService.InputState, just inputService.
		/// </summary>
		public static implicit operator InputState(InputService inputService)
		{
			// Converting a null InputService throws NullReferenceException.
			return inputService.InputState;
		}

		 
	}
}
