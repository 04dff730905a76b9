/*
 * The recently used project files, newest first, at most MaxNumberOfFiles, kept one path a line in
 * a file in the user's application data so the list survives a restart.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.RALSAVIA.Logic
{
    /// <summary>
    /// Keeps the list in memory and rewrites the whole store file after each change; the file is
    /// read only once, when the handler is constructed.
    /// </summary>
    public class RecentFilesHandler
    {
        public const int MaxNumberOfFiles = 10;

        private readonly string _storePath;

        /// <summary>
        /// The default store is RecentFiles.txt in an Ixrano\RALSAVIA folder under the user's
        /// roaming application data.
        /// </summary>
        public RecentFilesHandler()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ixrano", "RALSAVIA", "RecentFiles.txt"))
        {
        }

        public RecentFilesHandler(string storePath)
        {
            _storePath = storePath;
            RecentFiles = new ObservableCollection<RecentFile>();
            // Loading in the constructor fills RecentFiles before any caller sees it; a missing or
            // unreadable file leaves the list empty.
            Load();
        }

        public ObservableCollection<RecentFile> RecentFiles { get; }

        /// <summary>Puts the file first in the list (moving it if it is there already) and stores the list.</summary>
        public void Insert(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            // Making the path full lets a relative and an absolute spelling of one file match the
            // same entry.
            string fullPath = Path.GetFullPath(filePath);
            // Case is ignored, so "C:\a.proj" and "c:\A.proj" count as one entry.
            var existing = RecentFiles.FirstOrDefault(f => string.Equals(f.FullFilePath, fullPath, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
            {
                RecentFiles.Remove(existing);
            }

            RecentFiles.Insert(0, new RecentFile(fullPath));
            // Example: with ten entries and a new file, the insert makes eleven and this loop
            // drops the last, oldest one.
            while (RecentFiles.Count > MaxNumberOfFiles)
            {
                RecentFiles.RemoveAt(RecentFiles.Count - 1);
            }

            Save();
        }

        public void Remove(string filePath)
        {
            // Unlike Insert, the path is not made full here, so a relative path only matches an
            // entry stored in that exact spelling.
            var existing = RecentFiles.FirstOrDefault(f => string.Equals(f.FullFilePath, filePath, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
            {
                RecentFiles.Remove(existing);
                Save();
            }
        }

        private void Load()
        {
            try
            {
                if (!File.Exists(_storePath))
                {
                    return;
                }

                // Blank lines are skipped and at most ten are kept; duplicate lines in the file
                // stay separate entries.
                foreach (var line in File.ReadAllLines(_storePath).Where(l => !string.IsNullOrWhiteSpace(l)).Take(MaxNumberOfFiles))
                {
                    RecentFiles.Add(new RecentFile(line.Trim()));
                }
            }
            catch (Exception e)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Could not read the recent files: " + e.Message);
            }
        }

        private void Save()
        {
            try
            {
                // Creates the folder on the first save; on failure only a warning is logged, so
                // the list in memory keeps the change.
                Directory.CreateDirectory(Path.GetDirectoryName(_storePath));
                File.WriteAllLines(_storePath, RecentFiles.Select(f => f.FullFilePath));
            }
            catch (Exception e)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Could not store the recent files: " + e.Message);
            }
        }
    }
}
