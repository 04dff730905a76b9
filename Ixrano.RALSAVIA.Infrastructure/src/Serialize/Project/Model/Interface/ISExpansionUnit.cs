namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    /// <summary>
    /// This class represents one expansion unit
    /// </summary>
    public interface ISExpansionUnit
    {
        /// <summary>
        /// This is the FPC that identifies this expansion unit
        /// </summary>
        string FPC { get; }

        /// <summary>
        /// This is the execution (the FPC variant) that is selected
        /// for this expansion unit
        /// </summary>
        ISExpansionUnitExecution ExpansionUnitExecution { get; }
    }
}
