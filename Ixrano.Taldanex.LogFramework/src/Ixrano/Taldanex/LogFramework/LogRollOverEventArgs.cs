using System;

namespace Ixrano.Taldanex.LogFramework
{
	/// <summary>
	///     This is a class that carries log rolled over event specific information
	/// </summary>
	public class LogRollOverEventArgs : EventArgs
	{
		/// <summary>
		///     The constructor
		/// </summary>
		public LogRollOverEventArgs()
		{
		}

		/// <summary>
		///     The Log Rolled Over event property
		/// </summary>
		public LogRolledOverEventStruct LogRolledOverEvent { get; set; }
	}
}
