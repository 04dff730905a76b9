/*
 * Immutable pairing of an FPC string with its execution details, which hold the FPC variant; both
 * are stored unchecked.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model
{
    public class ExpansionUnit : ISExpansionUnit
    {
        public ExpansionUnit(string fpc, ISExpansionUnitExecution expansionUnitExecution)
        {
            FPC = fpc;
            ExpansionUnitExecution = expansionUnitExecution;
        }

        public string FPC { get; }
        public ISExpansionUnitExecution ExpansionUnitExecution { get; }
    }
}
