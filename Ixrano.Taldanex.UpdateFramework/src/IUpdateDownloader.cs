/*
 * Declares the internal contract for pulling update data through a caller-supplied fetcher that
 * maps a long to a byte array. It works against a known total size, reports progress through a
 * callback and takes a cancellation token.
 */
using System;
using System.Threading;
using Ixrano.Taldanex.UpdateFramework.Interface;

namespace Ixrano.Taldanex.UpdateFramework
{
    internal interface IUpdateDownloader
    {
        /// <summary>
        /// This overload takes both a temporary and a successful storage path, where DownloadData
        /// takes only one.
        /// </summary>
        void DownloadAndStoreData(string temporaryStoragePath, string successfullStoragePath, Func<long, byte[]> dataFetcher, long totalDataSize, Action<IDownloadProgress> progressAction, CancellationToken cancellationToken);
        void DownloadData(string storageFullPath, Func<long, byte[]> dataFetcher, long totalDataSize, Action<IDownloadProgress> progressAction, CancellationToken cancellationToken);
    }
}
