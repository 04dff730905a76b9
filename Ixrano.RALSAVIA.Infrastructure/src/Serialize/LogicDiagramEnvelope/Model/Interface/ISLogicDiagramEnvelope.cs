using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.LogicDiagramEnvelope.Model.Interface
{
    /// <summary>
    /// This interface defines a logic diagram envelope
    /// </summary>
    public interface ISLogicDiagramEnvelope
    {
        /// <summary>
        /// Bic application major version
        /// </summary>
        string MajorApplicationVersion { get; }

        /// <summary>
        /// Bic application minor version
        /// </summary>
        string MinorApplicatonVersion { get; }

        /// <summary>
        /// Bic application revison version
        /// </summary>
        string RevisionApplicationVersion { get; }

        /// <summary>
        ///  Compelete number
        /// example COMPLETENUMBER_SW_23423_A_SC
        /// </summary>
        string CompleteNumber { get; }

        /// <summary>
        /// Product type of the project
        /// </summary>
        ProductType ProductType { get; }

        /// <summary>
        /// Logic diagram
        /// </summary>
        ISLogicDiagram LogicDiagram { get; }

        /// <summary>
        /// Raw xml data for signal configuration
        /// </summary>
        string SignalConfigurations { get; }
    }

    public enum LogicDiagramEnvelopeVersion
    {
        Version1,
        Version2
    }
}
