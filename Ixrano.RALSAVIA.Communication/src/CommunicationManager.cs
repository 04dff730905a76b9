/*
 * Hands out the diagnostic dispatcher, letting an injected substitute take precedence over a
 * lazily created WCF dispatcher.
 */
using Ixrano.RALSAVIA.Communication.Diagnostic.WCF;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Communication;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;

namespace Ixrano.RALSAVIA.Communication
{
    internal class CommunicationManager : ICommunicationManager
    {
        private IDiagnosticCommunicationDispatcher _diagnosticCommunicationDispatcher;
        /// <summary>
        /// Only settable from outside. While it is non-null it is returned instead of the WCF
        /// dispatcher, and setting it back to null falls back to the cached or newly created one.
        /// </summary>
        public IDiagnosticCommunicationDispatcher DiagnosticCommunicationDispatcherMockUp { private get; set; }

        public IDiagnosticCommunicationDispatcher DiagnosticCommunicationDispatcher
        {
            get
            {
                if (DiagnosticCommunicationDispatcherMockUp != null)
                    return DiagnosticCommunicationDispatcherMockUp;
                else
                    return _diagnosticCommunicationDispatcher ?? (_diagnosticCommunicationDispatcher = new WCFCommunicationDispatcher());
            }
        }
    }
}
