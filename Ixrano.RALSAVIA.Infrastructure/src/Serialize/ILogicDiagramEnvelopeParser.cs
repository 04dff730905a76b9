using Ixrano.RALSAVIA.Infrastructure.Serialize.LogicDiagramEnvelope.Model.Interface;
using System.Xml.Linq;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize
{
    /// <summary>
    /// Interface class for parser
    /// </summary>
    public interface ILogicDiagramEnvelopeParser
    {
        /// <summary>
        /// Deserialize a logic diagram envelope xml to an object of <see cref="ISLogicDiagramEnvelope"/>
        /// </summary>
        /// <param name="logicDiagramEnvelopeElement"></param>
        /// <returns></returns>
        ISLogicDiagramEnvelope DeserializeLogicDiagramEnvelope(XElement logicDiagramEnvelopeElement);

        /// <summary>
        /// Serialize a <see cref="ISLogicDiagramEnvelope"/> to an <see cref="XElement"/> 
        /// </summary>
        /// <param name="logicDiagramEnvelope"></param>
        /// <returns></returns>
        XElement SerializeLogicDiagramEnvelope(ISLogicDiagramEnvelope logicDiagramEnvelope);
    }
}
