/*
 * Wraps System.IO file and directory operations behind IFileSystemCommunicator, so failures
 * surface as FileSystemCommunicatorException with the failing method's name in front of the
 * original message. Deletes and the move go through Retry.Do with the shared period and retry
 * limit, while reads, creates, copies and queries run once. OpenFile and CreateFile make a missing
 * parent directory before opening. The caller owns and must close every stream returned.
 * DeleteDirectory walks the tree itself, deleting each file through DeleteFile before it removes
 * the emptied directory.
 */
using System;
using System.IO;
using System.Reflection;
using Ixrano.Taldanex.UpdateFramework.Exceptions;

namespace Ixrano.Taldanex.UpdateFramework.FileSystem
{
    public class FileSystemCommunicator : IFileSystemCommunicator
    {
        /// <summary>
        /// Passed to Retry.Do together with MaxRetries for every delete and move below.
        /// </summary>
        private static readonly TimeSpan retryPeriodTime = TimeSpan.FromSeconds(6);
        private const int MaxRetries = 10;

        public Stream ReadFile(string fullFilePath)
        {
            try
            {
                // A missing file is not an error here: control falls through to return null, so
                // callers must check the result before using it.
                if (System.IO.File.Exists(fullFilePath))
                {
                    return System.IO.File.OpenRead(fullFilePath);
                }
            }
            catch (Exception e)
            {
                throw new FileSystemCommunicatorException(MethodBase.GetCurrentMethod().Name + " " + e.Message, e);
            }

            // Reached only when the file does not exist.
            return null;
        }

        public void DeleteDirectory(string fullDirectoryPath)
        {
            try
            {
                if (!DirectoryExists(fullDirectoryPath))
                {
                    return;
                }

                // Both listings are taken before anything is deleted, so the loops below work on a
                // fixed snapshot of the directory's contents.
                var fileNames = Directory.GetFiles(fullDirectoryPath);
                var directoryNames = Directory.GetDirectories(fullDirectoryPath);

                foreach (var fileName in fileNames)
                {
                    DeleteFile(fileName);
                }

                foreach (var directoryName in directoryNames)
                {
                    // Recursion goes depth-first, and a failure deep in the tree is wrapped again
                    // at each level, so its message gains one method-name prefix per level.
                    DeleteDirectory(directoryName);
                }

                var directoryInfo = new DirectoryInfo(fullDirectoryPath);
                // DirectoryInfo.Delete without the recursive flag fails on a non-empty directory,
                // which is why the files and subdirectories are removed first.
                Retry.Do(directoryInfo.Delete, retryPeriodTime, MaxRetries);
            }
            catch (Exception e)
            {
                throw new FileSystemCommunicatorException(MethodBase.GetCurrentMethod().Name + " " + e.Message, e);
            }
        }

        public void DeleteFile(string fullFilePath)
        {
            try
            {
                if (!FileExists(fullFilePath))
                {
                    return;
                }
                // Clearing attributes lets read-only files be deleted, since FileInfo.Delete
                // refuses a read-only file.
                System.IO.File.SetAttributes(fullFilePath, FileAttributes.Normal);
                var fileInfo = new FileInfo(fullFilePath);
                Retry.Do(fileInfo.Delete, retryPeriodTime, MaxRetries);
            }
            catch (Exception e)
            {
                throw new FileSystemCommunicatorException(MethodBase.GetCurrentMethod().Name + " " + e.Message, e);
            }
        }

        public Stream OpenFile(string fullFilePath)
        {
            try
            {
                var directoryPath = Path.GetDirectoryName(fullFilePath);
                if (directoryPath != null && !Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                // OpenOrCreate keeps existing content, so a caller can append after the current
                // length; UpdateDownloader.DownloadData relies on this to resume.
                return System.IO.File.Open(fullFilePath, FileMode.OpenOrCreate);
            }
            catch (Exception e)
            {
                throw new FileSystemCommunicatorException(MethodBase.GetCurrentMethod().Name + " " + e.Message, e);
            }
        }

        public Stream CreateFile(string fullFilePath)
        {
            try
            {
                var directoryPath = Path.GetDirectoryName(fullFilePath);
                if (directoryPath != null && !Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
                // Unlike OpenFile, File.Create truncates an existing file to zero length.
                return System.IO.File.Create(fullFilePath);
            }
            catch (Exception e)
            {
                throw new FileSystemCommunicatorException(MethodBase.GetCurrentMethod().Name + " " + e.Message, e);
            }
        }

        public void CreateDirectory(string fullDirectoryPath)
        {
            try
            {
                Directory.CreateDirectory(fullDirectoryPath);
            }
            catch (Exception e)
            {
                throw new FileSystemCommunicatorException(MethodBase.GetCurrentMethod().Name + " " + e.Message, e);
            }
        }

        public bool FileExists(string fullFilePath)
        {
            try
            {
                return System.IO.File.Exists(fullFilePath);
            }
            catch (Exception e)
            {
                throw new FileSystemCommunicatorException(MethodBase.GetCurrentMethod().Name + " " + e.Message, e);
            }
        }

        public bool DirectoryExists(string fullDirectoryPath)
        {
            try
            {
                return Directory.Exists(fullDirectoryPath);
            }
            catch (Exception e)
            {
                throw new FileSystemCommunicatorException(MethodBase.GetCurrentMethod().Name + " " + e.Message, e);
            }
        }

        public void Move(string sourceFullPath, string destinationFullPath)
        {
            try
            {
                // Directory.Move renames files as well as directories, so UpdateDownloader uses
                // this method to move its finished download file.
                Retry.Do(() => Directory.Move(sourceFullPath, destinationFullPath), retryPeriodTime, MaxRetries);
            }
            catch (Exception e)
            {
                throw new FileSystemCommunicatorException(MethodBase.GetCurrentMethod().Name + " " + e.Message, e);
            }
        }
        public string[] GetDirectories(string fullDirectoryPath)
        {
            try
            {
                return Directory.GetDirectories(fullDirectoryPath);
            }
            catch (Exception e)
            {
                throw new FileSystemCommunicatorException(MethodBase.GetCurrentMethod().Name + " " + e.Message, e);
            }
        }

        public string GetDirectoryName(string fullFilePath)
        {
            try
            {
                return Path.GetDirectoryName(fullFilePath);
            }
            catch (Exception e)
            {
                throw new FileSystemCommunicatorException(MethodBase.GetCurrentMethod().Name + " " + e.Message, e);
            }
        }

        public void CreateDirectoryIfItDoesNotExist(string fileName)
        {
            // The argument is a file path: only its parent directory is created, never the path
            // itself.
            var directoryName = GetDirectoryName(fileName);

            if (!DirectoryExists(directoryName))
            {
                CreateDirectory(directoryName);
            }
        }

        public void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            try
            {
                // With overwrite set to true, an existing destination file is replaced.
                System.IO.File.Copy(sourceFileName, destFileName, overwrite);
            }
            catch (Exception e)
            {
                throw new FileSystemCommunicatorException(MethodBase.GetCurrentMethod().Name + " " + e.Message, e);
            }
        }

        public string[] GetFiles(string fullDirectoryPath)
        {
            try
            {
                return Directory.GetFiles(fullDirectoryPath);
            }
            catch (Exception e)
            {
                throw new FileSystemCommunicatorException(MethodBase.GetCurrentMethod().Name + " " + e.Message, e);
            }
        }
    }
}
