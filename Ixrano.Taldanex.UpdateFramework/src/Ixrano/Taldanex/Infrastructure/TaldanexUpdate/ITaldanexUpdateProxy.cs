/*
 * Lists the update downloads available for a contract and fetches the bytes of one download,
 * starting at a given offset.
 */
using System.Collections.Generic;

namespace Ixrano.Taldanex.Infrastructure.TaldanexUpdate
{
    public interface ITaldanexUpdateProxy
    {
        List<IUpdateDownloadInfo> GetAvailableUpdates(IContract contract, IRequestInfo requestInfo);
        /// <summary>
        /// The offset is a long, like IUpdateDownloadInfo.Size, so downloads larger than an int can
        /// address are reachable.
        /// </summary>
        byte[] GetUpdateChunk(IUpdateDownloadInfo updateDownloadInfo, IContract contract, IRequestInfo requestInfo, long offset);
    }
}
