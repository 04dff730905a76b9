/*
 * Turns a downloaded update archive into an installed folder. UnpackUpdate returns early when the
 * final folder already exists. Otherwise it extracts into a temporary folder, copies the listed
 * application files into BasePath, and only then moves the temporary folder to its final place.
 * The copy step follows Structure.struct, an XML file at the root of the extracted folder whose
 * single item is either increment information, meaning nothing is copied, or a semicolon-separated
 * list of files. Extraction failures delete the partial folder and the downloaded file; all
 * failures reach the caller as InstallFailedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Ixrano.Taldanex.LogFramework;
using Ixrano.Taldanex.UpdateFramework.Common;
using Ixrano.Taldanex.UpdateFramework.Exceptions;
using Ixrano.Taldanex.UpdateFramework.FileSystem;
using Ixrano.Taldanex.UpdateFramework.Interface;
using Ixrano.Taldanex.UpdateFramework.Progress;

namespace Ixrano.Taldanex.UpdateFramework
{
    internal class UpdateInstaller : IUpdateInstaller
    {
        /// <summary>
        /// Shared with the install algorithm when built by UpdateFactory.
        /// </summary>
        private readonly IFileSystemCommunicator FileSystem;
        private readonly InstallAlgorithm.IInstallAlgorithm InstallAlgorithm;
        internal ActionRunner<IInstallProgress> ActionRunner { get; set; }

        public UpdateInstaller(IFileSystemCommunicator fileSystem, InstallAlgorithm.IInstallAlgorithm installAlgorithm)
        {
            if (fileSystem == null)
            {
                throw new ArgumentNullException("fileSystemCommunicator");
            }
            if (installAlgorithm == null)
            {
                throw new ArgumentNullException(nameof(installAlgorithm));
            }

            FileSystem = fileSystem;
            InstallAlgorithm = installAlgorithm;
            ActionRunner = new ActionRunner<IInstallProgress>();
        }

        /// <summary>
        /// Root that application files are copied into, and the boundary IsInsideBasePath enforces;
        /// an empty value means the current directory.
        /// </summary>
        public string BasePath { get; set; }

        public void UnpackUpdate(string temporaryInstallPath, string successfullInstallPath, string downloadedFilePath, Action<IInstallProgress> installProgress)
        {
            try
            {
                // The final folder appears only through the move at the end, so its existence
                // means an earlier run finished; a single report with Progress 100 and Total 0 is
                // sent.
                if (FileSystem.DirectoryExists(successfullInstallPath))
                {
                    SendInstallProgress(installProgress, 100);
                    return;
                }

                if(FileSystem.FileExists(temporaryInstallPath))
                {
                    FileSystem.DeleteDirectory(temporaryInstallPath);
                }

                // Extraction reports its own progress to the same callback.
                InstallAlgorithm.Install(downloadedFilePath, temporaryInstallPath, installProgress);
                // Copy failures are only logged inside UnpackApplications; its result does not
                // stop the move below.
                UnpackApplications(temporaryInstallPath);
                // Moving last means a crash earlier leaves only the temporary folder behind, never
                // a half-filled final folder.
                Move(temporaryInstallPath, successfullInstallPath);
            }
            catch (InstallAlgorithmException ex)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(MethodBase.GetCurrentMethod().Name + ", Error when unpacking. Message: " + ex.Message, GetType().Name);
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(MethodBase.GetCurrentMethod().Name + ", Deleting downloaded increment...", GetType().Name);

                // The archive that failed to extract is removed so it is not reused; if either
                // delete throws, that FileSystemCommunicatorException leaves this catch unwrapped,
                // because the catch below does not handle exceptions thrown here.
                FileSystem.DeleteDirectory(temporaryInstallPath);
                FileSystem.DeleteFile(downloadedFilePath);
                throw new InstallFailedException($"{MethodBase.GetCurrentMethod().Name} Could not unpack increment {GetType().Name}", ex);
            }
            catch (Exception e)
            {
                // Covers a missing or unreadable Structure.struct and move failures, with no
                // cleanup here beyond what Move does itself.
                throw new InstallFailedException($"{MethodBase.GetCurrentMethod().Name} Could not install increment {GetType().Name}", e);
            }
        }

        /// <summary>
        /// Returns true when there is nothing to copy or every listed file was copied, and false
        /// when the folder, the file list or any copy is missing.
        /// </summary>
        private bool UnpackApplications(string temporaryInstallPath)
        {
            if (string.IsNullOrEmpty(temporaryInstallPath))
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(MethodBase.GetCurrentMethod().Name + " temporaryInstallPath was null or empty.", GetType().Name);
                return true;
            }

            if (!FileSystem.DirectoryExists(temporaryInstallPath))
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(MethodBase.GetCurrentMethod().Name + " temporaryInstallPath doesn't exist.", GetType().Name);
                return false;
            }

            Structure structure;
            // FileMode.Open throws when Structure.struct is absent, and UnpackUpdate turns that
            // into InstallFailedException; this read bypasses FileSystem.
            using (var fileStream = new FileStream(Path.Combine(temporaryInstallPath, "Structure.struct"), FileMode.Open, FileAccess.Read))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Structure));
                structure = (Structure)xmlSerializer.Deserialize(fileStream);
            }

            // Structure's serializer maps an IncrementInfo element to StructureIncrementInfo and
            // an UpdateFilePath element to a string, so exactly one of these casts can succeed.
            var anObject = structure?.Item as StructureIncrementInfo;

            // this is an TALDANEX3-increment
            if (anObject != null)
            {
                return true;
            }

            // An UpdateFilePath element holds the semicolon-separated file list; an empty one
            // counts as failure.
            var applicationsString = structure?.Item as string;

            if (string.IsNullOrEmpty(applicationsString))
            {
                return false;
            }

            // Example: "a.exe; bin\\b.dll;a.exe" yields a.exe and bin\\b.dll.
            var applications = ExtractApplicationNames(applicationsString);
            return CopyFiles(temporaryInstallPath, applications);
        }

        /// <summary>
        /// Goes through every application, records a failure by setting result to false and carries
        /// on, so one bad entry does not block the others.
        /// </summary>
        internal bool CopyFiles(string path, List<string> applications)
        {
            var result = true;

            // A bare current-directory marker becomes empty, so Path.Combine yields just the file
            // name.
            if (path.Equals(".\\") || path.Equals("./"))
            {
                path = "";
            }

            foreach (var application in applications)
            {
                // The source is looked up by file name alone at the root of the extracted folder,
                // while the destination keeps the entry's relative folders. Example: "bin\\b.dll"
                // is read from path\\b.dll and written to BasePath\\bin\\b.dll.
                var appName = Path.GetFileName(application) ?? "";
                var sourceFilePath = Path.Combine(path, appName);

                try
                {
                    if (!FileSystem.FileExists(sourceFilePath))
                    {
                        LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(MethodBase.GetCurrentMethod().Name + " Target file does not exist: " + sourceFilePath);
                        result = false;
                        continue;
                    }
                }
                catch (Exception e)
                {
                    LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(MethodBase.GetCurrentMethod().Name + " Target file does not exist: " + sourceFilePath + ", exception " + e.Message);
                    result = false;
                    continue;
                }

                // If the entry is an absolute path, Path.Combine returns it unchanged, which the
                // check below then rejects unless it lies under BasePath.
                var destinationFilePath = Path.Combine(BasePath, application);

                try
                {
                    // Stops entries such as "..\\x.dll" from writing outside BasePath.
                    if (!IsInsideBasePath(destinationFilePath))
                    {
                        LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(MethodBase.GetCurrentMethod().Name + " Destination is outside the install folder: " + destinationFilePath);
                        result = false;
                        continue;
                    }

                    FileSystem.Copy(sourceFilePath, destinationFilePath, true);
                }
                catch (Exception e)
                {
                    LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(MethodBase.GetCurrentMethod().Name + " Failed to copy file: " + sourceFilePath + ". Message: " + e.Message);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Compares absolute forms of both paths, ignoring case, with GetFullPath resolving "." and
        /// ".." segments first.
        /// </summary>
        private bool IsInsideBasePath(string destinationFilePath)
        {
            var baseFullPath = Path.GetFullPath(string.IsNullOrEmpty(BasePath) ? "." : BasePath);
            if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseFullPath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                // The trailing separator keeps a sibling such as C:\\AppOther\\x from matching the
                // base C:\\App.
                baseFullPath += Path.DirectorySeparatorChar;
            }

            var destinationFullPath = Path.GetFullPath(destinationFilePath);
            // Example: base C:\\App and destination C:\\App\\..\\Win\\x.dll resolve to C:\\App\\
            // and C:\\Win\\x.dll, so the copy is refused.
            return destinationFullPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns null for a null or empty string; otherwise returns trimmed, non-blank names with
        /// case-sensitive duplicates removed, in first-seen order.
        /// </summary>
        internal List<string> ExtractApplicationNames(string applicationsString)
        {
            if (string.IsNullOrEmpty(applicationsString))
            {
                return null;
            }

            var applications = applicationsString.Trim().Split(';');
            var applicationList = applications.Select(s => s.Trim()).ToList();
            // Example: " a.exe ; b.dll;;a.exe " gives a.exe and b.dll, since blanks left by ";;"
            // are dropped after trimming.
            return applicationList.Distinct().Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
        }

        internal void SendInstallProgress(Action<IInstallProgress> installProgressAction, int progress)
        {
            if (installProgressAction == null)
            {
                return;
            }

            // Only Progress is set, so Total stays 0 in these reports.
            var installProgress = new InstallProgress { Progress = progress };
            ActionRunner.Run(installProgressAction, installProgress);
        }

        /// <summary>
        /// Moves the whole temporary folder to its final path through the retrying file system
        /// move.
        /// </summary>
        internal void Move(string temporaryInstallPath, string installPath)
        {
            try
            {
                FileSystem.Move(temporaryInstallPath, installPath);
            }
            catch (FileSystemCommunicatorException)
            {
                // Both folders are removed so neither a partial destination nor the leftover
                // temporary folder is found on the next run; exceptions of other types pass
                // through without this cleanup.
                FileSystem.DeleteDirectory(temporaryInstallPath);
                FileSystem.DeleteDirectory(installPath);

                throw;
            }
        }
    }
}
