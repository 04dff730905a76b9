/*
 * Hands out the serialization parsers through their interfaces, so callers never name the internal
 * ProjectParser class. Each call creates a new instance.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize;
using Ixrano.RALSAVIA.Serialize.LogicDiagramEnvelope;
using Ixrano.RALSAVIA.Serialize.Project;

namespace Ixrano.RALSAVIA.Serialize
{
    public static class SerializationFactory
    {
        public static IProjectParser CreateProjectParser()
        {
            return new ProjectParser();
        }

        public static ILogicDiagramEnvelopeParser CreateLogicDiagramEnvelopeParser()
        {
            return new LogicDiagramEnvelopeParser();
        }
    }
}
