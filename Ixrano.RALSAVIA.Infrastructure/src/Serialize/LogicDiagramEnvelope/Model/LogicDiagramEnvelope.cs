/*
 * Immutable wrapper around one logic diagram. It carries the application version parts as strings,
 * the complete number, the product type and the signal-configuration text. Every value is set once
 * in the constructor and read through get-only properties. The diagram reference is stored as
 * passed, and nothing is validated, so null arguments stay null.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.LogicDiagramEnvelope.Model.Interface;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.LogicDiagramEnvelope.Model
{
    public class LogicDiagramEnvelope : ISLogicDiagramEnvelope
    {
        public LogicDiagramEnvelope(string majorApplicationVersion, string minorApplicationVersion, string revisionApplicationVersion, string completeNumber, ProductType productType, ISLogicDiagram logicDiagram, string signalConfigurations)
        {
            LogicDiagram = logicDiagram;
            MajorApplicationVersion = majorApplicationVersion;
            MinorApplicatonVersion = minorApplicationVersion;
            RevisionApplicationVersion = revisionApplicationVersion;
            CompleteNumber = completeNumber;
            ProductType = productType;
            SignalConfigurations = signalConfigurations;
        }

        public string MajorApplicationVersion { get; }
        public string MinorApplicatonVersion { get; }
        public string RevisionApplicationVersion { get; }
        public string CompleteNumber { get; }
        public ProductType ProductType { get; }
        public ISLogicDiagram LogicDiagram { get; }
        public string SignalConfigurations { get; }
    }
}
