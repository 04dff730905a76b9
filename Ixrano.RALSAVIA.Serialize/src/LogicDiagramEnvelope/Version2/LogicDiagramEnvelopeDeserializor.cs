/*
 * Turns a version 2 envelope XML element into the envelope model. The element holds version texts,
 * CompleteNumber, VehicleType and optional SignalConfigurations beside a required Scheme child.
 * The scheme is read as in version 1: each UIItem is sent by ItemType to one of four readers,
 * function objects recurse into their nested Scheme, and one connector reader serves items and
 * connections. Version 2 adds Data, Unit1 and Unit2 to operators and a Unit to inputs and outputs.
 * Many element names come from nameof on model properties, so renaming such a property changes the
 * XML this reader expects.
 */
namespace Ixrano.RALSAVIA.Serialize.LogicDiagramEnvelope.Version2
{
    using Ixrano.RALSAVIA.Infrastructure;
    using Ixrano.RALSAVIA.Infrastructure.Serialize.LogicDiagramEnvelope.Model;
    using Ixrano.RALSAVIA.Infrastructure.Serialize.LogicDiagramEnvelope.Model.Interface;
    using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    ///This class handles deserialization of a LogicDiagramEnvelope in form of a XML file, in the form of the Version 2 schema.
    /// </summary>
    internal static class LogicDiagramEnvelopeDeserializor
    {
        /// <summary>
        /// Deserialize a LogicDiagramEnvelope from the supplied XML
        /// </summary>
        /// <param name="logicDiagramEnvelopeElement">XML source from which the content will be deserialized</param>
        /// <returns>LogicDiagramEnvelope</returns>
        public static ISLogicDiagramEnvelope DeserializeLogicDiagramEnvelope(XElement logicDiagramEnvelopeElement)
        {
            // The version values are kept as text and not parsed, so any text is accepted here.
            string majorVersion = Utils.GetMandatoryXmlElementValue(logicDiagramEnvelopeElement, "MajorVersion");
            string minorVersion = Utils.GetMandatoryXmlElementValue(logicDiagramEnvelopeElement, "MinorVersion");
            string revision = Utils.GetMandatoryXmlElementValue(logicDiagramEnvelopeElement, "Revision");
            // nameof gives "CompleteNumber", the name of the interface property; renaming that
            // property renames the element read here.
            string completeNumber = Utils.GetMandatoryXmlElementValue(logicDiagramEnvelopeElement, nameof(ISLogicDiagramEnvelope.CompleteNumber));
            // The VehicleType element is parsed into ProductType; Enum.Parse is case-sensitive and
            // throws ArgumentException for a name the enum does not define.
            ProductType vehicleType = (ProductType)Enum.Parse(typeof(ProductType), Utils.GetMandatoryXmlElementValue(logicDiagramEnvelopeElement, "VehicleType"));

            // Unlike version 1, the diagram sits in a Scheme child, and its absence throws
            // InvalidDataException before the diagram is read.
            XElement logicDiagramElement = logicDiagramEnvelopeElement.Element("Scheme");
            if (logicDiagramElement == null)
            {
                throw new InvalidDataException("Could not find element 'Scheme'");
            }

            // SignalConfigurations is optional and is passed on unparsed, exactly as returned,
            // possibly null or empty.
            var signalConfig = Utils.GetOptionalXmlElementValue(logicDiagramEnvelopeElement, "SignalConfigurations");

            // Create source logic diagram
            Infrastructure.Serialize.Project.Model.Interface.ISLogicDiagram sourceDiagram = DeserializeLogicDiagram(logicDiagramElement);
            ISLogicDiagramEnvelope logicDiagramEnvelope = new LogicDiagramEnvelope(majorVersion,
                                                                                   minorVersion,
                                                                                   revision,
                                                                                   completeNumber,
                                                                                   vehicleType,
                                                                                   sourceDiagram, 
                                                                                   signalConfig);
            return logicDiagramEnvelope;
        }

        /// <summary>
        /// Deserialize a LogicalDiagram
        /// </summary>
        /// <param name="logicDiagramElement">XML source from which the content will be deserialized</param>
        /// <returns>LogicDiagram</returns>
        private static Infrastructure.Serialize.Project.Model.Interface.ISLogicDiagram DeserializeLogicDiagram(XElement logicDiagramElement)
        {
            string schemeName = Utils.GetMandatoryXmlElementValue(logicDiagramElement, "SchemeName");
            string schemeNameAlias = Utils.GetMandatoryXmlElementValue(logicDiagramElement, "SchemeNameAlias");
            // bool.Parse accepts only true or false, in any letter case; other text throws
            // FormatException.
            bool schemeNameChangeAllowed = bool.Parse(Utils.GetMandatoryXmlElementValue(logicDiagramElement, "SchemeNameChangeAllowed"));
            bool schemeIsLocked = bool.Parse(Utils.GetMandatoryXmlElementValue(logicDiagramElement, "SchemeIsLocked"));
            string description = Utils.GetMandatoryXmlElementValue(logicDiagramElement, "Description");
            // UIItems and Connections must be present, since their readers call Elements on them
            // without a null check; CustomCanvasTexts is optional and gives an empty list when
            // absent.
            var items = DeserializeItems(logicDiagramElement.Element("UIItems"));
            var connections = DeserializeConnections(logicDiagramElement.Element("Connections"));
            var customTexts = new List<Infrastructure.Serialize.Project.Model.Interface.ISCustomCanvasText>();

            if (logicDiagramElement.Element("CustomCanvasTexts") != null)
            {
                customTexts = DeserializeCustomCanvasTexts(logicDiagramElement.Element("CustomCanvasTexts"));
            }

            // Create diagram
            return new LogicDiagram(schemeName, schemeNameAlias, schemeNameChangeAllowed, schemeIsLocked, description, items, connections, customTexts);
        }

        /// <summary>
        /// Dispatches each UIItem by its Type, checking function object, output, input and operator
        /// in that order. The first matching check wins, an item matching none is dropped without
        /// error, and other child names are ignored.
        /// </summary>
        private static List<Infrastructure.Serialize.Project.Model.Interface.ISItem> DeserializeItems(XElement itemsElement)
        {
            var items = new List<Infrastructure.Serialize.Project.Model.Interface.ISItem>();

            foreach (var uiItem in itemsElement.Elements("UIItem"))
            {
                // Enum.Parse is case-sensitive and throws ArgumentException for a name ItemType
                // does not define.
                ItemType itemType = (ItemType)Enum.Parse(typeof(ItemType), Utils.GetMandatoryXmlElementValue(uiItem, "Type"));
                if (ItemTypeResolver.IsFunctionObject(itemType))
                {
                    items.Add(DeserializeFunctionObject(uiItem));
                }
                else if (ItemTypeResolver.IsOutput(itemType))
                {
                    items.Add(DeserializeOutput(uiItem));
                }
                else if (ItemTypeResolver.IsInput(itemType))
                {
                    items.Add(DeserializeInput(uiItem));
                }
                else if (ItemTypeResolver.IsOperator(itemType))
                {
                    items.Add(DeserializeOperator(uiItem));
                }
            }

            return items;
        }

        /// <summary>
        /// Builds one connection per Connection child from its Source and Target. The endpoints are
        /// new connector objects, not references to connectors already read for items.
        /// </summary>
        private static List<Infrastructure.Serialize.Project.Model.Interface.ISConnection> DeserializeConnections(XElement connectionsElement)
        {
            var connections = new List<Infrastructure.Serialize.Project.Model.Interface.ISConnection>();

            foreach (var connectionElement in connectionsElement.Elements("Connection"))
            {
                var source = DeserializeConnector(connectionElement.Element("Source"));
                var target = DeserializeConnector(connectionElement.Element("Target"));

                Connection connection = new Connection(source, target);

                connections.Add(connection);
            }

            return connections;
        }

        /// <summary>
        /// Deserialize Operator from Xml
        /// </summary>
        /// <param name="operatorElement">XElement that represents an Operator</param>
        /// <returns>Instance of an Operator</returns>
        private static Infrastructure.Serialize.Project.Model.Interface.ISOperator DeserializeOperator(XElement operatorElement)
        {
            ItemType itemType = (ItemType)Enum.Parse(typeof(ItemType), Utils.GetMandatoryXmlElementValue(operatorElement, "Type"));
            // nameof(Operator.Left) yields "Left", so these element names follow the model's
            // property names. The invariant culture reads "12.5" as 12.5 under any system culture,
            // while "12,5" reads as 125 because the comma is its group separator.
            double left = double.Parse(Utils.GetMandatoryXmlElementValue(operatorElement, nameof(Operator.Left)), CultureInfo.InvariantCulture);
            double top = double.Parse(Utils.GetMandatoryXmlElementValue(operatorElement, nameof(Operator.Top)), CultureInfo.InvariantCulture);
            string id = Utils.GetMandatoryXmlElementValue(operatorElement, nameof(Operator.ID));
            string uniqueID = Utils.GetMandatoryXmlElementValue(operatorElement, nameof(Operator.UniqueID));
            // Data, Unit1 and Unit2 are optional and passed on as returned, with no "_NOT_SET_"
            // default, unlike the Unit of inputs and outputs.
            string data = Utils.GetOptionalXmlElementValue(operatorElement, nameof(Operator.Data));
            string unit1 = Utils.GetOptionalXmlElementValue(operatorElement, nameof(Operator.Unit1));
            string unit2 = Utils.GetOptionalXmlElementValue(operatorElement, nameof(Operator.Unit2));
            // InputConnectors and OutputConnectors are required even when empty: a missing one
            // throws InvalidDataException naming it, and an empty one gives an empty list.
            XElement inputConnectorElement = operatorElement.Element("InputConnectors");
            if (inputConnectorElement == null)
            {
                throw new InvalidDataException("Could not find element 'InputConnectors'");
            }

            // Operators read Connector children; function objects read FunctionObjectConnector
            // instead.
            List<Infrastructure.Serialize.Project.Model.Interface.ISConnector> inputConnectors = inputConnectorElement.Elements("Connector").Select(DeserializeConnector).ToList();
            XElement outputConnectorElement = operatorElement.Element("OutputConnectors");
            if (outputConnectorElement == null)
            {
                throw new InvalidDataException("Could not find element 'OutputConnectors'");
            }

            List<Infrastructure.Serialize.Project.Model.Interface.ISConnector> outputConnectors = outputConnectorElement.Elements("Connector").Select(DeserializeConnector).ToList();
            // Data, Unit1 and Unit2 fill the three trailing positions that version 1 leaves as
            // empty strings.
            return new Operator(itemType, left, top, id, uniqueID, inputConnectors, outputConnectors, data, unit1, unit2);
        }

        /// <summary>
        /// Deserialize Input from Xml
        /// </summary>
        /// <param name="inputElement">XElement that represents an Input</param>
        /// <returns>Instance of an Input</returns>
        private static Infrastructure.Serialize.Project.Model.Interface.ISInput DeserializeInput(XElement inputElement)
        {
            ItemType itemType = (ItemType)Enum.Parse(typeof(ItemType), Utils.GetMandatoryXmlElementValue(inputElement, "Type"));
            double left = double.Parse(Utils.GetMandatoryXmlElementValue(inputElement, nameof(Input.Left)), CultureInfo.InvariantCulture);
            double top = double.Parse(Utils.GetMandatoryXmlElementValue(inputElement, nameof(Input.Top)), CultureInfo.InvariantCulture);
            string id = Utils.GetMandatoryXmlElementValue(inputElement, nameof(Input.ID));
            string uniqueID = Utils.GetMandatoryXmlElementValue(inputElement, nameof(Input.UniqueID));
            string userDefinedName = Utils.GetMandatoryXmlElementValue(inputElement, nameof(Input.UserDefinedName));
            string unit = Utils.GetOptionalXmlElementValue(inputElement, nameof(Input.Unit));
            string resistanceRange = Utils.GetOptionalXmlElementValue(inputElement, nameof(Input.ResistanceRange));

            // A null or empty Unit becomes "_NOT_SET_", while a value such as "V" is kept as it
            // is.
            if (string.IsNullOrEmpty(unit))
            {
                unit = "_NOT_SET_";
            }

            // ResistanceRange: null or empty text leaves it null, and other text must name a
            // ResistanceRange value or Enum.Parse throws.
            ResistanceRange? resistanceRange2 = null;
            if (!string.IsNullOrEmpty(resistanceRange))
            {
                resistanceRange2 = (ResistanceRange)Enum.Parse(typeof(ResistanceRange), Utils.GetOptionalXmlElementValue(inputElement, nameof(Input.ResistanceRange)));
            }

            // The first connector list is empty and the second holds the input's connector, the
            // same arrangement version 1 passes to its input model, though the local names are
            // swapped. Only the first Connector child is read.
            var inputConnectors = new List<Infrastructure.Serialize.Project.Model.Interface.ISConnector>();
            var outputConnectors = new List<Infrastructure.Serialize.Project.Model.Interface.ISConnector>() { DeserializeConnector(inputElement.Element("Connector")) };

            return new Input(itemType, left, top, id, uniqueID, resistanceRange2, inputConnectors, outputConnectors, userDefinedName, unit);
        }

        /// <summary>
        /// Deserialize Output from Xml
        /// </summary>
        /// <param name="outputElement">XElement that represents an Output</param>
        /// <returns>Instance of an Output</returns>
        private static Infrastructure.Serialize.Project.Model.Interface.ISOutput DeserializeOutput(XElement outputElement)
        {
            ItemType itemType = (ItemType)Enum.Parse(typeof(ItemType), Utils.GetMandatoryXmlElementValue(outputElement, "Type"));
            double left = double.Parse(Utils.GetMandatoryXmlElementValue(outputElement, nameof(Output.Left)), CultureInfo.InvariantCulture);
            double top = double.Parse(Utils.GetMandatoryXmlElementValue(outputElement, nameof(Output.Top)), CultureInfo.InvariantCulture);
            string id = Utils.GetMandatoryXmlElementValue(outputElement, nameof(Output.ID));
            string uniqueID = Utils.GetMandatoryXmlElementValue(outputElement, nameof(Output.UniqueID));
            string userDefinedName = Utils.GetMandatoryXmlElementValue(outputElement, nameof(Output.UserDefinedName));
            string electricalCharacteristics = Utils.GetOptionalXmlElementValue(outputElement, nameof(Output.ElectricalCharacteristics));

            string pwm = Utils.GetOptionalXmlElementValue(outputElement, "PWM");
            var unit = Utils.GetOptionalXmlElementValue(outputElement, nameof(Output.Unit));

            // Unit defaults to "_NOT_SET_" exactly as it does for inputs.
            if (string.IsNullOrEmpty(unit))
            {
                unit = "_NOT_SET_";
            }

            // ElectricalCharacteristics is optional: null or empty leaves it null, and other text
            // must name an ElectricalCharacteristics value.
            ElectricalCharacteristics? electricalCharacteristics2 = null;
            if (!string.IsNullOrEmpty(electricalCharacteristics))
            {
                electricalCharacteristics2 = (ElectricalCharacteristics)Enum.Parse(typeof(ElectricalCharacteristics), Utils.GetOptionalXmlElementValue(outputElement, nameof(Output.ElectricalCharacteristics)));
            }

            // All Connector children become input connectors of the output and its output
            // connectors stay empty, matching version 1.
            List<Infrastructure.Serialize.Project.Model.Interface.ISConnector> inputConnectors = outputElement.Elements("Connector").Select(DeserializeConnector).ToList();
            List<Infrastructure.Serialize.Project.Model.Interface.ISConnector> outputConnectors = new List<Infrastructure.Serialize.Project.Model.Interface.ISConnector>();

            // The last argument is the unit; in version 1 this position gets the fixed text
            // "_NOT_SET_".
            return new Output(itemType, left, top, id, uniqueID, electricalCharacteristics2, inputConnectors, outputConnectors, userDefinedName, unit);
        }

        /// <summary>
        /// Deserializes a FunctionObject
        /// </summary>
        /// <param name="functionObjectElement">XElement from which the content will be deserialized</param>
        /// <returns>Deserialized FunctionObject</returns>
        private static Infrastructure.Serialize.Project.Model.Interface.ISFunctionObject DeserializeFunctionObject(XElement functionObjectElement)
        {
            ItemType type = (ItemType)Enum.Parse(typeof(ItemType), Utils.GetMandatoryXmlElementValue(functionObjectElement, "Type"));
            double left = double.Parse(Utils.GetMandatoryXmlElementValue(functionObjectElement, nameof(FunctionObject.Left)), CultureInfo.InvariantCulture);
            double top = double.Parse(Utils.GetMandatoryXmlElementValue(functionObjectElement, nameof(FunctionObject.Top)), CultureInfo.InvariantCulture);
            string id = Utils.GetMandatoryXmlElementValue(functionObjectElement, nameof(FunctionObject.ID));
            string uniqueID = Utils.GetMandatoryXmlElementValue(functionObjectElement, nameof(FunctionObject.UniqueID));
            // ushort.Parse takes whole numbers from 0 to 65535; "70000" or "-1" throws
            // OverflowException.
            ushort identifier = ushort.Parse(Utils.GetMandatoryXmlElementValue(functionObjectElement, "Identifier"), CultureInfo.InvariantCulture);
            // The nested Scheme is read by DeserializeLogicDiagram itself, so function objects
            // nest as deeply as the XML does. Unlike the envelope's Scheme, this one is not
            // checked for presence first.
            Infrastructure.Serialize.Project.Model.Interface.ISLogicDiagram logicDiagram = DeserializeLogicDiagram(functionObjectElement.Element("Scheme"));
            XElement inputConnectorElement = functionObjectElement.Element("InputConnectors");
            if (inputConnectorElement == null)
            {
                throw new InvalidDataException("Could not find element 'InputConnectors'");
            }

            // Only FunctionObjectConnector children count; plain Connector children here are
            // ignored.
            List<Infrastructure.Serialize.Project.Model.Interface.ISConnector> inputConnectors = inputConnectorElement.Elements("FunctionObjectConnector").Select(DeserializeConnector).ToList();
            XElement outputConnectorElement = functionObjectElement.Element("OutputConnectors");
            if (outputConnectorElement == null)
            {
                throw new InvalidDataException("Could not find element 'OutputConnectors'");
            }

            List<Infrastructure.Serialize.Project.Model.Interface.ISConnector> outputConnectors = outputConnectorElement.Elements("FunctionObjectConnector").Select(DeserializeConnector).ToList();
            return new FunctionObject(type, left, top, id, uniqueID, identifier, logicDiagram, inputConnectors, outputConnectors);
        }

        /// <summary>
        /// Deserializes a Connector
        /// </summary>
        /// <param name="connectorElement">XElement from which the content will be deserialized</param>
        /// <returns>Deserialized Connector</returns>
        private static Infrastructure.Serialize.Project.Model.Interface.ISConnector DeserializeConnector(XElement connectorElement)
        {
            // Element names come from the Connector property names through nameof. ID, Name and
            // Direction are required, while ParentID and Usage are optional and passed on as
            // returned.
            string id = Utils.GetMandatoryXmlElementValue(connectorElement, nameof(Connector.ID));
            string parentId = Utils.GetOptionalXmlElementValue(connectorElement, nameof(Connector.ParentID));
            string name = Utils.GetMandatoryXmlElementValue(connectorElement, nameof(Connector.Name));
            // Direction must be an IoDirection name, matched case-sensitively.
            IoDirection direction = (IoDirection)Enum.Parse(typeof(IoDirection), Utils.GetMandatoryXmlElementValue(connectorElement, nameof(Connector.Direction)));
            string userDefinedUsage = Utils.GetOptionalXmlElementValue(connectorElement, nameof(Connector.Usage));

            // Usage is passed before direction, in the same order as the version 1 reader.
            return new Connector(id, parentId, name, userDefinedUsage, direction);
        }

        private static List<Infrastructure.Serialize.Project.Model.Interface.ISCustomCanvasText> DeserializeCustomCanvasTexts(XElement customCanvasTextElement)
        {
            // A null element throws ArgumentNullException; DeserializeLogicDiagram calls this only
            // when CustomCanvasTexts exists.
            if (customCanvasTextElement == null)
            {
                throw new ArgumentNullException(nameof(customCanvasTextElement));
            }

            var customTexts = new List<Infrastructure.Serialize.Project.Model.Interface.ISCustomCanvasText>();

            foreach (var customText in customCanvasTextElement.Elements("CustomCanvasText"))
            {
                // CustomText and ConnectedItemID may be null or empty. Left and Top are required
                // and take their element names from the ISCustomCanvasText properties.
                var text = Utils.GetOptionalXmlElementValue(customText, "CustomText");
                double left = double.Parse(Utils.GetMandatoryXmlElementValue(customText, nameof(Infrastructure.Serialize.Project.Model.Interface.ISCustomCanvasText.Left)), CultureInfo.InvariantCulture);
                double top = double.Parse(Utils.GetMandatoryXmlElementValue(customText, nameof(Infrastructure.Serialize.Project.Model.Interface.ISCustomCanvasText.Top)), CultureInfo.InvariantCulture);
                string connectedItemId = Utils.GetOptionalXmlElementValue(customText, "ConnectedItemID");
                string itemLeftValue = Utils.GetOptionalXmlElementValue(customText, "ItemLeft");
                string itemTopValue = Utils.GetOptionalXmlElementValue(customText, "ItemTop");
                // Missing or empty ItemLeft and ItemTop become 0: no ItemTop gives 0, while "40.5"
                // gives 40.5.
                double itemLeft = string.IsNullOrEmpty(itemLeftValue) ? default(double) : double.Parse(itemLeftValue, CultureInfo.InvariantCulture);
                double itemTop = string.IsNullOrEmpty(itemTopValue) ? default(double) : double.Parse(itemTopValue, CultureInfo.InvariantCulture);

                var customCanvasText = new Infrastructure.Serialize.Project.Model.Interface.CustomCanvasText(text, left, top, connectedItemId, itemLeft, itemTop);
                customTexts.Add(customCanvasText);
            }

            return customTexts;
        }
    }
}
