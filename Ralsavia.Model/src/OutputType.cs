namespace Ralsavia.Model
{
	public enum OutputType
	{
		/// <summary>
        /// An output pin signal.
		/// </summary>
		OutputPin = 0,

		/// <summary>
		/// A control signal to another function.
		/// </summary>
		ControlSignal = 1,

		/// <summary>
		/// Unknown.
		/// </summary>
		UnknownOutput = 2,

		/// <summary>
		/// A message signal.
		/// </summary>
		MessageOutput = 3,

		/// <summary>
		/// A Set To Signal
		/// </summary>
		InternalVariableSetSignal = 4
    }
}
