using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using System.Diagnostics.CodeAnalysis;

namespace Ixrano.RALSAVIA.Infrastructure.Communication
{
    [ExcludeFromCodeCoverage]
    public interface ICommunicationManager
    {
        IDiagnosticCommunicationDispatcher DiagnosticCommunicationDispatcherMockUp { set; }
        IDiagnosticCommunicationDispatcher DiagnosticCommunicationDispatcher { get; }
    }
}
