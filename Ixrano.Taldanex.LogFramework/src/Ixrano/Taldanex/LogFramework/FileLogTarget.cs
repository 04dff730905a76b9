/*
 * Writes log events as tab-separated lines to one text file through a single auto-flushing UTF-8
 * writer, and lets the owner switch, reopen or rename that file at run time. Every public write
 * overload takes the same lock, builds a file-and-line column and funnels into WriteLogEvent,
 * which stamps the line with local time and UTC offset. OpenStream is the only place that creates
 * the writer, and it closes the previous one first, so a switch never leaves two handles open.
 * Consecutive identical messages are written once, whatever their severity.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Ixrano.Taldanex.Infrastructure.Logging;

namespace Ixrano.Taldanex.LogFramework
{
	/// <summary>
	///     This is a file log target that writes Log events to text files
	/// </summary>
	public class FileLogTarget : ILogTarget
	{
		/// <summary>
		/// Current writer, replaced only by OpenStream; it stays null only if the very first open
		/// failed.
		/// </summary>
		private StreamWriter _stream;

		/// <summary>
		/// File being written; name changes resolve the new name against its directory, and
		/// RenameCurrentLogFile repoints it through MoveTo.
		/// </summary>
		private FileInfo _fileInfo;

		public FileInfo TheFileInfo
		{
			get { return _fileInfo; }
		}

		/// <summary>
		/// Guards _stream, _fileInfo and _lastLogMessage; Monitor locks are re-entrant, which lets
		/// RenameCurrentLogFile log through WriteDeveloperLogEvent while already holding it.
		/// </summary>
		private readonly object _lockObject = new object();

		/// <summary>
		/// Labels printed in the severity column, so Developer events appear as DEBUG; Severity
		/// exposes this same dictionary, and removing an entry makes the overloads that test
		/// ContainsKey drop that level.
		/// </summary>
		private readonly Dictionary<SeverityEnum, string> _severity = new Dictionary<SeverityEnum, string>(5)
		{
			{SeverityEnum.Developer, "DEBUG"},
			{SeverityEnum.Info, "INFO"},
			{SeverityEnum.Warning, "WARNING"},
			{SeverityEnum.Serious, "SERIOUS"},
			{SeverityEnum.Fatal, "FATAL"}
		};

		/// <summary>
		/// Last message handed to WriteLogEvent, compared against the next one to suppress
		/// immediate repeats.
		/// </summary>
		private string _lastLogMessage;

		/// <summary>
		/// Static, so every instance shares it and each constructor call replaces it; it is used
		/// only to format the UTC offset.
		/// </summary>
		private static CultureInfo _cultureInfo;

		/// <summary>
		///     Constructor
		/// </summary>
		/// <param name="fileInfo"></param>
		internal FileLogTarget(FileInfo fileInfo)
		{
			_fileInfo = fileInfo;
			// Append false truncates any existing file at that path, so a new target starts with
			// an empty file.
			OpenStream(fileInfo, false);
			_lastLogMessage = String.Empty;
			_cultureInfo = new CultureInfo("sv-SE");
		}

		/// <summary>
		/// Switches to another file in the current directory and truncates it if it already exists,
		/// whereas SetLogFilename appends.
		/// </summary>
		internal void ChangeLogFilename(string fileName)
		{
			lock (_lockObject)
			{
				var fullName = Path.Combine(_fileInfo.DirectoryName, fileName);
				var fileInfo = new FileInfo(fullName);
				OpenStream(fileInfo, false);
				// Assigned even when OpenStream swallowed a failure, so TheFileInfo then reports
				// the new path.
				_fileInfo = fileInfo;
			}
		}

		/// <summary>
		/// Switches files but resumes an existing file by appending and creates a missing one;
		/// calling it twice with the same name keeps earlier lines, where ChangeLogFilename would
		/// wipe them.
		/// </summary>
		internal void SetLogFilename(string fileName)
		{
			lock (_lockObject)
			{
				var fullName = Path.Combine(_fileInfo.DirectoryName, fileName);
				var fileInfo = new FileInfo(fullName);

				if (File.Exists(fileInfo.FullName))
				{
					OpenStream(fileInfo, true);
				}
				else
				{
					OpenStream(fileInfo, false);
				}
				_fileInfo = fileInfo;
			}
		}


		/// <summary>
		/// Renames the current file to the specified name.
		/// </summary>
		/// <param name="fileName">New file name in the directory of the current file</param>
		internal void RenameCurrentLogFile(string fileName)
		{
			string newFullName;
			lock (_lockObject)
			{
				newFullName = Path.Combine(_fileInfo.DirectoryName, fileName);

				// An existing target name leaves the current file and writer untouched, and
				// nothing is logged.
				if (File.Exists(newFullName))
				{
					return;
				}

				bool fileRenameSuccess = false;
				string renFileResult = String.Empty;
				// The writer is closed first because its open handle would hold the file during
				// the move; it is reopened below whatever the outcome.
				_stream.Close();
				try
				{
					TimeSpan retryIntervall = TimeSpan.FromMilliseconds(500);
					//For logging
					Stopwatch stopWatch = new Stopwatch();
					try
					{
						stopWatch.Start();
						// Up to 3 attempts with a 500 ms sleep before the second and third, so a
						// locked file gets about one extra second; on success MoveTo repoints
						// _fileInfo itself to the new path.
						Retry.Do(() => _fileInfo.Rename(newFullName), retryIntervall, 3);
						fileRenameSuccess = true;
						stopWatch.Stop();
					}
					catch (RenameException e)
					{
						stopWatch.Stop();
						// Only the minute and second components are shown, so 1.4 s reads "0
						// minutes, 1 seconds".
						var renameDurationTime = string.Format("{0} minutes, {1} seconds",
							stopWatch.Elapsed.Minutes,
							stopWatch.Elapsed.Seconds);
						renFileResult = "Failed to rename file " + _fileInfo.Name + " to " + newFullName +
										  " after " + renameDurationTime + ". Exception: " + e.Message;
					}
				}
				catch (Exception e) // General Exception here is for logging all exceptions.
				{
					//Try to Rename failed, keep the old name
					renFileResult = "Failed to rename file " + _fileInfo.Name + " to " + newFullName +
									  ". Exception: " + e.Message;
				}

				//Write to new name
				OpenStream(_fileInfo, true);

				// The reopen above appends to _fileInfo, which names the new file after a
				// successful move and the old one otherwise, so the outcome message lands in
				// whichever file is now current.
				if (fileRenameSuccess)
				{
					// The method name fills the file-and-line column, giving
					// "RenameCurrentLogFile".
					WriteDeveloperLogEvent("Logfile renamed to " + newFullName, MethodInfo.GetCurrentMethod().Name);
				}
				else
				{
					WriteDeveloperLogEvent("Failed to rename logfile " + renFileResult, MethodInfo.GetCurrentMethod().Name);
				}
			}
		}

		/// <summary>
		/// Ensures the directory exists, closes the previous writer, then opens the new one; append
		/// false truncates an existing file. Every exception is swallowed, so a failed open is
		/// silent and later writes are dropped by WriteLogEvent's catch.
		/// </summary>
		private void OpenStream(FileInfo fileInfo, bool append)
		{
			try
			{
				// GetDirectoryName returns null for a root path; the empty fallback then makes
				// CreateDirectory throw, which the catch absorbs.
				var fileName = Path.GetDirectoryName(fileInfo.FullName) ?? String.Empty;
				if (!Directory.Exists(fileName))
				{
					Directory.CreateDirectory(fileName);
				}
				_stream?.Close();
				// No byte order mark is written, and AutoFlush pushes each line to disk at once,
				// so nothing is left buffered when the file is closed for a rename.
				_stream = new StreamWriter(fileInfo.FullName, append, new UTF8Encoding(false)) {AutoFlush = true};
			}
			catch
			{
			}
		}

		/// <summary>
		/// Flushes and closes without clearing _stream, so later writes hit a closed writer and are
		/// dropped silently; a null writer makes this a no-op.
		/// </summary>
		public void Close()
		{
			try
			{
				if (_stream == null)
				{
					return;
				}
				_stream.Flush();
				_stream.Close();
			}
			catch (Exception e)
			{
				// The failure is reported through the same writer, so it appears only if that
				// writer still accepts a line.
				WriteDeveloperLogEvent("Failed to close log target, Exception: '" + e.Message + "'");
			}
		}

		/// <summary>
		/// Writes timestamp, severity, source, fileAndLine followed by a space, then the message,
		/// separated by tabs; WriteInfoLogEvent("Started", "Main.cs", 42) yields
		/// "&lt;time&gt;\tINFO\t \tMain.cs:42 \tStarted". Callers hold the lock.
		/// </summary>
		private void WriteLogEvent(string logMessage, string severity, string fileAndLine, String source)
		{
			try
			{
				// Only the message text is compared, so two "Disk full" events in a row give one
				// line even at different severities, while "A", "B", "A" gives three.
				if (!Equals(_lastLogMessage, logMessage))
				{
					_stream?.WriteLine("{0}\t{1}\t{2}\t{3} \t{4}", FormatDateTime, severity, source, fileAndLine, logMessage);
				}
				// Updated whenever the write did not throw, including when _stream is null.
				_lastLogMessage = logMessage;
			}
			catch
			{
			}
		}

		private static string FormatDateTime
		{
			get
			{
				DateTimeOffset currentDateTime = DateTimeOffset.Now;
				// zzz renders the offset as sign, hours and minutes, such as "+01:00".
				string utcOffSetAsString = currentDateTime.ToString("zzz", _cultureInfo);

				// Local time as yyyyMMdd HH:mm:ss:fff plus offset, with milliseconds after a
				// colon: 9:05:03.007 at UTC+1 ends in "09:05:03:007 +01:00".
				return String.Format("{0}{1}{2} {3}:{4}:{5}:{6} {7}",
					currentDateTime.Year,
					currentDateTime.Month.ToString("00"),
					currentDateTime.Day.ToString("00"),
					currentDateTime.Hour.ToString("00"),
					currentDateTime.Minute.ToString("00"),
					currentDateTime.Second.ToString("00"),
					currentDateTime.Millisecond.ToString("000"),
					utcOffSetAsString);
			}
		}

		/// <summary>
		/// Returns the live dictionary, not a copy, so edits change this target's labels and
		/// filtering.
		/// </summary>
		public Dictionary<SeverityEnum, string> Severity
		{
			get { return _severity; }
		}

		/// <summary>
		/// Each Write overload locks, skips the event when its level key is missing, joins file and
		/// line as "file:line", and uses a single space as source when none is given.
		/// </summary>
		public void WriteDeveloperLogEvent(String logMessage)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Developer))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Developer], "", " ");
				}
			}
		}

		public void WriteDeveloperLogEvent(string logMessage, string file)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Developer))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Developer], file, " ");
				}
			}
		}

		public void WriteDeveloperLogEvent(string logMessage, string file, string line)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Developer))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Developer], file + ":" + line, " ");
				}
			}
		}

		public void WriteDeveloperLogEvent(string logMessage, string file, int line)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Developer))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Developer], file + ":" + line, " ");
				}
			}
		}

		public void WriteDeveloperLogEvent(string logMessage, string file, int line, String source)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Developer))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Developer], file + ":" + line, source);
				}
			}
		}

		public void WriteDeveloperLogEvent(string logMessage, string file, string line, String source)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Developer))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Developer], file + ":" + line, source);
				}
			}
		}

		/// <summary>
		/// Info overloads mirror the Developer ones under the INFO label.
		/// </summary>
		public void WriteInfoLogEvent(String logMessage)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Info))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Info], "", " ");
				}
			}
		}

		public void WriteInfoLogEvent(string logMessage, string file)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Info))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Info], file, " ");
				}
			}
		}

		public void WriteInfoLogEvent(string logMessage, string file, string line)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Info))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Info], file + ":" + line, " ");
				}
			}
		}

		public void WriteInfoLogEvent(string logMessage, string file, int line)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Info))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Info], file + ":" + line, " ");
				}
			}
		}

		public void WriteInfoLogEvent(string logMessage, string file, int line, String source)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Info))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Info], file + ":" + line, source);
				}
			}
		}

		public void WriteInfoLogEvent(string logMessage, string file, string line, String source)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Info))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Info], file + ":" + line, source);
				}
			}
		}

		/// <summary>
		/// Warning overloads follow the same pattern under the WARNING label.
		/// </summary>
		public void WriteWarningLogEvent(String logMessage)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Warning))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Warning], "", " ");
				}
			}
		}

		public void WriteWarningLogEvent(string logMessage, string file)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Warning))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Warning], file, " ");
				}
			}
		}

		public void WriteWarningLogEvent(string logMessage, string file, string line)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Warning))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Warning], file + ":" + line, " ");
				}
			}
		}

		public void WriteWarningLogEvent(string logMessage, string file, int line)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Warning))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Warning], file + ":" + line, " ");
				}
			}
		}

		public void WriteWarningLogEvent(string logMessage, string file, int line, String source)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Warning))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Warning], file + ":" + line, source);
				}
			}
		}

		public void WriteWarningLogEvent(string logMessage, string file, string line, String source)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Warning))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Warning], file + ":" + line, source);
				}
			}
		}

		/// <summary>
		/// Serious overloads follow the same pattern under the SERIOUS label.
		/// </summary>
		public void WriteSeriousLogEvent(String logMessage)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Serious))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Serious], "", " ");
				}
			}
		}

		public void WriteSeriousLogEvent(string logMessage, string file)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Serious))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Serious], file, " ");
				}
			}
		}

		public void WriteSeriousLogEvent(string logMessage, string file, string line)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Serious))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Serious], file + ":" + line, " ");
				}
			}
		}

		public void WriteSeriousLogEvent(string logMessage, string file, int line)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Serious))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Serious], file + ":" + line, " ");
				}
			}
		}

		public void WriteSeriousLogEvent(string logMessage, string file, int line, String source)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Serious))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Serious], file + ":" + line, source);
				}
			}
		}

		public void WriteSeriousLogEvent(string logMessage, string file, string line, String source)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Serious))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Serious], file + ":" + line, source);
				}
			}
		}

		public void WriteFatalLogEvent(String logMessage)
		{
			lock (_lockObject)
			{
				if (Severity.ContainsKey(SeverityEnum.Fatal))
				{
					WriteLogEvent(logMessage, _severity[SeverityEnum.Fatal], "", " ");
				}
			}
		}

		/// <summary>
		/// Unlike the single-argument form above, the remaining Fatal overloads write without
		/// testing for the Fatal key.
		/// </summary>
		public void WriteFatalLogEvent(string logMessage, string file)
		{
			lock (_lockObject)
			{
				WriteLogEvent(logMessage, _severity[SeverityEnum.Fatal], file, " ");
			}
		}

		public void WriteFatalLogEvent(string logMessage, string file, string line)
		{
			lock (_lockObject)
			{
				WriteLogEvent(logMessage, _severity[SeverityEnum.Fatal], file + ":" + line, " ");
			}
		}

		public void WriteFatalLogEvent(string logMessage, string file, int line)
		{
			lock (_lockObject)
			{
				WriteLogEvent(logMessage, _severity[SeverityEnum.Fatal], file + ":" + line, " ");
			}
		}

		public void WriteFatalLogEvent(string logMessage, string file, int line, String source)
		{
			lock (_lockObject)
			{
				WriteLogEvent(logMessage, _severity[SeverityEnum.Fatal], file + ":" + line, source);
			}
		}

		public void WriteFatalLogEvent(string logMessage, string file, string line, String source)
		{
			lock (_lockObject)
			{
				WriteLogEvent(logMessage, _severity[SeverityEnum.Fatal], file + ":" + line, source);
			}
		}
	}
}
