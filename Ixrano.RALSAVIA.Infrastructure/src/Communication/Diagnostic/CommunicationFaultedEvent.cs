/*
 * Parameterless callback type behind the dispatcher's communication-fault event.
 */
namespace Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic
{
    public delegate void CommunicationFaultedEvent();
}
