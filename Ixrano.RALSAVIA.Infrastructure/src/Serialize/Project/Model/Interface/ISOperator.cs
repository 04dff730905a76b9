namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    /// <summary>
    /// This interface defines a operator in an <see cref="ISItem"/> within a <see cref="ISLogicDiagram"/>
    /// </summary>
    public interface ISOperator : ISItem
    {
        /// <summary>
        /// Operator data
        /// </summary>
        string Data { get; }

        /// <summary>
        /// Unit 1 
        /// </summary>
        string Unit1 { get; }

        /// <summary>
        /// Unit 2 
        /// </summary>
        string Unit2 { get; }
    }
}
