/*
 * Describes one update download by its integer Id and its long Size.
 */
namespace Ixrano.Taldanex.Infrastructure.TaldanexUpdate
{
    public interface IUpdateDownloadInfo
    {
        int Id { get; set; }
        long Size { get; set; }
    }
}
