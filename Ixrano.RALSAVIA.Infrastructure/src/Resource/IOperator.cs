namespace Ixrano.RALSAVIA.Infrastructure.Resource
{
    /// <summary>
    /// Represents a operator
    /// </summary>
    public interface IOperator
    {
        /// <summary>
        /// Name of the operator
        /// </summary>
        string Name { get; }
        string NamePresentation { get; }
        /// <summary>
        /// Description of the oparation group
        /// </summary>
        string GroupDescription { get; }
        /// <summary>
        /// Description of the operator
        /// </summary>
        string Description { get; }
        /// <summary>
        /// Name of the operator group
        /// </summary>
        string GroupName { get; }
    }
}
