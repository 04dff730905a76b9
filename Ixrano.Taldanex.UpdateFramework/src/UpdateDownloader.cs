/*
 * Downloads data in chunks from a caller-supplied fetcher into a file and can resume an
 * interrupted download. DownloadAndStoreData skips all work if the final file exists. Otherwise it
 * makes the parent folders, appends to the temporary file through DownloadData, and moves that
 * file to its final path only after all bytes have arrived, so the final path never holds a
 * partial download. Progress is sent through ActionRunner, by default on the thread pool, so
 * reports may arrive out of order. Cancellation passes through as DownloadCanceledException, and
 * other failures are wrapped in the framework's download exceptions.
 */
using System;
using System.Threading;
using Ixrano.Taldanex.UpdateFramework.Common;
using Ixrano.Taldanex.UpdateFramework.Exceptions;
using Ixrano.Taldanex.UpdateFramework.FileSystem;
using Ixrano.Taldanex.UpdateFramework.Interface;
using Ixrano.Taldanex.UpdateFramework.Progress;

namespace Ixrano.Taldanex.UpdateFramework
{
    internal class UpdateDownloader : IUpdateDownloader
    {
        internal IFileSystemCommunicator FileSystemCommunicator { get; set; }
        internal ActionRunner<IDownloadProgress> ActionRunner { get; set; }

        public UpdateDownloader()
        {
            // Uses its own FileSystemCommunicator rather than one passed in; tests or callers can
            // replace both internal properties.
            FileSystemCommunicator = new FileSystemCommunicator();
            ActionRunner = new ActionRunner<IDownloadProgress>();
        }

        /// <summary>
        /// Checks if data has already been downloaded - successful or not - and saves them in temporary or successful location.
        /// </summary>
        public void DownloadAndStoreData(string temporaryStoragePath, string successfullStoragePath, Func<long, byte[]> dataFetcher, long totalDataSize, Action<IDownloadProgress> progressAction, CancellationToken cancellationToken)
        {
            if (dataFetcher == null)
            {
                throw new ArgumentNullException(nameof(dataFetcher));
            }

            try
            {
                // In this case the report carries 100 percent, totalDataSize as the byte count,
                // and PreDownloaded set to true.
                if (FileSystemCommunicator.FileExists(successfullStoragePath))
                {
                    // remote resource has already been downlaoded.
                    SendDownloadProgress(progressAction, 100, totalDataSize, true);
                    return;
                }

                // Each call creates the parent folder of the given file path, not a folder at the
                // path itself.
                FileSystemCommunicator.CreateDirectoryIfItDoesNotExist(temporaryStoragePath);
                FileSystemCommunicator.CreateDirectoryIfItDoesNotExist(successfullStoragePath);

                // continutes with already downloaded data that's put in temporary location
                DownloadData(temporaryStoragePath, dataFetcher, totalDataSize, progressAction, cancellationToken);
                // Reached only when DownloadData returns normally, so an interrupted download
                // stays at the temporary path and is resumed on the next call.
                FileSystemCommunicator.Move(temporaryStoragePath, successfullStoragePath);
            }
            catch (DownloadCanceledException)
            {
                // Cancellation and already-wrapped download failures pass up unchanged so callers
                // can tell them apart; any exception not caught above, including file system
                // errors, becomes DownloadFailedException.
                throw;
            }
            catch (DownloadFailedException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DownloadFailedException("Failed to download data.", e);
            }
        }

        /// <summary>
        /// Do NO use directly. This method needs totalDataSize param to be able to know if there are more data to download.
        /// </summary>
        public void DownloadData(string storageFullPath, Func<long, byte[]> dataFetcher, long totalDataSize, Action<IDownloadProgress> progressAction, CancellationToken cancellationToken)
        {
            if (dataFetcher == null)
            {
                throw new ArgumentNullException(nameof(dataFetcher));
            }

            try
            {
                // OpenFile keeps any bytes left by an earlier attempt, and the using block closes
                // the file on every path, including cancellation.
                using (var stream = FileSystemCommunicator.OpenFile(storageFullPath))
                {
                    // The current file length is the resume point: bytes already on disk are never
                    // fetched again. Example: 500 bytes on disk means the first fetch asks for
                    // offset 500.
                    var startOffset = stream.Length;
                    var dataOffset = startOffset;
                    stream.Position = startOffset;
                    long progress = 0;

                    // The guard keeps 100 * dataOffset from overflowing a long; when it fails,
                    // progress keeps its earlier value. When totalDataSize is zero or negative,
                    // progress stays 0 and the loop below never runs. Example: total 2000 and 500
                    // bytes on disk gives 25.
                    if (0 < totalDataSize && long.MaxValue / 100 > dataOffset)
                    {
                        progress = (100 * dataOffset) / totalDataSize;
                    }

                    SendDownloadProgress(progressAction, progress, dataOffset, true);

                    // should get data until all (total) data has been downloaded
                    while (dataOffset < totalDataSize)
                    {
                        // Checked only between chunks, so a fetch that is already running finishes
                        // before cancellation takes effect.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new DownloadCanceledException("The download was cancelled by callee.");
                        }

                        var offset = dataOffset;
                        // The fetcher receives the byte offset to continue from and returns the
                        // next chunk.
                        var data = dataFetcher(offset);

                        // An empty chunk would leave dataOffset unchanged and loop forever, so
                        // null or zero-length data stops the download.
                        if (data == null || data.Length == 0)
                        {
                            throw new InvalidSizeOfDataException("Negative or zero sized chunk not allowed.");
                        }

                        // Example: with 500 bytes on disk, a 700-byte chunk moves the offset to
                        // 1200, and progress for a total of 2000 becomes 60.
                        dataOffset += data.Length;

                        if (0 < totalDataSize && long.MaxValue / 100 > dataOffset)
                        {
                            progress = (100 * dataOffset) / totalDataSize;
                        }

                        stream.Write(data, 0, data.Length);
                        // Flushing after each chunk keeps the bytes on disk if the process stops,
                        // which is what lets a later call resume.
                        stream.Flush();

                        SendDownloadProgress(progressAction, progress, dataOffset);
                    }

                    // The loop stops as soon as the offset reaches or passes the total, so only a
                    // final chunk that was too large gets here.
                    if (dataOffset > totalDataSize)
                    {
                        throw new InvalidSizeOfDataException("Downloaded data was larger than it should be. Expected size: " + totalDataSize + " Got size: " + dataOffset);
                    }
                }
            }
            catch (DownloadCanceledException)
            {
                throw;
            }
            catch (InvalidSizeOfDataException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DownloadFailedException("Failed to download data.", e);
            }
        }

        /// <summary>
        /// Nothing is sent when the callback is null; preDownloaded is true only for reports about
        /// data that already existed before this call.
        /// </summary>
        internal void SendDownloadProgress(Action<IDownloadProgress> downloadProgressAction, long progress, long totalBytesDownloaded, bool preDownloaded = false)
        {
            if (downloadProgressAction == null)
            {
                return;
            }

            var downloadProgress = new DownloadProgress
            {
                Progress = progress,
                TotalBytesDownloaded = totalBytesDownloaded,
                PreDownloaded = preDownloaded
            };

            // The base runner starts the callback with Task.Run, so the download does not wait for
            // it.
            ActionRunner.Run(downloadProgressAction, downloadProgress);
        }
    }
}
