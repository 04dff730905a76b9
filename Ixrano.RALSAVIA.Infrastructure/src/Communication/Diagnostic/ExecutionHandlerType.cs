/*
 * Execution handler kinds; a single member, Wcf, is defined.
 */
namespace Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic
{
    public enum ExecutionHandlerType
    {
        Wcf
    }
}
