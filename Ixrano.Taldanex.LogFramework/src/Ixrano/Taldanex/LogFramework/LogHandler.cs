using System;
using System.Collections.Generic;
using Ixrano.Taldanex.Infrastructure.Logging;

namespace Ixrano.Taldanex.LogFramework
{
	/// <summary>
	///     This is a log handler for handling multiple log targets
	/// </summary>
	internal class LogHandler : ILogHandler
	{
		/// <summary>
		///     The one and only instance of the LogHandler
		/// </summary>
		private static LogHandler _instance = new LogHandler();

		/// <summary>
		///     Hold the log targets in avector
		/// </summary>
		private readonly List<ILogTarget> _logTargets = new List<ILogTarget>();

		/// <summary>
		///     Is used to lock the thread shared by the registering classes
		/// </summary>
		private readonly object _lockObject = new object();

		/// <summary>
		///     The constructor
		/// </summary>
		private LogHandler()
		{
		}

		/// <summary>
		///     This is a singleton an the getter for the one and only instance
		/// </summary>
		public static ILogHandler Instance
		{
			get { return _instance; }
		}

		/// <summary>
		///     Register the LogTarget, adds a log target to a collection
		/// </summary>
		/// <param name="logTarget"></param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void RegisterLogTarget(ILogTarget logTarget)
		{
			lock (_lockObject)
			{
				try
				{
					if (logTarget == null)
					{
						throw new ArgumentNullException("logTarget");
					}
					_logTargets.Add(logTarget);
				}
				catch (ArgumentException)
				{
				}
			}
		}

		/// <summary>
		///     Deregister the Log Target and close the target
		/// </summary>
		/// <param name="currentTarget"></param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void DeregisterLogTarget(ILogTarget currentTarget)
		{
			lock (_lockObject)
			{
				try
				{
					if (currentTarget == null)
					{
						return;
					}
					currentTarget.Close();
					_logTargets.Remove(currentTarget);
				}
				catch (ArgumentException)
				{
				}
			}
		}

		/// <summary>
		///     Write a Developer log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		public void WriteDeveloperLogEvent(String logMessage)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteDeveloperLogEvent(logMessage);
				}
			}
		}

		/// <summary>
		///     Write a Developer log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		public void WriteDeveloperLogEvent(string logMessage, string file)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteDeveloperLogEvent(logMessage, file);
				}
			}
		}

		/// <summary>
		///     Write a Developer log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		public void WriteDeveloperLogEvent(string logMessage, string file, string line)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteDeveloperLogEvent(logMessage, file, line);
				}
			}
		}

		/// <summary>
		///     Write a Developer log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		public void WriteDeveloperLogEvent(string logMessage, string file, int line)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteDeveloperLogEvent(logMessage, file, line);
				}
			}
		}

		/// <summary>
		///     Write a Developer log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		/// <param name="source"></param>
		public void WriteDeveloperLogEvent(string logMessage, string file, int line, String source)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteDeveloperLogEvent(logMessage, file, line, source);
				}
			}
		}

		/// <summary>
		///     Write a Developer log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		/// <param name="source"></param>
		public void WriteDeveloperLogEvent(string logMessage, string file, string line, String source)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteDeveloperLogEvent(logMessage, file, line, source);
				}
			}
		}

		/// <summary>
		///     Write a Information log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		public void WriteInfoLogEvent(String logMessage)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteInfoLogEvent(logMessage);
				}
			}
		}

		/// <summary>
		///     Write a Information log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		public void WriteInfoLogEvent(string logMessage, string file)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteInfoLogEvent(logMessage, file);
				}
			}
		}

		/// <summary>
		///     Write a Information log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		public void WriteInfoLogEvent(string logMessage, string file, string line)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteInfoLogEvent(logMessage, file, line);
				}
			}
		}

		/// <summary>
		///     Write a Information log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		public void WriteInfoLogEvent(string logMessage, string file, int line)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteInfoLogEvent(logMessage, file, line);
				}
			}
		}

		/// <summary>
		///     Write a Information log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		/// <param name="source"></param>
		public void WriteInfoLogEvent(string logMessage, string file, int line, String source)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteInfoLogEvent(logMessage, file, line, source);
				}
			}
		}

		/// <summary>
		///     Write a Information log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		/// <param name="source"></param>
		public void WriteInfoLogEvent(string logMessage, string file, string line, String source)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteInfoLogEvent(logMessage, file, line, source);
				}
			}
		}

		/// <summary>
		///     Write a Warning log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		public void WriteWarningLogEvent(String logMessage)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteWarningLogEvent(logMessage);
				}
			}
		}

		/// <summary>
		///     Write a Warning log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		public void WriteWarningLogEvent(string logMessage, string file)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteWarningLogEvent(logMessage, file);
				}
			}
		}

		/// <summary>
		///     Write a Warning log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		public void WriteWarningLogEvent(string logMessage, string file, string line)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteWarningLogEvent(logMessage, file, line);
				}
			}
		}

		/// <summary>
		///     Write a Warning log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		public void WriteWarningLogEvent(string logMessage, string file, int line)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteWarningLogEvent(logMessage, file, line);
				}
			}
		}

		/// <summary>
		///     Write a Warning log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		/// <param name="source"></param>
		public void WriteWarningLogEvent(string logMessage, string file, int line, String source)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteWarningLogEvent(logMessage, file, line, source);
				}
			}
		}

		/// <summary>
		///     Write a Warning log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		/// <param name="source"></param>
		public void WriteWarningLogEvent(string logMessage, string file, string line, String source)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteWarningLogEvent(logMessage, file, line, source);
				}
			}
		}

		/// <summary>
		///     Write a Serious log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		public void WriteSeriousLogEvent(String logMessage)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteSeriousLogEvent(logMessage);
				}
			}
		}

		/// <summary>
		///     Write a Serious log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		public void WriteSeriousLogEvent(string logMessage, string file)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteSeriousLogEvent(logMessage, file);
				}
			}
		}

		/// <summary>
		///     Write a Serious log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		public void WriteSeriousLogEvent(string logMessage, string file, string line)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteSeriousLogEvent(logMessage, file, line);
				}
			}
		}

		/// <summary>
		///     Write a Serious log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		public void WriteSeriousLogEvent(string logMessage, string file, int line)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteSeriousLogEvent(logMessage, file, line);
				}
			}
		}

		/// <summary>
		///     Write a Serious log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		/// <param name="source"></param>
		public void WriteSeriousLogEvent(string logMessage, string file, int line, String source)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteSeriousLogEvent(logMessage, file, line, source);
				}
			}
		}

		/// <summary>
		///     Write a Serious log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		/// <param name="source"></param>
		public void WriteSeriousLogEvent(string logMessage, string file, string line, String source)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteSeriousLogEvent(logMessage, file, line, source);
				}
			}
		}

		/// <summary>
		///     Write a Fatal log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		public void WriteFatalLogEvent(String logMessage)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteFatalLogEvent(logMessage);
				}
			}
		}

		/// <summary>
		///     Write a Fatal log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		public void WriteFatalLogEvent(string logMessage, string file)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteFatalLogEvent(logMessage, file);
				}
			}
		}

		/// <summary>
		///     Write a Fatal log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		public void WriteFatalLogEvent(string logMessage, string file, string line)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteFatalLogEvent(logMessage, file, line);
				}
			}
		}

		/// <summary>
		///     Write a Fatal log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		public void WriteFatalLogEvent(string logMessage, string file, int line)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteFatalLogEvent(logMessage, file, line);
				}
			}
		}

		/// <summary>
		///     Write a Fatal log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		/// <param name="source"></param>
		public void WriteFatalLogEvent(string logMessage, string file, int line, String source)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteFatalLogEvent(logMessage, file, line, source);
				}
			}
		}

		/// <summary>
		///     Write a Fatal log event to all log targets
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="file"></param>
		/// <param name="line"></param>
		/// <param name="source"></param>
		public void WriteFatalLogEvent(string logMessage, string file, string line, String source)
		{
			lock (_lockObject)
			{
				foreach (var logTarget in _logTargets)
				{
					logTarget.WriteFatalLogEvent(logMessage, file, line, source);
				}
			}
		}
	}
}
