using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Ionic.Zip;
using Ixrano.Taldanex.Infrastructure.TaldanexUpdate;
using Ixrano.Taldanex.UpdateFramework.Common;
using Ixrano.Taldanex.UpdateFramework.Interface;
using Ixrano.Taldanex.UpdateFramework.Exceptions;
using Ixrano.Taldanex.UpdateFramework.FileSystem;

namespace Ixrano.Taldanex.UpdateFramework.Update
{
    internal class UpdateHandler : IUpdateHandler
    {
        /// <summary>
        /// Marks files and folders still being written. Only names ending in the increment
        /// extension count as finished downloads.
        /// </summary>
        private const string TemporaryExtension = ".tmp";
        private const string IncrementExtension = ".inc";
        private readonly IFileSystemCommunicator FileSystem;
        private readonly IUpdatesToHaveIndexClerk UpdatesToHaveIndexClerk;
        private readonly IUpdateDownloader UpdateDownloader;
        private readonly IUpdateInstaller UpdateInstaller;

        /// <summary>
        /// Every path is rooted at updatesPath plus the contract's version string, so each contract
        /// version keeps a separate store. With root and version string V this gives root\V\Incs\I,
        /// \U and \D, and the index file root\V\Incs\IncrementsToHaveIndex.dat.
        /// </summary>
        public UpdateHandler(string updatesPath, IFileSystemCommunicator fileSystem, IContract contract,
            IUpdateDownloader updateDownloader, IUpdateInstaller updateInstaller)
        {
            Utilities utilities = new Utilities();

            string contractVersionString = utilities.CreateContractVersionString(contract);

            UpdatesPath = Path.Combine(updatesPath, contractVersionString, "Incs");

            IncrementPath = Path.Combine(UpdatesPath, "I");

            ApplicationUpdatePath = Path.Combine(UpdatesPath, "U");

            DownloadPath = Path.Combine(UpdatesPath, "D");

            FileSystem = fileSystem;

            Contract = contract;
            UpdateDownloader = updateDownloader;
            UpdateInstaller = updateInstaller;

            UpdatesToHaveIndexClerk = new UpdatesToHaveIndexClerk(
                Path.Combine(UpdatesPath, "IncrementsToHaveIndex.dat"),
                fileSystem);
        }

        public IContract Contract { get; private set; }

        public string UpdatesPath { get; private set; }

        public string IncrementPath { get; private set; }

        public string ApplicationUpdatePath { get; private set; }

        public string DownloadPath { get; private set; }

        /// <summary>
        /// Asks a new service proxy for available updates and returns them sorted by ascending Id.
        /// Any failure, including one from the proxy factory, becomes an UpdateFrameworkException.
        /// </summary>
        public List<IUpdateDownloadInfo> GetAvailableUpdates(ITaldanexUpdateProxyFactory taldanexUpdateProxyFactory,
            IRequestInfo requestInfo, bool useCert)
        {
            try
            {
                return taldanexUpdateProxyFactory.GetTaldanexUpdateProxyInstance(useCert)
                    .GetAvailableUpdates(Contract, requestInfo).OrderBy(i => i.Id).ToList();
            }
            catch (Exception e)
            {
                throw new UpdateFrameworkException(
                    MethodBase.GetCurrentMethod().Name + " Unable to get new increments. " + GetType().Name, e);
            }
        }

        /// <summary>
        /// Counts an increment as installed when a folder named by its Id exists under I. Folders
        /// under U are not checked, and the index is ignored here.
        /// </summary>
        public bool IsIncrementInstalled(int incrementId)
        {
            try
            {
                string incrementPath = Path.Combine(IncrementPath, incrementId.ToString());
                return FileSystem.DirectoryExists(incrementPath);
            }
            catch (FileSystemCommunicatorException e)
            {
                throw new UpdateFrameworkException("Could not determine whether increment is installed or not.", e);
            }
        }

        /// <summary>
        /// Overwrites the index with exactly these Ids. An empty list makes GetInstalledIncrements
        /// report no increments afterwards.
        /// </summary>
        public void SaveListOfServerRecommendedUpdatesLocally(List<IUpdateDownloadInfo> updates)
        {
            try
            {
                UpdatesToHaveIndexClerk.UpdateUpdatesToHaveIndex(updates.Select(increment => increment.Id).ToList());
            }
            catch (FileSystemCommunicatorException e)
            {
                throw new UpdateFrameworkException("Unable to update the increments to have index.", e);
            }
        }

        /// <summary>
        /// The descriptor's Id and final .inc path are set before downloading, so the caller gets
        /// them even when the download is cancelled.
        /// </summary>
        public void PerformDownload(IUpdateDownloadInfo updateToDownload, string downloadFileName,
            IRequestInfo requestInfo, ITaldanexUpdateProxyFactory taldanexUpdateProxyFactory, bool useCert,
            Action<IDownloadProgress> progressAction, CancellationToken cancellationToken, out IUpdateDescriptor downloadedUpdate)
        {
            downloadedUpdate = new DownloadedUpdateDescriptor();
            try
            {
                string tempFileName = Path.Combine(DownloadPath, downloadFileName + TemporaryExtension);
                string finalFileName = Path.Combine(DownloadPath, downloadFileName + IncrementExtension);

                downloadedUpdate.Id = updateToDownload.Id;
                downloadedUpdate.FullPath = finalFileName;

                // Each call builds a new proxy and requests the chunk that starts at the byte
                // offset passed in by the downloader.
                Func<long, byte[]> getNextDataFunc = (currentByteIndex) =>
                    taldanexUpdateProxyFactory.GetTaldanexUpdateProxyInstance(useCert).GetUpdateChunk(updateToDownload, Contract, requestInfo, currentByteIndex);

                UpdateDownloader.DownloadAndStoreData(tempFileName, finalFileName, getNextDataFunc, updateToDownload.Size, progressAction, cancellationToken);
            }
            catch (DownloadCanceledException)
            {
                // Do nothing
            }
            catch (DownloadFailedException)
            {
                // Cancellation is swallowed above and returns normally. DownloadFailedException
                // passes through unchanged, and any other exception is wrapped in one.
                throw;
            }
            catch (Exception e)
            {
                throw new DownloadFailedException("Downloading and storing increment update failed.", e);
            }
        }

        /// <summary>
        /// Installs, in ascending Id order, each downloaded update with no installed increment or
        /// application update of the same Id. Only updates installed by this call are returned.
        /// Increment folders missing from the index count as not installed, so they are passed to
        /// install again.
        /// </summary>
        public void PerformInstall(Action<IInstallProgress> installProgress, out List<IUpdateDescriptor> installedUpdates)
        {
            installedUpdates = new List<IUpdateDescriptor>();
            try
            {
                SortedList<int, IUpdateDescriptor> installedUpdateIncrements = GetInstalledUpdates();
                SortedList<int, IUpdateDescriptor> updatesToInstall = GetDownloadedUpdates();

                // An exception from one update stops the loop, so later updates are not attempted.
                foreach (KeyValuePair<int, IUpdateDescriptor> updateToInstall in updatesToInstall)
                {
                    // Set to true when an installed update has the same Id, which skips installing
                    // it.
                    bool noneInstalled = false;

                    foreach (KeyValuePair<int, IUpdateDescriptor> installedIncrement in installedUpdateIncrements)
                    {
                        if (installedIncrement.Value.Id == updateToInstall.Value.Id)
                        {
                            noneInstalled = true;
                            break;
                        }
                    }

                    if (noneInstalled == false)
                    {
                        // The target folder is named by the Id alone, so 12.inc installs into a
                        // folder named 12.
                        string installFileName = updateToInstall.Value.Id.ToString();

                        PerformInstall(updateToInstall.Value, installFileName, installProgress, out IUpdateDescriptor installedUpdate);

                        installedUpdates.Add(installedUpdate);
                    }
                }
            }
            catch (InstallFailedException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new InstallFailedException(MethodBase.GetCurrentMethod().Name + " Could not install increment " + GetType().Name, e);
            }
        }

        /// <summary>
        /// Merges the filtered increments and the application updates into one list keyed by Id. If
        /// both stores hold the same Id, SortedList.Add throws ArgumentException, and nothing here
        /// wraps it.
        /// </summary>
        public SortedList<int, IUpdateDescriptor> GetInstalledUpdates()
        {
            SortedList<int, IUpdateDescriptor> installedUpdates = new SortedList<int, IUpdateDescriptor>();

            SortedList<int, IIncrementDescriptor> installedIncrements = GetInstalledIncrements();
            SortedList<int, IUpdateDescriptor> installedUpdateApps = GetInstalledApplicationUpdates();

            foreach (KeyValuePair<int, IIncrementDescriptor> installedIncrement in installedIncrements)
            {
                installedUpdates.Add(installedIncrement.Key, installedIncrement.Value);
            }

            foreach (KeyValuePair<int, IUpdateDescriptor> installedUpdateApp in installedUpdateApps)
            {
                installedUpdates.Add(installedUpdateApp.Key, installedUpdateApp.Value);
            }

            return installedUpdates;
        }

        public SortedList<int, IIncrementDescriptor> GetInstalledIncrements()
        {
            try
            {
                SortedList<int, IIncrementDescriptor> versions = new SortedList<int, IIncrementDescriptor>();

                if (!FileSystem.DirectoryExists(IncrementPath))
                {
                    return versions;
                }

                string[] rootDirs = FileSystem.GetDirectories(IncrementPath);

                foreach (string rootDir in rootDirs)
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(rootDir);
                    // Accepts names like 12 but not 12.tmp, so unfinished unpacks are ignored.
                    // Folders 7 and 007 both map to key 7, so Add throws and the whole listing is
                    // reported as an invalid structure. Digit strings beyond int range fail in
                    // int.Parse the same way.
                    Regex regex = new Regex(@"^([0-9]+)$");
                    Match match = regex.Match(dirInfo.Name);

                    if (match.Success)
                    {
                        string value = match.Groups[1].ToString();
                        int version = int.Parse(value);

                        versions.Add(version, new DownloadedIncrementDescriptor { FullPath = rootDir, Id = version });
                    }
                }

                try
                {
                    // Keeps only the indexed Ids present on disk, following the clerk's
                    // stop-at-first-gap rule.
                    versions = UpdatesToHaveIndexClerk.FilterUpdates(versions.Values.ToList());
                }
                catch (FileSystemCommunicatorException)
                {
                    versions = new SortedList<int, IIncrementDescriptor>();
                }

                return versions;
            }
            catch (Exception e)
            {
                throw new InvalidInstallStructureException("The install structure is invalid.", e);
            }
        }

        /// <summary>
        /// Same folder scan as GetInstalledIncrements but over U, with no index filter, so every
        /// digit-named folder counts.
        /// </summary>
        public SortedList<int, IUpdateDescriptor> GetInstalledApplicationUpdates()
        {
            try
            {
                SortedList<int, IUpdateDescriptor> updates = new SortedList<int, IUpdateDescriptor>();

                if (!FileSystem.DirectoryExists(ApplicationUpdatePath))
                {
                    return updates;
                }

                string[] rootDirs = FileSystem.GetDirectories(ApplicationUpdatePath);

                foreach (string rootDir in rootDirs)
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(rootDir);
                    Regex regex = new Regex(@"^([0-9]+)$");
                    Match match = regex.Match(dirInfo.Name);

                    if (match.Success)
                    {
                        string value = match.Groups[1].ToString();
                        int version = int.Parse(value);

                        updates.Add(version, new DownloadedIncrementDescriptor { FullPath = rootDir, Id = version });
                    }
                }
                return updates;
            }
            catch (Exception e)
            {
                throw new InvalidInstallStructureException("The install structure is invalid.", e);
            }
        }

        /// <summary>
        /// Lists files in D whose name parses as an integer and whose extension equals .inc
        /// exactly, so partial .tmp downloads are skipped. For example, 12.inc gives Id 12, while
        /// 12.inc.tmp and 12.INC are ignored.
        /// </summary>
        public SortedList<int, IUpdateDescriptor> GetDownloadedUpdates()
        {
            try
            {
                SortedList<int, IUpdateDescriptor> versions = new SortedList<int, IUpdateDescriptor>();

                if (!FileSystem.DirectoryExists(DownloadPath))
                {
                    return versions;
                }

                string[] fileVersionList = FileSystem.GetFiles(DownloadPath);

                foreach (string fileVersion in fileVersionList)
                {
                    string fileName = Path.GetFileNameWithoutExtension(fileVersion);
                    string fileExtension = Path.GetExtension(fileVersion);
                    string fileFullPath = Path.GetFullPath(fileVersion);
                    bool isDownloadedIncrement = int.TryParse(fileName, out int version) && fileExtension == IncrementExtension;
                    if (isDownloadedIncrement)
                    {
                        versions.Add(version, new DownloadedUpdateDescriptor { FullPath = fileFullPath, Id = version });
                    }
                }
                return versions;
            }
            catch (Exception e)
            {
                throw new InvalidInstallStructureException("The install structure is invalid.", e);
            }
        }

        /// <summary>
        /// Returns 0 when no indexed increment is installed. Application updates never affect the
        /// result.
        /// </summary>
        public int GetMaximumInstalledIncrementId()
        {
            SortedList<int, IIncrementDescriptor> versions = GetInstalledIncrements();

            if (versions.Count != 0)
            {
                return versions.Max(installedIncrement => installedIncrement.Key);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Removes the whole contract-specific store, including downloads, installs and the index
        /// file. A store that is already missing is not an error.
        /// </summary>
        public void DeleteAllUpdates()
        {
            try
            {
                if (!FileSystem.DirectoryExists(UpdatesPath))
                {
                    return;
                }

                FileSystem.DeleteDirectory(UpdatesPath);
            }
            catch (Exception e)
            {
                throw new UpdateFrameworkException("Could not delete all updates.", e);
            }
        }

        /// <summary>
        /// Chooses the target by looking inside the package: an entry named update.exe sends it to
        /// U, and anything else goes to I. Unpacking gets the .tmp path and the final path
        /// together. It runs only when the free-space check passes for the drive of I, which is
        /// also the drive of U because both sit under UpdatesPath.
        /// </summary>
        internal void PerformInstall(IUpdateDescriptor updateToInstall, string installFileName, Action<IInstallProgress> installProgress, out IUpdateDescriptor installedUpdate)
        {
            installedUpdate = new DownloadedUpdateDescriptor();

            string outputTempPath;
            string outputPath;

            bool updateApp = ZipFileContainsApplicationUpdate(updateToInstall.FullPath);

            if (updateApp)
            {
                outputTempPath = Path.Combine(ApplicationUpdatePath, installFileName + TemporaryExtension);
                outputPath = Path.Combine(ApplicationUpdatePath, installFileName);
            }
            else
            {
                outputTempPath = Path.Combine(IncrementPath, installFileName + TemporaryExtension);
                outputPath = Path.Combine(IncrementPath, installFileName);
            }

            // The returned descriptor points at the final folder even if unpacking then fails.
            installedUpdate.Id = updateToInstall.Id;
            installedUpdate.FullPath = outputPath;

            try
            {
                bool enoughFreeDiskSpace = UpdateRunner.Utilities.HasEnoughFreeDisk(Path.GetPathRoot(IncrementPath), out double availableDiskSpace);

                if (enoughFreeDiskSpace)
                {
                    UpdateInstaller.UnpackUpdate(outputTempPath, outputPath, updateToInstall.FullPath, installProgress);
                }
                else
                {
                    throw new InstallFailedException("Will not unpack, not enought free space on disk " +
                                                     $"{Path.GetPathRoot(IncrementPath)}. Available free space: {availableDiskSpace} GB. 2 GB required.");
                }
            }
            catch (InstallFailedException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new InstallFailedException(MethodBase.GetCurrentMethod().Name + " Could not install increment " + GetType().Name, e);
            }
        }

        /// <summary>
        /// Opens the package as a zip only to test for an entry named update.exe. A file that
        /// cannot be read as a zip becomes an InstallFailedException, which the callers pass on
        /// unchanged.
        /// </summary>
        private bool ZipFileContainsApplicationUpdate(string zipFilePath)
        {
            try
            {
                using (ZipFile zip = new ZipFile(zipFilePath))
                {
                    return zip.ContainsEntry("update.exe");
                }
            }
            catch (Exception e)
            {
                throw new InstallFailedException("Could not read contents of file.", e);
            }
        }

    }
}
