/*
 * Read-only contract exposing an update path plus application, major and minor numbers as
 * integers, and revision and build as strings.
 */
namespace Ixrano.RALSAVIA.Application.Update
{
    public interface IUpdateConfigurationInformation
    {
        string UpdatePath { get; }
        int Application { get; }
        int MajorNumber { get; }
        int MinorNumber { get; }
        string RevisionNumber { get; }
        string BuildNumber { get; }
    }
}
