/*
 * Reconfiguration data: an id and value as strings, plus a List of range strings that callers can
 * modify.
 */
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic
{
    public interface IReconfigData
    {
        string ReconfigId { get; }
        string ReconfigValue { get; }
        List<string> Ranges { get; }
    }
}
