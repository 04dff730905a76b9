namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    /// <summary>
    /// This interface defines a output in an <see cref="ISItem"/> within a <see cref="ISLogicDiagram"/>
    /// </summary>
    public interface ISOutput : ISInputOutput, ISItem
    {
        /// <summary>
        /// Is pulse width modulated
        /// </summary>
        bool IsPwm { get; }

        /// <summary>
        /// Unit for the output 
        /// </summary>
        string Unit { get; }

        /// <summary>
        /// Electrical characteristics
        /// </summary>
        ElectricalCharacteristics? ElectricalCharacteristics { get; }
    }
}
