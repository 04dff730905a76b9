namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    /// <summary>
    /// This interface defines a item in an <see cref="ISLogicDiagram"/>
    /// </summary>
    public interface ISInputOutput : ISItem
    {        
        /// <summary>
        /// User defined alias
        /// </summary>
        string UserDefinedName { get; }
    }
}
