/*
 * Outcome codes handed back through an out parameter when downloading a BIC config file.
 */
namespace Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic
{
    public enum DownloadBicProjectResult
    {
        Success,
        ServerSideError,
        NoBicProjectFound,
        CommunicationError,
        InternalError
    }
}
