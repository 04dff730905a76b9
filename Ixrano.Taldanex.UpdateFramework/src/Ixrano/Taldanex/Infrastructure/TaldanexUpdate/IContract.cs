/*
 * Mutable contract data: integer application, major and minor numbers, and string revision and
 * build numbers.
 */
namespace Ixrano.Taldanex.Infrastructure.TaldanexUpdate
{
    public interface IContract
    {
        int Application { get; set; }
        int MajorNumber { get; set; }
        int MinorNumber { get; set; }
        string RevisionNumber { get; set; }
        string BuildNumber { get; set; }
    }
}
