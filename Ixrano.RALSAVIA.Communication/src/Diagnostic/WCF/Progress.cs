/*
 * Wraps a DiagnosticInterface progress report by copying the overall progress, mapping the result
 * through Utils and nesting its server error in an adapter.
 */
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;

namespace Ixrano.RALSAVIA.Communication.Diagnostic.WCF
{
    internal class Progress : IProgress
    {
        public Progress(DiagnosticInterface.Progress progress)
        {
            // The source's ServerErrorInfo is dereferenced here, so it must be non-null.
            ServerErrorInfo = new ServerErrorInfo(progress.ServerErrorInfo);
            OverAllProgress = progress.OverAllProgress;
            ProgressResult = Utils.ConvertToProgressResult(progress.Result);
        }

        public IServerErrorInfo ServerErrorInfo { get;}

        public ProgressResult ProgressResult { get; }

        public int OverAllProgress { get; }
    }
}
