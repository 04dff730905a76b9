/*
 * Extracts a downloaded zip archive into a target folder with DotNetZip and reports progress as
 * entries extracted out of entries total. Install returns without doing anything when the archive
 * file is missing. It reports 1 of 1 for an empty archive and otherwise reports once after each
 * extracted entry. Any failure becomes InstallAlgorithmException, and the archive and its stream
 * are released in every case. Progress goes through ActionRunner, so by default callbacks run on
 * the thread pool and may arrive out of order.
 */
using System;
using Ionic.Zip;
using Ixrano.Taldanex.UpdateFramework.Common;
using Ixrano.Taldanex.UpdateFramework.Exceptions;
using Ixrano.Taldanex.UpdateFramework.FileSystem;
using Ixrano.Taldanex.UpdateFramework.Interface;
using Ixrano.Taldanex.UpdateFramework.Progress;

namespace Ixrano.Taldanex.UpdateFramework.InstallAlgorithm
{
    internal class ZipFileInstallAlgorithm : IInstallAlgorithm
    {
        public ZipFileInstallAlgorithm(IFileSystemCommunicator fileSystemCommunicator)
        {
            if (fileSystemCommunicator == null)
            {
                throw new ArgumentNullException(nameof(fileSystemCommunicator));
            }

            FileSystemCommunicator = fileSystemCommunicator;
            // The internal property can be replaced, for example with SynchronousActionRunner, to
            // deliver progress on the extracting thread in order.
            ActionRunner = new ActionRunner<IInstallProgress>();
        }

        public IFileSystemCommunicator FileSystemCommunicator { get; set; }
        internal ActionRunner<IInstallProgress> ActionRunner { get; set; }

        public void Install(string downloadedFileFullPath, string installFileFullPath, Action<IInstallProgress> installProgress)
        {
            System.IO.Stream stream = null;
            ZipFile zip = null;
            try
            {
                // A missing archive gives no progress and no exception, so the caller sees neither
                // completion nor failure.
                if (!FileSystemCommunicator.FileExists(downloadedFileFullPath))
                {
                    return;
                }

                stream = FileSystemCommunicator.ReadFile(downloadedFileFullPath);

                // Reads the archive from the stream, which stays open until the finally block
                // closes it.
                zip = ZipFile.Read(stream);

                if (zip.Entries.Count == 0)
                {
                    // An empty archive raises no extract events, so this single report is the only
                    // sign to the client that extraction has finished.
                    SendInstallProgress(installProgress, 1, 1); // to make the client done with extraction
                }

                // Handler is attached before ExtractAll so that every entry's completion event is
                // seen.
                zip.ExtractProgress +=
                    (sender, args) =>
                    {
                        // Only listen to after extract event
                        if (args.EventType != ZipProgressEventType.Extracting_AfterExtractEntry)
                        {
                            return;
                        }

                        // Check that the archive has atleast one entry
                        if (args.EntriesTotal == 0)
                        {
                            return;
                        }

                        // Example: after the third of four entries this sends Progress 3, Total 4.
                        SendInstallProgress(installProgress, args.EntriesExtracted, args.EntriesTotal);
                    };

                // Files that already exist under the target folder are replaced without prompting.
                zip.ExtractAll(installFileFullPath, ExtractExistingFileAction.OverwriteSilently);
            }
            catch(Exception e)
            {
                throw new InstallAlgorithmException("Unable to extract zip file.", e);
            }
            finally
            {
                // The zip is disposed before its underlying stream is closed; either may be null
                // if the failure came early.
                zip?.Dispose();
                stream?.Close(); // could be null if not downloaded
            }
        }

        internal void SendInstallProgress(Action<IInstallProgress> installProgressAction, int progress, int total)
        {
            if (installProgressAction == null)
            {
                return;
            }

            var installProgress = new InstallProgress { Progress = progress, Total = total };
            // Nothing is sent when the callback is null; otherwise the callback runs through
            // ActionRunner with a fresh progress object each time.
            ActionRunner.Run(installProgressAction, installProgress);
        }
    }
}
