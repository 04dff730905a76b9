/*
 * Declares the contract for a log sink: a Close call plus five groups of write methods, one per
 * severity, whose names match the members of SeverityEnum. Each group has six overloads that take
 * a message alone, or a message with a file, with a file and a line, or with a file, a line and a
 * source. The line comes as either a string or an int, so both forms exist side by side. An
 * implementer has to provide all thirty-one members.
 */
using System;

namespace Ixrano.Taldanex.Infrastructure.Logging
{
	/// <summary>
	///     A log target writes log events somewhere (a file, ...)
	/// </summary>
	public interface ILogTarget
	{
		/// <summary>
		/// Takes no arguments and returns nothing, so any flushing or release of the destination
		/// has to happen inside the implementation.
		/// </summary>
		void Close();
		/// <summary>
		/// The other four severities repeat this same set of six overloads.
		/// </summary>
		void WriteDeveloperLogEvent(String logMessage);
		void WriteDeveloperLogEvent(string logMessage, string file);
		void WriteDeveloperLogEvent(string logMessage, string file, string line);
		void WriteDeveloperLogEvent(string logMessage, string file, int line);
		void WriteDeveloperLogEvent(string logMessage, string file, int line, String source);
		void WriteDeveloperLogEvent(string logMessage, string file, string line, String source);
		void WriteInfoLogEvent(String logMessage);
		void WriteInfoLogEvent(string logMessage, string file);
		void WriteInfoLogEvent(string logMessage, string file, string line);
		void WriteInfoLogEvent(string logMessage, string file, int line);
		void WriteInfoLogEvent(string logMessage, string file, int line, String source);
		void WriteInfoLogEvent(string logMessage, string file, string line, String source);
		void WriteWarningLogEvent(String logMessage);
		void WriteWarningLogEvent(string logMessage, string file);
		void WriteWarningLogEvent(string logMessage, string file, string line);
		void WriteWarningLogEvent(string logMessage, string file, int line);
		void WriteWarningLogEvent(string logMessage, string file, int line, String source);
		void WriteWarningLogEvent(string logMessage, string file, string line, String source);
		void WriteSeriousLogEvent(String logMessage);
		void WriteSeriousLogEvent(string logMessage, string file);
		void WriteSeriousLogEvent(string logMessage, string file, string line);
		void WriteSeriousLogEvent(string logMessage, string file, int line);
		void WriteSeriousLogEvent(string logMessage, string file, int line, String source);
		void WriteSeriousLogEvent(string logMessage, string file, string line, String source);
		void WriteFatalLogEvent(String logMessage);
		void WriteFatalLogEvent(string logMessage, string file);
		void WriteFatalLogEvent(string logMessage, string file, string line);
		void WriteFatalLogEvent(string logMessage, string file, int line);
		void WriteFatalLogEvent(string logMessage, string file, int line, String source);
		void WriteFatalLogEvent(string logMessage, string file, string line, String source);
	}
}
