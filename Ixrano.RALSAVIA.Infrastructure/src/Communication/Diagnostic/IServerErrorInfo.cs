/*
 * Describes a server-side error as a numeric code plus message text.
 */
namespace Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic
{
    public interface IServerErrorInfo
    {
        long ErrorCode { get; }
        string Message { get; }
    }
}
