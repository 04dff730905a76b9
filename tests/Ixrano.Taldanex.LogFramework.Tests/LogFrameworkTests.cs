/*
 * Tests the log framework against real files in a fresh temp folder per test instance, which
 * Dispose deletes. The tests use LogHandlerFactory to create file targets, route events through
 * the shared common handler, and rename or switch a target's file, then read the files back to
 * check line layout and content. A DayManager subclass raises a daily rollover directly. LogDir
 * builds dated folders of known size so that CleanUpOldLogs can be checked against its age and
 * size limits.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ixrano.Taldanex.Infrastructure.Logging;
using Ixrano.Taldanex.LogFramework;
using Xunit;

namespace Ixrano.Taldanex.LogFramework.Tests
{
    // One class: the common log handler is a process-wide singleton, so these tests run one after another.
    public class LogFrameworkTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so the GUID gives each test its own root
        /// folder.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "logfw_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The recursive delete also removes the dated subfolders and log files the tests
            // create.
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        /// <summary>
        /// Opening with FileShare.ReadWrite lets the test read a file that a log target still holds
        /// open for writing.
        /// </summary>
        private static string Read(string path)
        {
            using (var s = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var r = new StreamReader(s)) return r.ReadToEnd();
        }

        [Fact]
        public void CommonLogHandler_FansOutEverySeverityToRegisteredFileTarget()
        {
            var path = Path.Combine(_root, "run", "app.log");
            // The factory both creates the target and stores it under its log type, so
            // GetLogTarget returns the same instance.
            var target = LogHandlerFactory.CreateFileLogTarget(LogType.CommonLogger, path);
            Assert.Same(target, LogHandlerFactory.GetLogTarget(LogType.CommonLogger));
            var handler = LogHandlerFactory.CommonLogHandler;
            handler.RegisterLogTarget(target);
            // Each severity gives one tab-separated line: timestamp, severity, source, location
            // and message, with a single space standing in for an empty field.
            handler.WriteDeveloperLogEvent("dev", "RALSAVIA");
            handler.WriteInfoLogEvent("info", "File.cs", 12);
            handler.WriteInfoLogEvent("info"); // the same message twice in a row is written once
            handler.WriteWarningLogEvent("warn", "File.cs", "7", "src");
            handler.WriteSeriousLogEvent("serious");
            handler.WriteFatalLogEvent("fatal", "File.cs", 3, "src");
            // After deregistering, nothing more reaches this file; the five expected lines exclude
            // both the repeated info and the final message.
            handler.DeregisterLogTarget(target);
            handler.WriteInfoLogEvent("after deregister");

            var lines = File.ReadAllLines(path);
            Assert.Equal(5, lines.Length);
            // The timestamp is an 8-digit date, then time with milliseconds after a third colon,
            // then the UTC offset.
            Assert.Matches(@"^\d{8} \d\d:\d\d:\d\d:\d{3} [+-]\d\d:\d\d\tDEBUG\t \tRALSAVIA \tdev$", lines[0]);
            Assert.EndsWith("INFO\t \tFile.cs:12 \tinfo", lines[1]);
            Assert.EndsWith("WARNING\tsrc\tFile.cs:7 \twarn", lines[2]);
            Assert.EndsWith("SERIOUS\t \t \tserious", lines[3]);
            Assert.EndsWith("FATAL\tsrc\tFile.cs:3 \tfatal", lines[4]);
        }

        [Fact]
        public void FileLogTarget_KeepsNonAsciiCharacters()
        {
            var path = Path.Combine(_root, "utf.log");
            var target = LogHandlerFactory.CreateFileLogTarget(LogType.Application, path);
            // The test expects these letters to come back unchanged when the file is read as text.
            target.WriteInfoLogEvent("Användare Åsa");
            target.Close();
            Assert.EndsWith("\tAnvändare Åsa", File.ReadAllLines(path)[0]);
        }

        [Fact]
        public void CreateFileLogTarget_WithoutPath_GivesNull()
        {
            // An empty path gives null rather than a target or an exception.
            Assert.Null(LogHandlerFactory.CreateFileLogTarget(LogType.Application, ""));
        }

        [Fact]
        public void RenameSetAndChangeLogFile()
        {
            var target = LogHandlerFactory.CreateFileLogTarget(LogType.Application, Path.Combine(_root, "a.log"));
            target.WriteInfoLogEvent("first");
            // Only a file name is passed; the test expects the new file in the same folder, with
            // the earlier lines kept, a note naming the new full path, and a.log gone.
            LogHandlerFactory.RenameCurrentLogFile(target, "b.log");
            Assert.False(File.Exists(Path.Combine(_root, "a.log")));
            var renamed = Read(Path.Combine(_root, "b.log"));
            Assert.Contains("first", renamed);
            Assert.Contains("Logfile renamed to " + Path.Combine(_root, "b.log"), renamed);

            // a name that already exists keeps the current file
            File.WriteAllText(Path.Combine(_root, "c.log"), "other");
            // Renaming onto a file that already exists leaves both files untouched, and later
            // writes still go to b.log.
            LogHandlerFactory.RenameCurrentLogFile(target, "c.log");
            target.WriteInfoLogEvent("second");
            Assert.Contains("second", Read(Path.Combine(_root, "b.log")));
            Assert.Equal("other", File.ReadAllText(Path.Combine(_root, "c.log")));

            // set appends to an existing file, change starts it anew
            LogHandlerFactory.SetCurrentLogFileName(target, "c.log");
            target.WriteInfoLogEvent("third");
            Assert.StartsWith("other", Read(Path.Combine(_root, "c.log")));
            Assert.Contains("third", Read(Path.Combine(_root, "c.log")));
            // Changing to the same c.log starts it empty, so after Close only the new line
            // remains.
            LogHandlerFactory.ChangeLogFileName(target, "c.log");
            target.WriteInfoLogEvent("fourth");
            target.Close();
            Assert.DoesNotContain("other", File.ReadAllText(Path.Combine(_root, "c.log")));
            Assert.Contains("fourth", File.ReadAllText(Path.Combine(_root, "c.log")));

            // An empty name throws ArgumentNullException and a null target throws
            // NullReferenceException, as the test expects.
            Assert.Throws<ArgumentNullException>(() => LogHandlerFactory.RenameCurrentLogFile(target, ""));
            Assert.Throws<NullReferenceException>(() => LogHandlerFactory.SetCurrentLogFileName(null, "x.log"));
        }

        /// <summary>
        /// Exposes the protected OnLogRolledOver so a day rollover can be raised without waiting
        /// for the date to change.
        /// </summary>
        private class DayManager : LogInfrastructureManager
        {
            public DayManager(string path) : base(path, false) { }
            public void NewDay() => OnLogRolledOver(RollOverReason.Day);
        }

        [Fact]
        public void DailyRollOver_RaisesLogRolledOverWithBasePath_AndComposesDatedFolder()
        {
            var manager = new DayManager(_root);
            LogRollOverEventArgs args = null;
            manager.LogRolledOver += (s, e) => args = e;
            manager.NewDay();
            // The event carries the path given to the constructor.
            Assert.Equal(_root, args.LogRolledOverEvent.path);
            Assert.Equal(RollOverReason.Day, args.LogRolledOverEvent.reason);

            // With true the path comes back unchanged; with false, a folder named by a four-digit
            // year, two-digit month and day and six more digits is appended, ending in a
            // separator.
            Assert.Equal(_root, manager.ComposeLogFilePathWithDate(_root, true));
            var dated = manager.ComposeLogFilePathWithDate(_root, false);
            Assert.Matches(@"^" + Regex.Escape(_root + Path.DirectorySeparatorChar) + @"\d{4}-\d\d-\d\d-\d{6}" + Regex.Escape(Path.DirectorySeparatorChar.ToString()) + "$", dated);
        }

        // The oldest folder is found by creation time, whose clock here ticks in steps of a few ms.
        private string LogDir(DateTime day, int bytes)
        {
            // The 30 ms pause spaces out creation times, so each folder counts as newer than the
            // one made before it.
            System.Threading.Thread.Sleep(30);
            // For example, 40 days back gives that day's yyyy-MM-dd followed by -120000.
            var dir = Path.Combine(_root, day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "-120000");
            Directory.CreateDirectory(dir);
            // A zero-filled file of exactly the given size lets the size limits be computed
            // exactly.
            File.WriteAllBytes(Path.Combine(dir, "app.log"), new byte[bytes]);
            return dir;
        }

        [Fact]
        public void CleanUpOldLogs_RemovesFoldersOlderThanMaxAge()
        {
            var old = LogDir(DateTime.Today.AddDays(-40), 10);
            var recent = LogDir(DateTime.Today.AddDays(-5), 10);
            // A 30-day limit removes the 40-day folder and keeps the 5-day one; with 0 as the
            // second argument, nothing is removed for size.
            new LogInfrastructureManager(_root, false).CleanUpOldLogs(30, 0);
            Assert.False(Directory.Exists(old));
            Assert.True(Directory.Exists(recent));
        }

        [Fact]
        public void CleanUpOldLogs_RemovesOldestFoldersUntilBelowMaxSize_ButNotForSingleLogFile()
        {
            var a = LogDir(DateTime.Today.AddDays(-3), 1000);
            var b = LogDir(DateTime.Today.AddDays(-2), 1000);
            var c = LogDir(DateTime.Today, 1000);
            // Three folders of 1000 bytes make 3000 bytes, over the 2500 limit, while the 90-day
            // age limit removes none of them.
            var rules = new CleaningRules { maxLimitLogAge = 90, maxLimitLogSize = 2500, rootLogPath = _root };

            // With true as the constructor's second argument, the case the test name calls a
            // single log file, nothing is removed.
            new LogInfrastructureManager(_root, true).CleanUpOldLogs(rules);
            Assert.True(Directory.Exists(a));

            // With false, the oldest folder a is removed, leaving 2000 bytes, under 2500, so b and
            // c stay.
            new LogInfrastructureManager(_root, false).CleanUpOldLogs(rules);
            Assert.False(Directory.Exists(a));
            Assert.True(Directory.Exists(b) && Directory.Exists(c));
        }
    }
}
