/*
 * Holds one download progress report: the percentage, the bytes held so far, and whether those
 * bytes came from an earlier run.
 */
using Ixrano.Taldanex.UpdateFramework.Interface;

namespace Ixrano.Taldanex.UpdateFramework.Progress
{
    internal class DownloadProgress : IDownloadProgress
    {
        public long Progress { get; set; }
        public long TotalBytesDownloaded { get; set; }
        public bool PreDownloaded { get; set; }
    }
}
