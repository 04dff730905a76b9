using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    /// <summary>
    /// This interface defines a bic project
    /// </summary>
    public interface ISProject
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
        /// This is the name of the project
        /// </summary>
        string Name { get; }

        /// <summary>
        /// This is the description of the project
        /// </summary>
        string Description { get; }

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
        /// This is the unique id of the project
        /// </summary>
        string UniqueIdentifierForCompiledProject { get; }

        /// <summary>
        /// Project is in read only
        /// When a projects has been sent to rm, this property is set to true
        /// </summary>
        bool IsProjectReadOnly { get; }

        /// <summary>
        /// List of signals in BIC
        /// </summary>
        List<ISSignal> Signals { get; }

        /// <summary>
        /// List of logic diagrams
        /// </summary>
        List<ISLogicDiagram> LogicDiagrams { get; }

        /// <summary>
        /// List of expansion units
        /// </summary>
        List<ISExpansionUnit> ExpansionUnits { get; }

        /// <summary>
        /// Raw xml data for signal configuration
        /// </summary>
        string SignalConfigurations { get; }
    }

    /// <summary>
    /// Project version
    /// </summary>
    public enum ProjectVersion
    {
        Version1,
    }
}
