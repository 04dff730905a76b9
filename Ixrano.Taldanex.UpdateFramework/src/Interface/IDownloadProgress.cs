/*
 * Download progress handed to progress callbacks, with a PreDownloaded flag.
 */
namespace Ixrano.Taldanex.UpdateFramework.Interface
{
    public interface IDownloadProgress
    {
        long Progress { get; set; }
        long TotalBytesDownloaded { get; set; }
        bool PreDownloaded { get; set; }
    }
}
