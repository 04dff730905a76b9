/*
 * Immutable holder for the single FPC variant string that ExpansionUnit exposes through its
 * ExpansionUnitExecution property.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model
{
    public class ExpansionUnitExecution : ISExpansionUnitExecution
    {
        public ExpansionUnitExecution(string fpcVariant)
        {
            FPCVariant = fpcVariant;
        }

        public string FPCVariant { get; }
    }
}
