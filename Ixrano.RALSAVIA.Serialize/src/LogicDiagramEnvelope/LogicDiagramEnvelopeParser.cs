/*
 * Converts logic diagram envelopes between XElement form and the ISLogicDiagramEnvelope model.
 * Reading picks a per-version deserializer from the envelope's LogicDiagramEnvelopeVersion
 * element, while writing always goes through one serializer. Both directions log an info event,
 * catch every exception, log it as a warning and return null, so callers must check the result for
 * null rather than catch.
 */
namespace Ixrano.RALSAVIA.Serialize.LogicDiagramEnvelope
{
    using System;
    using System.Xml.Linq;
    using Ixrano.RALSAVIA.Infrastructure.Serialize;
    using Ixrano.RALSAVIA.Infrastructure.Serialize.LogicDiagramEnvelope.Model.Interface;
    using Ixrano.Taldanex.LogFramework;

    internal class LogicDiagramEnvelopeParser : ILogicDiagramEnvelopeParser
    {
        public ISLogicDiagramEnvelope DeserializeLogicDiagramEnvelope(XElement logicDiagramEnvelopeElement)
        {
            try
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Deserializing logic diagram envelope.");

                // The version is read inside the try, so an unsupported version throws, is caught
                // below and ends as a logged warning with a null result.
                switch (GetLogicDiagramEnvelopeVersion(logicDiagramEnvelopeElement))
                {
                    case LogicDiagramEnvelopeVersion.Version1:
                        return Version1.LogicDiagramEnvelopeDeserializor.DeserializeLogicDiagramEnvelope(
                            logicDiagramEnvelopeElement);

                    case LogicDiagramEnvelopeVersion.Version2:
                        return Version2.LogicDiagramEnvelopeDeserializor.DeserializeLogicDiagramEnvelope(
                            logicDiagramEnvelopeElement);
                }
            }
            catch (Exception e)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                    "Failed to deserialize logic diagram envelope: " + e.Message);
                return null;
            }

            // Only reached if the version matches neither case; GetLogicDiagramEnvelopeVersion
            // returns Version1 or Version2 or throws, so this is the fallback that gives every
            // path a return.
            return null;
        }

        public XElement SerializeLogicDiagramEnvelope(ISLogicDiagramEnvelope logicDiagramEnvelope)
        {
            try
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Serializing logic diagram envelope.");

                // Writing has no version switch, so an envelope read as version 1 is written by
                // the same serializor as a version 2 one.
                return LogicDiagramEnvelopeSerializor.SerializeLogicDiagramEnvelope(logicDiagramEnvelope);
            }
            catch (Exception e)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                    "Failed to serialize logic diagram file: " + e.Message);
            }

            return null;
        }

        private static LogicDiagramEnvelopeVersion GetLogicDiagramEnvelopeVersion(XElement xElement)
        {
            // Null and empty text both mean version 1, e.g. an envelope with no such element or
            // with an empty one. Only the exact strings "1" and "2" are accepted; anything else,
            // such as "3", throws.
            var versionString = Utils.GetOptionalXmlElementValue(xElement, "LogicDiagramEnvelopeVersion");

            if (string.IsNullOrEmpty(versionString))
            {
                // The attribute was added V2 so version 1 has no attribute.
                return LogicDiagramEnvelopeVersion.Version1;
            }

            switch (versionString)
            {
                case "1":
                    return LogicDiagramEnvelopeVersion.Version1;
                case "2":
                    return LogicDiagramEnvelopeVersion.Version2;
            }

            throw new ArgumentOutOfRangeException("Unsupported project version: " + versionString);
        }
    }
}
