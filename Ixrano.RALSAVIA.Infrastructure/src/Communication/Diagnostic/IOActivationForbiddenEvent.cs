/*
 * Callback type that carries one bool condition value for the I/O-activation-forbidden event.
 */
namespace Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic
{
    public delegate void IOActivationForbiddenEvent(bool conditionValue);
}
