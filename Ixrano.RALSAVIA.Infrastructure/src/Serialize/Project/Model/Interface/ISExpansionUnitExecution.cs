namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    /// <summary>
    /// This interface defines a expansion unit
    /// </summary>
    public interface ISExpansionUnitExecution
    {
        /// <summary>
        /// This is the FPC variant
        /// </summary>
        string FPCVariant { get; }
    }
}
