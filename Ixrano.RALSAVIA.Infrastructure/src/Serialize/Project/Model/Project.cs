/*
 * Top-level immutable model of a saved project. It holds the application version parts as strings,
 * the name, description, complete number, product type, an identifier for the compiled project, a
 * read-only flag, and lists of signals, logic diagrams and expansion units. It carries the same
 * version, number, product type and signal-configuration fields as LogicDiagramEnvelope, but holds
 * many diagrams instead of one. SignalConfigurations is the only optional argument and defaults to
 * null, so callers who omit it get null rather than an empty string.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model
{
    public class Project : ISProject
    {
        public Project(string majorApplicationVersion, string minorApplicationVersion, string revisionApplicationVersion, string name, string description, string completeNumber, ProductType productType, string uniqueIdentifierForCompiledProject, bool isProjectReadOnly, List<ISSignal> signals, List<ISLogicDiagram> logicDiagrams, List<ISExpansionUnit> expansionUnits, string signalConfigurations = null)
        {
            Signals = signals;
            LogicDiagrams = logicDiagrams;
            ExpansionUnits = expansionUnits;
            SignalConfigurations = signalConfigurations;


            MajorApplicationVersion = majorApplicationVersion;
            MinorApplicatonVersion = minorApplicationVersion;
            RevisionApplicationVersion = revisionApplicationVersion;
            Name = name;
            Description = description;
            CompleteNumber = completeNumber;
            ProductType = productType;
            UniqueIdentifierForCompiledProject = uniqueIdentifierForCompiledProject;
            IsProjectReadOnly = isProjectReadOnly;
        }

        public string MajorApplicationVersion { get; }
        public string MinorApplicatonVersion { get; }
        public string RevisionApplicationVersion { get; }
        public string Name { get; }
        public string Description { get; }
        public string CompleteNumber { get; }
        public ProductType ProductType { get; }
        public string UniqueIdentifierForCompiledProject { get; }
        /// <summary>
        /// The flag is only stored here; nothing in this class acts on it.
        /// </summary>
        public bool IsProjectReadOnly { get; }
        public List<ISSignal> Signals { get; }
        public List<ISLogicDiagram> LogicDiagrams { get; }
        public List<ISExpansionUnit> ExpansionUnits { get; }
        public string SignalConfigurations { get; }
    }
}
