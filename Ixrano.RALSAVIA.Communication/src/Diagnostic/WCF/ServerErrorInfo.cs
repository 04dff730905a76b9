/*
 * Adapts a DiagnosticInterface server error to IServerErrorInfo, copying the code and exposing
 * ErrorMessage under the name Message.
 */
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;

namespace Ixrano.RALSAVIA.Communication.Diagnostic.WCF
{
    internal class ServerErrorInfo : IServerErrorInfo
    {
        public ServerErrorInfo(DiagnosticInterface.ServerErrorInfo serverErrorInfo)
        {
            ErrorCode = serverErrorInfo.ErrorCode;
            Message = serverErrorInfo.ErrorMessage;
        }

        public long ErrorCode { get; }

        public string Message { get; }
    }
}
