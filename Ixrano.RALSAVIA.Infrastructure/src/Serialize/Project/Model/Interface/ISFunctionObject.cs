namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    /// <summary>
    /// This interface defines a function object
    /// </summary>
    public interface ISFunctionObject : ISItem
    {
        /// <summary>
        /// Function identifier (ixrano defined value)
        /// </summary>
        ushort Identifer { get; }

        /// <summary>
        /// Logic diagram
        /// </summary>
        ISLogicDiagram LogicDiagram  { get; }
    }
}
