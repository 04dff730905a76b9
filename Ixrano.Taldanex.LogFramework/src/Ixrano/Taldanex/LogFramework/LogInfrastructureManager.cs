/*
 * Manages a log folder in two parts. A background task watches the calendar day and raises
 * LogRolledOver when it changes. CleanUpOldLogs deletes the oldest top-level file or subdirectory
 * under the base path, one per pass, until the total size and the age of the oldest entry are both
 * within limits. Folder names built by ComposeLogFilePathWithDate (date, hyphen, time) are what
 * GetDateOfOldestLog parses back into a date. Cleanup returns at once in single-file mode or when
 * LogHandlerFactory.CommonLogHandler is null.
 */
using Ixrano.Taldanex.Infrastructure.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading;
using System.Threading.Tasks;

namespace Ixrano.Taldanex.LogFramework
{
    /// <summary>
    /// the base class for an uniform mechanism of the logging infrastructure.
    /// </summary>
    public class LogInfrastructureManager
    {
        /// <summary>
        /// Created in the constructor; its token is the only stop condition of the roll-over
        /// polling loop.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private string _logBasePath;
        /// <summary>
        /// When true, cleanup is skipped entirely because the log file sits directly in the base
        /// path rather than in dated subfolders.
        /// </summary>
        private bool _isUsingSingleLogFile;

        /// <summary>
        /// Raised from the background polling task, so handlers run on that thread, not on the
        /// thread that created the manager.
        /// </summary>
        public event EventHandler<LogRollOverEventArgs> LogRolledOver;

        /// <summary>
        /// Every client that uses LogFramework has to instantiate this class
        /// </summary>
        /// <param name="logBasePath"> the path to the root of the log structure </param>
        /// <param name="singleLogFile"> true if the used legacy structur focus on a single log file, where the logfile is stored direcly at the rootpath </param>
        public LogInfrastructureManager(string logBasePath, bool singleLogFile)
        {
            _cancellationTokenSource = new CancellationTokenSource();
            _logBasePath = logBasePath;
            _isUsingSingleLogFile = singleLogFile;

            // Polling starts at construction, so every instance owns one long-running loop until
            // its token is cancelled.
            InitializeRollOverLogTask(_cancellationTokenSource.Token);
        }

        protected virtual void OnLogRolledOver(RollOverReason triggerReason)
        {
            // Reports the base path given to the constructor, not a composed dated path.
            LogRolledOver?.Invoke(this, new LogRollOverEventArgs
            {
                LogRolledOverEvent = new LogRolledOverEventStruct()
                {
                    path = _logBasePath,
                    reason = triggerReason,
                }
            });
        }

        private void InitializeRollOverLogTask(CancellationToken cancellationToken)
        {
            // LongRunning asks the default scheduler for a dedicated thread, which suits a loop
            // that blocks in Thread.Sleep; with 10000 ms a day change is noticed up to ten seconds
            // late.
            Task.Factory.StartNew(() => LogRollOver(cancellationToken, 10000),
                                    cancellationToken,
                                    TaskCreationOptions.LongRunning,
                                    TaskScheduler.Default);
        }

        private void LogRollOver(CancellationToken cancellationToken, int sleepTime)
        {
            // Only the day of month is compared, so the first pass never fires; a change from day
            // 31 to day 1 is still detected because the numbers differ.
            int currentDay = DateTime.Today.Day;

            while (!cancellationToken.IsCancellationRequested)
            {
                int dayOfToday = DateTime.Today.Day;

                if (currentDay != dayOfToday)
                {
                    currentDay = dayOfToday;
                    OnLogRolledOver(RollOverReason.Day);
                }

                // Cancellation is checked only between sleeps, so stopping can take up to
                // sleepTime.
                Thread.Sleep(sleepTime);
            }
        }

        /// <summary>
        /// Uses its arguments, not the instance fields. In multi-file mode it appends a folder
        /// named date-hyphen-time plus a trailing separator; at 09:05:07 the time part is 090507.
        /// On any exception it returns rootLogPath unchanged.
        /// </summary>
        public string ComposeLogFilePathWithDate(string rootLogPath, bool isUsingSingleLogFile)
        {
            string logFilePath = rootLogPath;

            try
            {
                // concat folder string and file name only if the application is not using a single log file
                if (!isUsingSingleLogFile)
                {
                    DateTime now = DateTime.Now;
                    string date = now.ToString("yyyy-MM-dd", new CultureInfo("sv-SE", true));
                    string dateTime = now.ToString("HHmmss", new CultureInfo("sv-SE", true));

                    // The last hyphen in this folder name separates the date from the time, which
                    // GetDateOfOldestLog relies on when reading the name back.
                    logFilePath = Path.Combine(logFilePath, date + "-" + dateTime + Path.DirectorySeparatorChar);
                }
            }
            catch (Exception) { }

            return logFilePath;
        }
        public void CleanUpOldLogs(int maxAge, long maxSize)
        {
            // Set minimum values for rules, if invalid values were set
            int minimumDaysToReserve = 0;
            // Sizes are in bytes: 1073741824 is 2^30 and 2147483648 below is 2^31.
            long minimumSizeToReserve = 1073741824; // 1 Gb

            // Only values strictly between 0 and 90 are kept; for example 30 stays 30, while 0, a
            // negative value or 120 all become 90.
            int maxLimitLogAge = maxAge < 90 && maxAge > minimumDaysToReserve ? maxAge : 90; // don't save more than 90 days
            // Only values strictly between 1073741824 and 2147483648 are kept; for example
            // 1500000000 stays, while 500000000 becomes 2147483648.
            long maxLimitLogSize = maxSize < 2147483648 && maxSize > minimumSizeToReserve ? maxSize : 2147483648; // don't save more than 2 Gb

            CleaningRules defaultCleaningRules = new CleaningRules()
            {
                maxLimitLogAge = maxLimitLogAge,
                maxLimitLogSize = maxLimitLogSize,
                rootLogPath = _logBasePath
            };

            CleanUpOldLogs(defaultCleaningRules);
        }
        public void CleanUpOldLogs(CleaningRules cR)
        {
            if (_isUsingSingleLogFile || LogHandlerFactory.CommonLogHandler == null) return;

            try
            {
                DateTime infoDateTime = GetDateOfOldestLog(_logBasePath);
                CultureInfo cultureInfo = new CultureInfo("sv-SE");

                // Records the starting size and oldest date before anything is deleted, using the
                // sv-SE short date pattern.
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(string.Format("At applicationstart the log space is {0} byte, where the oldest log is from: {1}", UsedLoggingSpace(_logBasePath),
                                                                                                                                                          infoDateTime.ToString(cultureInfo.DateTimeFormat.ShortDatePattern, cultureInfo)));

                long freedLogSpace;

                // Each pass recomputes the total size, while the oldest date is refreshed after
                // each removal. For example, with an age limit of 30, entries dated before today
                // minus 30 days are removed one per pass.
                while (UsedLoggingSpace(_logBasePath) > cR.maxLimitLogSize || infoDateTime < DateTime.Today.AddDays(-(cR.maxLimitLogAge)))
                {
                    freedLogSpace = RemoveOldestLog(_logBasePath);

                    // long.MinValue is what RemoveOldestLog returns when it finds neither a file
                    // nor a subdirectory; it ends the loop.
                    if (freedLogSpace == long.MinValue)
                        break;
                    else
                        infoDateTime = GetDateOfOldestLog(_logBasePath);
                }
            }
            catch (System.IO.IOException ioException)
            {
                // Any exception ends the whole cleanup after a warning is logged; entries already
                // deleted stay deleted.
                string information = "The log file could not be deleted 'System::IO::IOException' occured " + ioException.Message;
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(information);
            }
            catch (SecurityException securityException)
            {
                string information = "The log file could not be deleted 'SecurityException' occured " + securityException.Message;
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(information);
            }
            catch (FormatException formatException)
            {
                string information = "The log file could not be deleted 'FormatException' occured " + formatException.Message;
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(information);
            }
            catch (Exception exception)
            {
                string information = "The log file could not be deleted 'Exception' occured " + exception.Message;
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(information);
            }
        }
        private DateTime GetDateOfOldestLog(string rootLogPath)
        {
            // Starting at today means an empty folder or a missing handler yields today, which
            // never meets the age condition.
            DateTime oldestDate = DateTime.Today;

            if (LogHandlerFactory.CommonLogHandler == null)
                return oldestDate;

            try
            {
                DirectoryInfo oldestLogDir = GetOldestLogDir(rootLogPath);
                FileInfo oldestLogFile = GetOldestLogFile(rootLogPath);

                if (oldestLogDir != null)
                {
                    // A name with no hyphen, or one only at index 0, falls back to the directory's
                    // file-system times.
                    int lastHyphenIndex = oldestLogDir.Name.LastIndexOf("-");
                    if (lastHyphenIndex > 0)
                    {
                        // DateTime.Parse uses the current culture; a name it cannot read throws,
                        // and the catch below then makes this method return today.
                        DateTime dirInfoLogDate = DateTime.Parse(oldestLogDir.Name.Substring(0, lastHyphenIndex));
                        oldestDate = (oldestDate < dirInfoLogDate ? oldestDate : dirInfoLogDate);
                    }
                    else
                    {
                        DateTime lastWriteDateDir = oldestLogDir?.LastWriteTime ?? DateTime.Today;
                        DateTime creationDateDir = oldestLogDir?.CreationTime ?? DateTime.Today;

                        oldestDate = (oldestDate < lastWriteDateDir ? oldestDate : lastWriteDateDir);
                        oldestDate = (oldestDate < creationDateDir ? oldestDate : creationDateDir);
                    }
                }

                // The oldest top-level file also competes, using the earlier of its write and
                // creation times.
                if (oldestLogFile != null)
                {
                    DateTime lastWriteDateFile = oldestLogFile?.LastWriteTime ?? DateTime.Today;
                    DateTime creationDateFile = oldestLogFile?.CreationTime ?? DateTime.Today;

                    oldestDate = (oldestDate < lastWriteDateFile ? oldestDate : lastWriteDateFile);
                    oldestDate = (oldestDate < creationDateFile ? oldestDate : creationDateFile);
                }


                return oldestDate;
            }
            catch (Exception exception)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Date of oldest logfile could not be determined", exception.Message);
            }

            return DateTime.Today;
        }
        private DirectoryInfo GetOldestLogDir(string rootLogPath)
        {
            try
            {
                DirectoryInfo logStructure = new DirectoryInfo(rootLogPath);

                if (!logStructure.Exists)
                    return null;

                // Only direct subdirectories are considered, and they are ranked by creation time
                // rather than by the date in their names.
                return logStructure.GetDirectories().OrderBy(d => d.CreationTime).FirstOrDefault();
            }
            catch (Exception exception)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Oldest log directory could not be determined", exception.Message);
            }

            return null;
        }
        private FileInfo GetOldestLogFile(string rootLogPath)
        {
            try
            {
                DirectoryInfo logStructure = new DirectoryInfo(rootLogPath);

                if (!logStructure.Exists)
                    return null;

                // Each file is ranked by the earlier of its last-write and creation times; any
                // exception yields null without a log entry.
                return logStructure.GetFiles().OrderBy(d => (d.LastWriteTime < d.CreationTime) ? d.LastWriteTime : d.CreationTime).FirstOrDefault();
            }
            catch (Exception) { }

            return null;
        }
        private static long UsedLoggingSpace(string dirPath)
        {
            DirectoryInfo logStructure = new DirectoryInfo(dirPath);
            // A missing base path counts as zero bytes.
            return (logStructure.Exists) ? DirSize(logStructure) : 0;
        }
        /// <summary>
        /// Recurses through every subdirectory and sums file lengths in bytes; an access error
        /// propagates to the caller.
        /// </summary>
        private static long DirSize(DirectoryInfo d)
        {
            FileInfo[] fis = d.GetFiles();
            long size = fis.Sum(fi => fi.Length);

            DirectoryInfo[] dis = d.GetDirectories();
            size += dis.Sum(di => DirSize(di));

            return size;
        }
        private long RemoveOldestLog(string logInfo)
        {
            DirectoryInfo dirInfo = GetOldestLogDir(logInfo);
            FileInfo fileInfo = GetOldestLogFile(logInfo);
            long freedStorage = long.MinValue;

            // When both exist, creation times alone decide: the directory is deleted only if it
            // was created strictly before the file, and a tie removes the file.
            if (dirInfo != null && fileInfo != null)
            {
                if (dirInfo.CreationTime < fileInfo.CreationTime)
                {
                    freedStorage = DirSize(dirInfo);
                    // The size is measured before the recursive delete because the folder cannot
                    // be read afterwards.
                    dirInfo.Delete(true);
                }
                else
                {
                    freedStorage = fileInfo.Length;
                    fileInfo.Delete();
                }
            }
            else if (dirInfo == null && fileInfo != null)
            {
                freedStorage = fileInfo.Length;
                fileInfo.Delete();
            }
            else if (dirInfo != null && fileInfo == null)
            {
                freedStorage = DirSize(dirInfo);
                dirInfo.Delete(true);
            }

            return freedStorage;
        }
    }
    public enum LogType
    {
        Application,
        CreateCiruit,
        RequestBroker,
        Communication,
        Navigation,
        Server,
        UsageLogger,
        TaldanexService,
        FaultReportIndex,
        UpdateRunner,
        RunningUpdatesGui,
        CommonLogger,
    }
    public enum LogStructure
    {
        LOGSASDIR,
        LOGSASFILE,
    }
    /// <summary>
    /// Only Day is raised by the polling loop in this class.
    /// </summary>
    public enum RollOverReason
    {
        Hour,
        Day,
        Month,
    }
    public struct LogClient
    {
        public LogStructure logStructure;
        public LogType type;
        public string logBasePath;
        public List<String> logFindFilterPatterns;
    }
    /// <summary>
    /// Payload carried by LogRollOverEventArgs; path holds the manager's base path.
    /// </summary>
    public struct LogRolledOverEventStruct
    {
        public string path;
        public RollOverReason reason;
    }
}
