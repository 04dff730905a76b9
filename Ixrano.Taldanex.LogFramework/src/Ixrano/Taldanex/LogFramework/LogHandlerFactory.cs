using System;
using System.Collections.Generic;
using System.IO;
using Ixrano.Taldanex.Infrastructure.Logging;

namespace Ixrano.Taldanex.LogFramework
{
	public class LogHandlerFactory
	{
		/// <summary>
		///     Maps a log target with LogType.
		/// </summary>
		private static readonly Dictionary<LogType, ILogTarget> _logTargetsDictionary =
			new Dictionary<LogType, ILogTarget>();

		/// <summary>
		///     Locks object used for synchronization.
		/// </summary>
		private static readonly object _lockObject = new object();

		/// <summary>
		///     The only instance of the log infrastructure manager.
		/// </summary>
		private static LogInfrastructureManager _manager;

		private static readonly Guid TheGuid = Guid.NewGuid();

		/// <summary>
		///     Gets the log infrastructure manager.
		/// </summary>
		public static LogInfrastructureManager Manager()
		{
			return _manager;
		}

		public static ILogTarget CreateFileLogTarget(LogType logType, string path)
		{
			lock (_lockObject)
			{
				try
				{
					if (String.IsNullOrEmpty(path))
					{
						throw new ArgumentNullException("path");
					}

					if (_logTargetsDictionary.ContainsKey(logType))
					{
						_logTargetsDictionary.Remove(logType);
					}

					var fileInfo = new FileInfo(path);
					FileLogTarget fileLogTarget = new FileLogTarget(fileInfo);
					_logTargetsDictionary.Add(logType, fileLogTarget);
					return fileLogTarget;
				}
				catch (ArgumentException)
				{
				}
				return null;
			}
		}

		public static void Initialize(string logBasePath, bool singleLogFile)
		{
			// only create if not already created
			if (_manager == null)
			{
				_manager = new LogInfrastructureManager(logBasePath, singleLogFile);
			}
		}

		public static void ChangeLogFileName(ILogTarget logTarget, String fileName)
		{
			lock (_lockObject)
			{
				if (String.IsNullOrEmpty(fileName))
				{
					throw new ArgumentNullException("fileName");
				}

				var fileLogTarget = logTarget as FileLogTarget;
				if (fileLogTarget == null)
				{
					throw new NullReferenceException("FileLogTarget");
				}
				fileLogTarget.ChangeLogFilename(fileName);
			}
		}
		
		public static void SetCurrentLogFileName(ILogTarget logTarget, String fileName)
		{
			lock (_lockObject)
			{
				if (String.IsNullOrEmpty(fileName))
				{
					throw new ArgumentNullException("fileName");
				}

				var fileLogTarget = logTarget as FileLogTarget;
				if (fileLogTarget == null)
				{
					throw new NullReferenceException("FileLogTarget");
				}

				fileLogTarget.SetLogFilename(fileName);
			}
		}

		/// <summary>
		/// Changes the name of the log file.
		/// If the target file name exists, the current file is kept as it is.
		/// </summary>
		/// <param name="logTarget"></param>
		/// <param name="fileName"></param>
		public static void RenameCurrentLogFile(ILogTarget logTarget, String fileName)
		{
			lock (_lockObject)
			{
				if (String.IsNullOrEmpty(fileName))
				{
					throw new ArgumentNullException(nameof(fileName));
				}

				var fileLogTarget = logTarget as FileLogTarget;
				if (fileLogTarget == null)
				{
					throw new NullReferenceException("FileLogTarget");
				}

				fileLogTarget.RenameCurrentLogFile(fileName);
			}
		}

		public static ILogTarget GetLogTarget(LogType logType)
		{
			lock (_lockObject)
			{
				ILogTarget logTaget;
				_logTargetsDictionary.TryGetValue(logType, out logTaget);
				return logTaget;
			}
		}

		public static ILogHandler CommonLogHandler
		{
			get { return LogHandler.Instance; }
		}

		public static Guid LogGuid
		{
			get { return TheGuid; }
		}
	}
}
