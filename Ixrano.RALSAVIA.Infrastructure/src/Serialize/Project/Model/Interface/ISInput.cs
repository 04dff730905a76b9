namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    /// <summary>
    /// This interface defines a input in an <see cref="ISItem"/> within a <see cref="ISLogicDiagram"/>
    /// </summary>
    public interface ISInput : ISInputOutput, ISItem
    {
        /// <summary>
        /// Unit for the input 
        /// </summary>
        string Unit { get; }

        /// <summary>
        /// Resistance range
        /// </summary>
        ResistanceRange? ResistanceRange { get; }
    }
}
