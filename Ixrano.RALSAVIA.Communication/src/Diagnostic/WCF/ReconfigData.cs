/*
 * Copies a DiagnosticInterface reconfiguration entry's id, value and ranges into get-only
 * properties behind IReconfigData.
 */
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Communication.Diagnostic.WCF
{
    internal class ReconfigData : IReconfigData
    {
        public ReconfigData(DiagnosticInterface.ReconfigData reconfigData)
        {
            ReconfigId = reconfigData.ReconfigId;
            ReconfigValue = reconfigData.ReconfigValue;
            // The list reference is shared, not copied, so changes to either list show in both.
            Ranges = reconfigData.Ranges;
        }

        public string ReconfigId { get; }

        public string ReconfigValue { get; }

        public List<string> Ranges { get; }
    }
}
