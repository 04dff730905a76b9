/*
 * Turns a version 1 logic diagram XML element into the envelope model. Version 1 has no envelope
 * wrapper, so the element passed in is read as the scheme itself, and the envelope gets fixed
 * version values. DeserializeLogicDiagram reads the scheme fields and hands UIItems to
 * DeserializeItems. That method sends each item, by its ItemType, to the function object, output,
 * input or operator reader. A function object reads its own nested Scheme by calling
 * DeserializeLogicDiagram again. Every connector, whether on an item or at either end of a
 * connection, is built by DeserializeConnector, and numbers are parsed with the invariant culture.
 */
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.LogicDiagramEnvelope.Model.Interface;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Serialize.LogicDiagramEnvelope.Version1;
using System;
using System.Xml.Linq;
using LogicDiagramEnvelopeModel = Ixrano.RALSAVIA.Infrastructure.Serialize.LogicDiagramEnvelope.Model.LogicDiagramEnvelope;
using ModelConnection = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Connection;
using ModelConnector = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Connector;
using ModelCustomCanvasText = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface.CustomCanvasText;
using ModelFunctionObject = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.FunctionObject;
using ModelInput = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Input;
using ModelLogicDiagram = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.LogicDiagram;
using ModelOperator = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Operator;
using ModelOutput = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Output;
namespace Ixrano.RALSAVIA.Serialize.LogicDiagramEnvelope.Version1
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Ixrano.RALSAVIA.Infrastructure;
    using Ixrano.RALSAVIA.Infrastructure.Serialize.LogicDiagramEnvelope.Model.Interface;
    using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
    using LogicDiagramEnvelopeModel = Infrastructure.Serialize.LogicDiagramEnvelope.Model.LogicDiagramEnvelope;
    using ModelConnection = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Connection;
    using ModelConnector = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Connector;
    using ModelCustomCanvasText = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface.CustomCanvasText;
    using ModelFunctionObject = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.FunctionObject;
    using ModelInput = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Input;
    using ModelLogicDiagram = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.LogicDiagram;
    using ModelOperator = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Operator;
    using ModelOutput = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Output;

    /// <summary>
    /// Deserializes version 1 of the LogicDiagramEnvelope XML.
    /// </summary>
    internal static class LogicDiagramEnvelopeDeserializor
    {
        /// <summary>
        /// Deserializes a version 1 LogicDiagramEnvelope XML to a SLogicDiagramEnvelope.
        /// </summary>
        /// <param name="logicDiagramEnvelopeElement">The XML element.</param>
        public static ISLogicDiagramEnvelope DeserializeLogicDiagramEnvelope(
            XElement logicDiagramEnvelopeElement)
        {
            // The scheme fields such as SchemeName are read straight from this element, because
            // version 1 wraps them in nothing.
            ISLogicDiagram logicDiagram = DeserializeLogicDiagram(logicDiagramEnvelopeElement);

            // Version 1 stores no version numbers, vehicle type or signal configurations, so these
            // values are fixed. The version 2 reader passes major version, minor version, revision
            // and complete number in these positions; here they get "1" and three "0" texts.
            // ProductType.None and an empty signal configuration string follow.
            ISLogicDiagramEnvelope logicDiagramEnvelope =
                new LogicDiagramEnvelopeModel(
                    "1",
                    "0",
                    "0",
                    "0",
                    ProductType.None,
                    logicDiagram,
                    string.Empty);
            return logicDiagramEnvelope;
        }

        /// <summary>
        /// Deserializes an XML element to a SLogicDiagram.
        /// </summary>
        /// <param name="logicDiagramElement">The XML element.</param>
        private static ISLogicDiagram DeserializeLogicDiagram(
           XElement logicDiagramElement)
        {
            // The same fields are read for the top-level scheme and for the nested scheme of each
            // function object.
            string name = Utils.GetMandatoryXmlElementValue(logicDiagramElement, "SchemeName");
            string customName =
                   Utils.GetMandatoryXmlElementValue(logicDiagramElement, "SchemeNameAlias");
            // bool.Parse accepts only true or false, in any letter case and with surrounding white
            // space; any other text throws FormatException.
            bool isRenameable =
                   bool.Parse(Utils.GetMandatoryXmlElementValue(
                       logicDiagramElement, "SchemeNameChangeAllowed"));
            bool isLocked =
                   bool.Parse(Utils.GetMandatoryXmlElementValue(
                       logicDiagramElement, "SchemeIsLocked"));
            string description =
                   Utils.GetMandatoryXmlElementValue(logicDiagramElement, "Description");

            // UIItems and Connections must both be present: their readers call Elements on the
            // element without a null check, so a missing one throws NullReferenceException.
            List<ISItem> items = DeserializeItems(logicDiagramElement.Element("UIItems"));
            List<ISConnection> connections = DeserializeConnections(logicDiagramElement.Element("Connections"));

            // CustomCanvasTexts is optional; without it the diagram gets an empty list rather than
            // null.
            List<ISCustomCanvasText> customCanvasTexts = new List<ISCustomCanvasText>();
            XElement customCanvasTextsElement = logicDiagramElement.Element("CustomCanvasTexts");
            if (customCanvasTextsElement != null)
            {
                customCanvasTexts = DeserializeCustomCanvasTexts(customCanvasTextsElement);
            }

            ISLogicDiagram logicDiagram = new ModelLogicDiagram(
                name, customName, isRenameable, isLocked, description, items, connections, customCanvasTexts);

            return logicDiagram;
        }

        /// <summary>
        /// Deserializes an XML element to a List of SItem.
        /// </summary>
        /// <param name="itemsElement">The XML element.</param>
        private static List<ISItem> DeserializeItems(XElement itemsElement)
        {
            List<ISItem> items = new List<ISItem>();

            // Only UIItem children are read; other element names inside UIItems are ignored, and
            // an empty UIItems gives an empty list.
            foreach (XElement itemElement in itemsElement.Elements("UIItem"))
            {
                // Enum.Parse is case-sensitive and throws ArgumentException for a name ItemType
                // does not define; each item reader parses Type again for its own use.
                ItemType type =
                    (ItemType)Enum.Parse(
                        typeof(ItemType), Utils.GetMandatoryXmlElementValue(itemElement, "Type"));

                // The checks run in this order and the first one that matches picks the reader; a
                // type accepted by none of them is left out of the list without any error.
                if (ItemTypeResolver.IsFunctionObject(type))
                {
                    items.Add(DeserializeFunctionObject(itemElement));
                }
                else if (ItemTypeResolver.IsOutput(type))
                {
                    items.Add(DeserializeOutput(itemElement));
                }
                else if (ItemTypeResolver.IsInput(type))
                {
                    items.Add(DeserializeInput(itemElement));
                }
                else if (ItemTypeResolver.IsOperator(type))
                {
                    items.Add(DeserializeOperator(itemElement));
                }
            }

            return items;
        }

        /// <summary>
        /// Deserializes XML elements to a List of SConnection.
        /// </summary>
        /// <param name="connectionsElement">The XML element.</param>
        private static List<ISConnection> DeserializeConnections(XElement connectionsElement)
        {
            List<ISConnection> connections = new List<ISConnection>();
            // Each Connection needs Source and Target children. The endpoints are new connector
            // objects read from the connection's own XML, not looked up among the connectors
            // already read for the items.
            foreach (XElement connectionElem in connectionsElement.Elements("Connection"))
            {
                ISConnector source = DeserializeConnector(connectionElem.Element("Source"));
                ISConnector target = DeserializeConnector(connectionElem.Element("Target"));
                ModelConnection connection = new ModelConnection(source, target);
                connections.Add(connection);
            }

            return connections;
        }

        /// <summary>
        /// Deserializes an XML element to a SOperator.
        /// </summary>
        /// <param name="operatorElement">The XML element.</param>
        private static ISOperator DeserializeOperator(XElement operatorElement)
        {
            ItemType type = (ItemType)Enum.Parse(
                typeof(ItemType), Utils.GetMandatoryXmlElementValue(operatorElement, "Type"));
            // With the invariant culture the decimal separator is a period under any system
            // culture, and a comma counts as a group separator, so "12.5" reads as 12.5 but "12,5"
            // reads as 125.
            double left =
                double.Parse(Utils.GetMandatoryXmlElementValue(operatorElement, "Left"),
                             System.Globalization.CultureInfo.InvariantCulture);
            double top =
                double.Parse(Utils.GetMandatoryXmlElementValue(operatorElement, "Top"),
                             System.Globalization.CultureInfo.InvariantCulture);
            string id = Utils.GetMandatoryXmlElementValue(operatorElement, "ID");
            string uniqueId = Utils.GetMandatoryXmlElementValue(operatorElement, "UniqueID");

            // InputConnectors and OutputConnectors must exist even when empty: an empty container
            // gives an empty list, while a missing one throws InvalidDataException naming the
            // element.
            XElement inputConnectorsElement = operatorElement.Element("InputConnectors");
            if (inputConnectorsElement == null)
            {
                throw new InvalidDataException("Could not find element 'InputConnectors'");
            }

            // Operators use plain Connector children, unlike function objects, which use
            // FunctionObjectConnector.
            List<ISConnector> inputConnectors =
                inputConnectorsElement.Elements("Connector").Select(DeserializeConnector).ToList();

            XElement outputConnectorsElement = operatorElement.Element("OutputConnectors");
            if (outputConnectorsElement == null)
            {
                throw new InvalidDataException("Could not find element 'OutputConnectors'");
            }

            List<ISConnector> outputConnectors =
                outputConnectorsElement.Elements("Connector").Select(DeserializeConnector).ToList();

            // Version 1 has no operator data or units, so the last three arguments are empty
            // strings; the version 2 reader passes Data, Unit1 and Unit2 in these positions.
            ISOperator itemOperator = new ModelOperator(
                type,
                left,
                top,
                id,
                uniqueId,
                inputConnectors,
                outputConnectors,
                string.Empty,
                string.Empty,
                string.Empty);

            return itemOperator;
        }

        /// <summary>
        /// Deserializes an XML element to a SInput.
        /// </summary>
        /// <param name="inputElement">The XML element.</param>
        private static ISInput DeserializeInput(XElement inputElement)
        {
            ItemType type = (ItemType)Enum.Parse(
                typeof(ItemType), Utils.GetMandatoryXmlElementValue(inputElement, "Type"));
            double left =
                double.Parse(Utils.GetMandatoryXmlElementValue(inputElement, "Left"), System.Globalization.CultureInfo.InvariantCulture);
            double top =
                double.Parse(Utils.GetMandatoryXmlElementValue(inputElement, "Top"), System.Globalization.CultureInfo.InvariantCulture);
            string id = Utils.GetMandatoryXmlElementValue(inputElement, "ID");
            string uniqueId = Utils.GetMandatoryXmlElementValue(inputElement, "UniqueID");
            string name = Utils.GetMandatoryXmlElementValue(inputElement, "UserDefinedName");

            // ResistanceRange is optional: null or empty text leaves the range null, and any other
            // text must be a ResistanceRange name or Enum.Parse throws.
            string resistanceRangeValue = Utils.GetOptionalXmlElementValue(inputElement, "ResistanceRange");
            ResistanceRange?
                resistanceRange = null;
            if (!string.IsNullOrEmpty(resistanceRangeValue))
            {
                resistanceRange =
                    (ResistanceRange)
                    Enum.Parse(
                        typeof(ResistanceRange),
                        Utils.GetOptionalXmlElementValue(inputElement, "ResistanceRange"));
            }

            // An input gets an empty list in the first connector position of ModelInput and its
            // own connector in the second. The version 2 reader passes the same arrangement,
            // though its local names are swapped.
            List<ISConnector> outputConnectors = new List<ISConnector>();

            // Only the first Connector child of the input is read; any further ones are ignored.
            List<ISConnector> inputConnectors = new List<ISConnector>()
            {
                DeserializeConnector(inputElement.Element("Connector"))
            };

            // Version 1 has no element for this identifier, so every input gets the fixed text
            // "_NOT_SET_". Version 2 uses the same text for a missing Unit.
            string sLogicDiagramFunctionEnvelopeUID = "_NOT_SET_";

            ISInput input = new ModelInput(
                type,
                left,
                top,
                id,
                uniqueId,
                resistanceRange,
                outputConnectors,
                inputConnectors,
                name,
                sLogicDiagramFunctionEnvelopeUID);

            return input;
        }

        /// <summary>
        /// Deserializes an XML element to a SOutput.
        /// </summary>
        /// <param name="outputElement">The XML element.</param>
        private static ISOutput DeserializeOutput(XElement outputElement)
        {
            ItemType type = (ItemType)Enum.Parse(
                typeof(ItemType), Utils.GetMandatoryXmlElementValue(outputElement, "Type"));
            double left =
                double.Parse(Utils.GetMandatoryXmlElementValue(outputElement, "Left"), System.Globalization.CultureInfo.InvariantCulture);
            double top =
                double.Parse(Utils.GetMandatoryXmlElementValue(outputElement, "Top"), System.Globalization.CultureInfo.InvariantCulture);
            string id = Utils.GetMandatoryXmlElementValue(outputElement, "ID");
            string uniqueId =
                Utils.GetMandatoryXmlElementValue(outputElement, "UniqueID");
            string name =
                   Utils.GetMandatoryXmlElementValue(outputElement, "UserDefinedName");
            string electricalCharacteristics =
                   Utils.GetOptionalXmlElementValue(outputElement, "ElectricalCharacteristics");
            Utils.GetOptionalXmlElementValue(outputElement, "PWM");

            // ElectricalCharacteristics follows the same rule as an input's ResistanceRange: null
            // or empty text leaves it null, and other text must name an ElectricalCharacteristics
            // value.
            ElectricalCharacteristics? electricalcharacteristics = null;
            if (!string.IsNullOrEmpty(electricalCharacteristics))
            {
                electricalcharacteristics =
                    (ElectricalCharacteristics)
                    Enum.Parse(
                        typeof(ElectricalCharacteristics),
                        Utils.GetOptionalXmlElementValue(outputElement, "ElectricalCharacteristics"));
            }

            // Every Connector child of an output becomes one of its input connectors, so an output
            // may have several, and its output connectors stay empty; an input, by contrast, reads
            // only one Connector.
            List<ISConnector> inputConnectors =
                outputElement.Elements("Connector").Select(DeserializeConnector).ToList();

            List<ISConnector> outputConnectors = new List<ISConnector>();

            // Outputs get the same fixed "_NOT_SET_" identifier as inputs.
            string sLogicDiagramFunctionEnvelopeUID = "_NOT_SET_";

            ISOutput output = new ModelOutput(
                type,
                left,
                top,
                id,
                uniqueId,
                electricalcharacteristics,
                inputConnectors,
                outputConnectors,
                name,
                sLogicDiagramFunctionEnvelopeUID);

            return output;
        }

        /// <summary>
        /// Deserializes an XML element to a SFunctionObject.
        /// </summary>
        /// <param name="functionObjectElement">The XML element.</param>
        private static ISFunctionObject DeserializeFunctionObject(XElement functionObjectElement)
        {
            ItemType type = (ItemType)Enum.Parse(
                typeof(ItemType), Utils.GetMandatoryXmlElementValue(functionObjectElement, "Type"));
            double left =
                double.Parse(Utils.GetMandatoryXmlElementValue(functionObjectElement, "Left"),
                             System.Globalization.CultureInfo.InvariantCulture);
            double top =
                double.Parse(Utils.GetMandatoryXmlElementValue(functionObjectElement, "Top"),
                             System.Globalization.CultureInfo.InvariantCulture);
            string id = Utils.GetMandatoryXmlElementValue(functionObjectElement, "ID");
            string uniqueId =
                Utils.GetMandatoryXmlElementValue(functionObjectElement, "UniqueID");
            // UInt16.Parse takes whole numbers from 0 to 65535: "70000" or "-1" throws
            // OverflowException, and "3.0" throws FormatException.
            UInt16 identifier =
                UInt16.Parse(Utils.GetMandatoryXmlElementValue(functionObjectElement, "Identifier"), System.Globalization.CultureInfo.InvariantCulture);

            // The nested Scheme is read by DeserializeLogicDiagram itself, so function objects can
            // contain further function objects as deeply as the XML nests them. Unlike the
            // connector containers, this element is not checked for presence before use.
            ISLogicDiagram scheme =
                DeserializeLogicDiagram(functionObjectElement.Element("Scheme"));

            XElement inputConnectorsElement = functionObjectElement.Element("InputConnectors");
            if (inputConnectorsElement == null)
            {
                throw new InvalidDataException("Could not find element 'InputConnectors'");
            }

            // Function objects read FunctionObjectConnector children; plain Connector children
            // inside these containers are ignored.
            List<ISConnector> inputConnectors =
                inputConnectorsElement.Elements("FunctionObjectConnector").Select(DeserializeConnector).ToList();

            XElement outputConnectorsElement = functionObjectElement.Element("OutputConnectors");
            if (outputConnectorsElement == null)
            {
                throw new InvalidDataException("Could not find element 'OutputConnectors'");
            }

            List<ISConnector> outputConnectors =
                outputConnectorsElement.Elements("FunctionObjectConnector").Select(DeserializeConnector).ToList();

            ISFunctionObject functionObject = new ModelFunctionObject(
              type,
              left,
              top,
              id,
              uniqueId,
              identifier,
              scheme,
              inputConnectors,
              outputConnectors);

            return functionObject;
        }

        /// <summary>
        /// Deserializes an XML element to a SConnector.
        /// </summary>
        /// <param name="connectorElement">The XML element.</param>
        private static ISConnector DeserializeConnector(XElement connectorElement)
        {
            // ID, Name and Direction are required. ParentID and Usage are optional and are passed
            // on exactly as the helper returns them, with no default applied.
            string id = Utils.GetMandatoryXmlElementValue(connectorElement, "ID");
            string parentId = Utils.GetOptionalXmlElementValue(connectorElement, "ParentID");
            string name = Utils.GetMandatoryXmlElementValue(connectorElement, "Name");
            // Direction must be an IoDirection name, matched case-sensitively.
            IoDirection direction =
                (IoDirection)Enum.Parse(
                    typeof(IoDirection), Utils.GetMandatoryXmlElementValue(connectorElement, "Direction"));

            string usage = Utils.GetOptionalXmlElementValue(connectorElement, "Usage");

            return new ModelConnector(id, parentId, name, usage, direction);
        }

        /// <summary>
        /// Deserializes an XML element to a SCustomCanvasText.
        /// </summary>
        /// <param name="customCanvasTextElement">Element holding the custom canvas texts.</param>
        /// <returns>List of custom canvas texts.</returns>
        private static List<ISCustomCanvasText> DeserializeCustomCanvasTexts(XElement customCanvasTextElement)
        {
            // A null element throws ArgumentNullException; DeserializeLogicDiagram calls this only
            // when CustomCanvasTexts exists.
            if (customCanvasTextElement == null)
            {
                throw new ArgumentNullException("customCanvasTextElement");
            }

            List<ISCustomCanvasText> listOfCustomCanvasTexts = new List<ISCustomCanvasText>();
            foreach (XElement customCanvasElement in customCanvasTextElement.Elements("CustomCanvasText"))
            {
                // CustomText and ConnectedItemID are optional and kept as returned, so either may
                // be null or empty; Left and Top are required.
                string customText = Utils.GetOptionalXmlElementValue(customCanvasElement, "CustomText");
                double left = double.Parse(Utils.GetMandatoryXmlElementValue(customCanvasElement, "Left"), System.Globalization.CultureInfo.InvariantCulture);
                double top = double.Parse(Utils.GetMandatoryXmlElementValue(customCanvasElement, "Top"), System.Globalization.CultureInfo.InvariantCulture);
                string connectedItemID = Utils.GetOptionalXmlElementValue(customCanvasElement, "ConnectedItemID");

                // ItemLeft and ItemTop fall back to 0 when null or empty: no ItemLeft gives 0,
                // while "40.5" gives 40.5.
                string itemLeftValue = Utils.GetOptionalXmlElementValue(customCanvasElement, "ItemLeft");
                string itemTopValue = Utils.GetOptionalXmlElementValue(customCanvasElement, "ItemTop");
                double desiredItemLeft = string.IsNullOrEmpty(itemLeftValue) ? default(double) : double.Parse(itemLeftValue, System.Globalization.CultureInfo.InvariantCulture);
                double desiredItemTop = string.IsNullOrEmpty(itemTopValue) ? default(double) : double.Parse(itemTopValue, System.Globalization.CultureInfo.InvariantCulture);

                ModelCustomCanvasText modelCustomCanvasText =
                    new ModelCustomCanvasText(customText, left, top, connectedItemID, desiredItemLeft, desiredItemTop);

                listOfCustomCanvasTexts.Add(modelCustomCanvasText);
            }

            return listOfCustomCanvasTexts;
        }
    }
}
