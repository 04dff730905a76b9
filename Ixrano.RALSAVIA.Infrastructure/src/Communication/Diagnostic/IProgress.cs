/*
 * Progress report handed to ProgressCallBackEvent handlers: a ProgressResult, an overall progress
 * integer and server error info.
 */
namespace Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic
{
    public interface IProgress
    {
        IServerErrorInfo ServerErrorInfo { get; }
        ProgressResult ProgressResult { get; }
        int OverAllProgress { get; }
    }
}
