/*
 * Declares the update handler's contract. It lists the updates a server offers through a proxy
 * factory and downloads one of them with progress and cancellation. It also stores the server's
 * recommended list locally, installs, and answers queries about downloaded and installed updates
 * and increments. Query results come back as SortedLists keyed by int.
 */
using Ixrano.Taldanex.Infrastructure.TaldanexUpdate;
using System.Collections.Generic;
using System;
using System.Threading;

namespace Ixrano.Taldanex.UpdateFramework.Interface
{
    public interface IUpdateHandler
    {
        string UpdatesPath { get; }
        string IncrementPath { get; }
        string DownloadPath { get; }
        IContract Contract { get; }

        /// <summary>
        /// The download result comes back through an out parameter, so every implementation must
        /// assign it before returning normally.
        /// </summary>
        void PerformDownload(IUpdateDownloadInfo updateToDownload, string downloadFileName, IRequestInfo requestInfo, ITaldanexUpdateProxyFactory taldanexUpdateProxyFactory, bool useCert, Action<IDownloadProgress> progressAction, CancellationToken cancellationToken, out IUpdateDescriptor downloadedUpdate);
        List<IUpdateDownloadInfo> GetAvailableUpdates(ITaldanexUpdateProxyFactory taldanexUpdateProxyFactory, IRequestInfo requestInfo, bool useCert);
        bool IsIncrementInstalled(int incrementId);
        void SaveListOfServerRecommendedUpdatesLocally(List<IUpdateDownloadInfo> updates);
        /// <summary>
        /// The installed updates likewise come back through an out parameter rather than a return
        /// value.
        /// </summary>
        void PerformInstall(Action<IInstallProgress> installProgress, out List<IUpdateDescriptor> installedUpdates);
        SortedList<int, IUpdateDescriptor> GetInstalledUpdates();
        SortedList<int, IIncrementDescriptor> GetInstalledIncrements();
        SortedList<int, IUpdateDescriptor> GetInstalledApplicationUpdates();
        SortedList<int, IUpdateDescriptor> GetDownloadedUpdates();
        int GetMaximumInstalledIncrementId();
        void DeleteAllUpdates();
    }
}
