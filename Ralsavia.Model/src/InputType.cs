namespace Ralsavia.Model
{
	public enum InputType
	{
		/// <summary>
        /// An input pin signal.
		/// </summary>
		InputPin = 0,

		/// <summary>
		/// A information signal from another function.
		/// </summary>
		InformationSignal = 1,

		/// <summary>
		/// Unknown.
		/// </summary>
		UnknownInput = 2,

		/// <summary>
		/// A message signal.
		/// </summary>
		MessageInput = 3,

		/// <summary>
		/// A Get From Signal
		/// </summary>
		InternalVariableGetSignal = 4
	}
}
