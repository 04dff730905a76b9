/*
 * Exposes the diagnostic dispatcher for reading, plus a write-only property of the same interface
 * type named as a mock-up.
 */
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using System.Diagnostics.CodeAnalysis;

namespace Ixrano.RALSAVIA.Infrastructure.Communication
{
    public interface ICommunicationManager
    {
        IDiagnosticCommunicationDispatcher DiagnosticCommunicationDispatcherMockUp { set; }
        IDiagnosticCommunicationDispatcher DiagnosticCommunicationDispatcher { get; }
    }
}
