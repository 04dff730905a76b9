/*
 * A reconfiguration (identifier and value) written to the control unit to select an expansion unit
 * execution; used for the execution "without", which the resource data does not list.
 */
using Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits;

namespace Ixrano.RALSAVIA.Logic.ExpansionUnits
{
    public class ExpansionUnitReconfig : IReconfig
    {
        public ExpansionUnitReconfig(string reconfigId, string reconfigValue)
        {
            ReconfigID = reconfigId;
            ReconfigValue = reconfigValue;
        }

        public string ReconfigID { get; }

        public string ReconfigValue { get; }
    }
}
