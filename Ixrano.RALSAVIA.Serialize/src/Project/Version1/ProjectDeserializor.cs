/*
 * Builds the version 1 project model from a project XElement: header values first, then signals,
 * expansion units, optional signal configurations and each Scheme as a logic diagram. Each diagram
 * is read from its UIItems and Connections, and each item is routed by its Type to the reader for
 * function objects, outputs, inputs or operators. A function object holds a nested Scheme, so
 * DeserializeLogicDiagram and DeserializeFunctionObject recurse. Every item and connection funnels
 * its connectors through DeserializeConnector. Missing required containers raise
 * ArgumentNullException or InvalidDataException and bad values raise parse exceptions; nothing is
 * caught here, so one bad element fails the whole project.
 */
namespace Ixrano.RALSAVIA.Serialize.Project.Version1
{
    using Ixrano.RALSAVIA.Infrastructure;
    using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model;
    using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    internal static class ProjectDeserializor
    {
        public static ISProject DeserializeProject(XElement projectElement)
        {
            if (projectElement == null)
            {
                throw new ArgumentNullException("projectElement");
            }

            // Header values are read before any list, so an exception from one of them stops the
            // read before signals or diagrams are touched.
            string majorVersion = Utils.GetMandatoryXmlElementValue(projectElement, "MajorVersion");
            string minorVersion = Utils.GetMandatoryXmlElementValue(projectElement, "MinorVersion");
            string revision = Utils.GetMandatoryXmlElementValue(projectElement, "Revision");
            string projectName = Utils.GetMandatoryXmlElementValue(projectElement, "ProjectName");
            string projectDescription = Utils.GetMandatoryXmlElementValue(projectElement, "ProjectDescription");
            string completeNumber = Utils.GetMandatoryXmlElementValue(projectElement, "CompleteNumber");
            // Enum.Parse is case-sensitive and also accepts a numeric string, so "3" yields
            // ProductType value 3 even if no member has it; an unknown name throws
            // ArgumentException.
            ProductType vehicleType = (ProductType)Enum.Parse(typeof(ProductType), Utils.GetMandatoryXmlElementValue(projectElement, "VehicleType"));
            string uniqueIdentifierForCompiledProject = Utils.GetMandatoryXmlElementValue(projectElement, "UniqueIdentifierForCompiledProject");
            // bool.Parse accepts "True" or "false" in any letter case, ignoring surrounding
            // whitespace, and throws FormatException for values such as "1" or "yes".
            bool isProjectReadOnly = bool.Parse(Utils.GetMandatoryXmlElementValue(projectElement, "IsProjectReadOnly"));

            // Signals and ExpansionUnits are required; if either element is absent, the helper
            // receives null and throws ArgumentNullException.
            List<ISSignal> signals = DeserializeSignals(projectElement.Element("Signals"));
            List<ISExpansionUnit> expansionUnits = DeserializeExpansionUnits(projectElement.Element("ExpansionUnits"));
            string signalConfigurations = Utils.GetOptionalXmlElementValue(projectElement, "SignalConfigurations");
            // An empty SignalConfigurations value is stored as null rather than as an empty
            // string.
            if (string.IsNullOrEmpty(signalConfigurations))
            {
                signalConfigurations = null;
            }

            // Only the Schemes container is required; with no Scheme children the project gets an
            // empty diagram list.
            var schemesElement = projectElement.Element("Schemes");
            if (schemesElement == null)
            {
                throw new System.IO.InvalidDataException("Could not find element 'Schemes'");
            }

            // Schemes are read in document order, and ToList runs them at once, so an exception
            // from any diagram surfaces here, before the Project is built.
            List<ISLogicDiagram> logicDiagrams = schemesElement.Elements("Scheme")
                .Select(DeserializeLogicDiagram)
                .ToList();

            return new Project(majorVersion, minorVersion, revision, projectName, projectDescription, completeNumber, vehicleType, uniqueIdentifierForCompiledProject, isProjectReadOnly, signals, logicDiagrams, expansionUnits, signalConfigurations);
        }

        /// <summary>
        /// Also called for the Scheme nested in a function object; a missing Scheme there arrives
        /// as null and throws ArgumentNullException.
        /// </summary>
        private static ISLogicDiagram DeserializeLogicDiagram(XElement logicDiagramElement)
        {
            if (logicDiagramElement == null)
            {
                throw new ArgumentNullException("logicDiagramElement");
            }

            string schemeName = Utils.GetMandatoryXmlElementValue(logicDiagramElement, "SchemeName");
            string schemeNameAlias = Utils.GetMandatoryXmlElementValue(logicDiagramElement, "SchemeNameAlias");
            bool schemeNameChangeAllowed = bool.Parse(Utils.GetMandatoryXmlElementValue(logicDiagramElement, "SchemeNameChangeAllowed"));
            bool schemeIsLocked = bool.Parse(Utils.GetMandatoryXmlElementValue(logicDiagramElement, "SchemeIsLocked"));
            string description = Utils.GetMandatoryXmlElementValue(logicDiagramElement, "Description");
            // UIItems and Connections must exist, or their helpers throw; CustomCanvasTexts may be
            // absent.
            List<ISItem> items = DeserializeItems(logicDiagramElement.Element("UIItems"));
            List<ISConnection> connections = DeserializeConnections(logicDiagramElement.Element("Connections"));

            // Starts as an empty list so that a diagram without CustomCanvasTexts still passes a
            // non-null list to LogicDiagram.
            List<ISCustomCanvasText> customCanvasTexts = new List<ISCustomCanvasText>();
            if (logicDiagramElement.Element("CustomCanvasTexts") != null)
            {
              customCanvasTexts = DeserializeCustomCanvasTexts(logicDiagramElement.Element("CustomCanvasTexts"));
            }

            return new LogicDiagram(schemeName, schemeNameAlias, schemeNameChangeAllowed, schemeIsLocked, description, items, connections, customCanvasTexts);
        }

        private static List<ISSignal> DeserializeSignals(XElement signalsElement)
        {
            if (signalsElement == null)
            {
                throw new ArgumentNullException("signalsElement");
            }

            List<ISSignal> signals = new List<ISSignal>();
            // Each Signal needs SignalName and SignalAlias, and the list keeps document order.
            foreach (XElement signalElement in signalsElement.Elements("Signal"))
            {
                string signalName = Utils.GetMandatoryXmlElementValue(signalElement, "SignalName");
                string signalAlias = Utils.GetMandatoryXmlElementValue(signalElement, "SignalAlias");
                signals.Add(new Signal(signalName, signalAlias));
            }

            return signals;
        }

        private static List<ISExpansionUnit> DeserializeExpansionUnits(XElement expansionUnitsElement)
        {
            if (expansionUnitsElement == null)
            {
                throw new ArgumentNullException("expansionUnitsElement");
            }

            List<ISExpansionUnit> expansionUnits = new List<ISExpansionUnit>();
            // ExpansionUnitExecutions is checked per unit, so one unit lacking it fails the whole
            // project.
            foreach (XElement expansionUnitElement in expansionUnitsElement.Elements("ExpansionUnit"))
            {
                string fpc = Utils.GetMandatoryXmlElementValue(expansionUnitElement, "FPC");
                var exeElement = expansionUnitElement.Element("ExpansionUnitExecutions");
                if (exeElement == null)
                {
                    throw new System.IO.InvalidDataException("Could not find element 'ExpansionUnitExecutions'");
                }

                // Only the first ExpansionUnitExecution is read, because the loop breaks after it.
                // A unit with an empty ExpansionUnitExecutions container gets a null execution.
                ISExpansionUnitExecution expansionUnitExecution = null;
                foreach (XElement expansionUnitExecutionElement in exeElement.Elements("ExpansionUnitExecution"))
                {
                    expansionUnitExecution = new ExpansionUnitExecution(
                        Utils.GetMandatoryXmlElementValue(expansionUnitExecutionElement, "FPCVariant"));
                    break;
                }

                expansionUnits.Add(new ExpansionUnit(fpc, expansionUnitExecution));
            }

            return expansionUnits;
        }

        private static List<ISItem> DeserializeItems(XElement itemsElement)
        {
            if (itemsElement == null)
            {
                throw new ArgumentNullException("itemsElement");
            }

            var deserializedItems = new List<ISItem>();

            // Only UIItem children are read. The Type is parsed here for routing and parsed again
            // inside each reader to build the item.
            foreach (var itemElement in itemsElement.Elements("UIItem"))
            {
                var type = (ItemType)Enum.Parse(typeof(ItemType), Utils.GetMandatoryXmlElementValue(itemElement, "Type"));

                // The resolver checks run in this order, so a type for which several checks hold
                // goes to the first match.
                if (ItemTypeResolver.IsFunctionObject(type))
                {
                    deserializedItems.Add(DeserializeFunctionObject(itemElement));
                }
                else if (ItemTypeResolver.IsOutput(type))
                {
                    deserializedItems.Add(DeserializeOutput(itemElement));
                }
                else if (ItemTypeResolver.IsInput(type))
                {
                    deserializedItems.Add(DeserializeInput(itemElement));
                }
                else if (ItemTypeResolver.IsOperator(type))
                {
                    deserializedItems.Add(DeserializeOperator(itemElement));
                }
                else
                {
                    // A type matching no category throws a plain Exception, which aborts the whole
                    // project.
                    throw new Exception("Could not find correct Type in ProjectDeserializor.cs");
                }
            }

            return deserializedItems;
        }

        private static List<ISConnection> DeserializeConnections(XElement connectionsElement)
        {
            if (connectionsElement == null)
            {
                throw new ArgumentNullException("connectionsElement");
            }

            List<ISConnection> connections = new List<ISConnection>();
            // Every Connection needs both Source and Target; if either is absent,
            // DeserializeConnector receives null and throws ArgumentNullException.
            foreach (XElement connectionElement in connectionsElement.Elements("Connection"))
            {
                var sourceConnector = DeserializeConnector(connectionElement.Element("Source"));
                var targetConnector = DeserializeConnector(connectionElement.Element("Target"));

                var connection = new Connection(sourceConnector, targetConnector);
                connections.Add(connection);
            }

            return connections;
        }

        /// <summary>
        /// An operator needs both an InputConnectors and an OutputConnectors container of Connector
        /// elements. Data, Unit1 and Unit2 are optional and are passed on as read.
        /// </summary>
        private static ISOperator DeserializeOperator(XElement operatorElement)
        {
            if (operatorElement == null)
            {
                throw new ArgumentNullException("operatorElement");
            }

            ItemType type = (ItemType)Enum.Parse(typeof(ItemType), Utils.GetMandatoryXmlElementValue(operatorElement, "Type"));
            // Coordinates use the invariant culture, so "12.5" reads as 12.5 whatever the
            // machine's culture.
            double left = double.Parse(Utils.GetMandatoryXmlElementValue(operatorElement, "Left"), CultureInfo.InvariantCulture);
            double top = double.Parse(Utils.GetMandatoryXmlElementValue(operatorElement, "Top"), CultureInfo.InvariantCulture);
            string id = Utils.GetMandatoryXmlElementValue(operatorElement, "ID");
            string uniqueId = Utils.GetMandatoryXmlElementValue(operatorElement, "UniqueID");
            string data = Utils.GetOptionalXmlElementValue(operatorElement, "Data");
            string unit1 = Utils.GetOptionalXmlElementValue(operatorElement, "Unit1");
            string unit2 = Utils.GetOptionalXmlElementValue(operatorElement, "Unit2");

            var inputConnectorsElement = operatorElement.Element("InputConnectors");
            if (inputConnectorsElement == null)
            {
                throw new System.IO.InvalidDataException("Could not find element 'InputConnectors'");
            }
            // Either container may be empty, which gives an empty connector list rather than an
            // error.
            List<ISConnector> inputConnectors = inputConnectorsElement
                .Elements("Connector")
                .Select(DeserializeConnector)
                .ToList();

            var outputConnectorsElement = operatorElement.Element("OutputConnectors");
            if (outputConnectorsElement == null)
            {
                throw new System.IO.InvalidDataException("Could not find element 'OutputConnectors'");
            }
            List<ISConnector> outputConnectors = outputConnectorsElement
                .Elements("Connector")
                .Select(DeserializeConnector)
                .ToList();

            return new Operator(type,
                                left,
                                top,
                                id,
                                uniqueId,
                                inputConnectors,
                                outputConnectors,
                                data,
                                unit1,
                                unit2);
        }

        /// <summary>
        /// An input has no input connectors and exactly one output connector, taken from its first
        /// Connector child. Later Connector children are ignored, and a missing one throws
        /// ArgumentNullException.
        /// </summary>
        private static ISInput DeserializeInput(XElement inputElement)
        {
            if (inputElement == null)
            {
                throw new ArgumentNullException("inputElement");
            }

            ItemType type = (ItemType)Enum.Parse(typeof(ItemType), Utils.GetMandatoryXmlElementValue(inputElement, "Type"));
            double left = double.Parse(Utils.GetMandatoryXmlElementValue(inputElement, "Left"), CultureInfo.InvariantCulture);
            double top = double.Parse(Utils.GetMandatoryXmlElementValue(inputElement, "Top"), CultureInfo.InvariantCulture);
            string id = Utils.GetMandatoryXmlElementValue(inputElement, "ID");
            string uniqueId = Utils.GetMandatoryXmlElementValue(inputElement, "UniqueID");
            string userDefinedName = Utils.GetMandatoryXmlElementValue(inputElement, "UserDefinedName");
            string unit = Utils.GetOptionalXmlElementValue(inputElement, "Unit");
            string resistanceRangeStr = Utils.GetOptionalXmlElementValue(inputElement, "ResistanceRange");

            // handle als op non-nullable datatypes of erroneous files
            if (string.IsNullOrEmpty(unit))
            {
                // The placeholder "_NOT_SET_" ensures Input always receives a non-empty unit; for
                // example, an absent or empty Unit becomes "_NOT_SET_".
                unit = "_NOT_SET_";
            }

            // Stays null when ResistanceRange is missing or empty; otherwise the value is parsed
            // by member name, and an unknown name throws ArgumentException.
            ResistanceRange? resistanceRange = null;

            if (!string.IsNullOrEmpty(resistanceRangeStr))
            {
                resistanceRange = (ResistanceRange)Enum.Parse(
                    typeof(ResistanceRange),
                    Utils.GetOptionalXmlElementValue(inputElement, "ResistanceRange"));
            }

            List<ISConnector> inputConnectors = new List<ISConnector>();
            List<ISConnector> outputConnectors = new List<ISConnector> { DeserializeConnector(inputElement.Element("Connector")) };

            return new Input(type,
                             left,
                             top,
                             id,
                             uniqueId,
                             resistanceRange,
                             inputConnectors,
                             outputConnectors,
                             userDefinedName,
                             unit);
        }

        /// <summary>
        /// Mirrors DeserializeInput: every Connector child becomes an input connector and the
        /// output list is empty. An output with no Connector children therefore gets an empty input
        /// list, not an error.
        /// </summary>
        private static ISOutput DeserializeOutput(XElement outputElement)
        {
            if (outputElement == null)
            {
                throw new ArgumentNullException("outputElement");
            }

            ItemType type = (ItemType)Enum.Parse(typeof(ItemType), Utils.GetMandatoryXmlElementValue(outputElement, "Type"));
            double left = double.Parse(Utils.GetMandatoryXmlElementValue(outputElement, "Left"), CultureInfo.InvariantCulture);
            double top = double.Parse(Utils.GetMandatoryXmlElementValue(outputElement, "Top"), CultureInfo.InvariantCulture);
            string id = Utils.GetMandatoryXmlElementValue(outputElement, "ID");
            string uniqueId = Utils.GetMandatoryXmlElementValue(outputElement, "UniqueID");
            string userDefinedName = Utils.GetMandatoryXmlElementValue(outputElement, "UserDefinedName");
            string electricalCharacteristics = Utils.GetOptionalXmlElementValue(outputElement, "ElectricalCharacteristics");
            Utils.GetOptionalXmlElementValue(outputElement, "PWM");
            string unit = Utils.GetOptionalXmlElementValue(outputElement, "Unit");

            // handle als erroneous files
            if (string.IsNullOrEmpty(unit))
            {
                // Same placeholder rule as for inputs: an absent or empty Unit becomes
                // "_NOT_SET_".
                unit = "_NOT_SET_";
            }

            // ElectricalCharacteristics is optional like ResistanceRange on inputs: null when
            // missing or empty, otherwise parsed by member name.
            ElectricalCharacteristics? electricalCharacteristicsEnum = null;

            if (!string.IsNullOrEmpty(electricalCharacteristics))
            {
                electricalCharacteristicsEnum = (ElectricalCharacteristics)Enum.Parse(
                    typeof(ElectricalCharacteristics),
                    Utils.GetOptionalXmlElementValue(outputElement, "ElectricalCharacteristics"));
            }

            List<ISConnector> inputConnectors = outputElement.Elements("Connector").Select(DeserializeConnector).ToList();
            List<ISConnector> outputConnectors = new List<ISConnector>();

            return new Output(type,
                              left,
                              top,
                              id,
                              uniqueId,
                              electricalCharacteristicsEnum,
                              inputConnectors,
                              outputConnectors,
                              userDefinedName,
                              unit);
        }

        /// <summary>
        /// Function objects read their connectors from FunctionObjectConnector elements, not
        /// Connector elements. They also recurse into DeserializeLogicDiagram for the nested
        /// Scheme, so the nesting depth follows the file.
        /// </summary>
        private static ISFunctionObject DeserializeFunctionObject(XElement functionObjectElement)
        {
            if (functionObjectElement == null)
            {
                throw new ArgumentNullException("functionObjectElement");
            }

            ItemType type = (ItemType)Enum.Parse(typeof(ItemType), Utils.GetMandatoryXmlElementValue(functionObjectElement, "Type"));
            double left = double.Parse(Utils.GetMandatoryXmlElementValue(functionObjectElement, "Left"), CultureInfo.InvariantCulture);
            double top = double.Parse(Utils.GetMandatoryXmlElementValue(functionObjectElement, "Top"), CultureInfo.InvariantCulture);
            string id = Utils.GetMandatoryXmlElementValue(functionObjectElement, "ID");
            string uniqueId = Utils.GetMandatoryXmlElementValue(functionObjectElement, "UniqueID");
            // Identifier must lie within the ushort range of 0 to 65535; "70000" or "-1" throws
            // OverflowException, and a non-number throws FormatException.
            ushort identifier = ushort.Parse(Utils.GetMandatoryXmlElementValue(functionObjectElement, "Identifier"), CultureInfo.InvariantCulture);

            var schemeElement = functionObjectElement.Element("Scheme");
            // The nested diagram is read before the connector containers are checked, so an error
            // inside the nested diagram is reported first.
            ISLogicDiagram logicDiagram = DeserializeLogicDiagram(schemeElement);
            var inputConnectorsElement = functionObjectElement.Element("InputConnectors");
            if (inputConnectorsElement == null)
            {
                throw new System.IO.InvalidDataException("Could not find element 'InputConnectors'");
            }

            // Connector elements placed in these containers are ignored, because only
            // FunctionObjectConnector children are selected.
            List<ISConnector> inputConnectors = inputConnectorsElement
                .Elements("FunctionObjectConnector")
                .Select(DeserializeConnector)
                .ToList();

            var outputConnectorsElement = functionObjectElement.Element("OutputConnectors");
            if (outputConnectorsElement == null)
            {
                throw new System.IO.InvalidDataException("Could not find element 'OutputConnectors'");
            }

            List<ISConnector> outputConnectors = outputConnectorsElement
                .Elements("FunctionObjectConnector")
                .Select(DeserializeConnector)
                .ToList();

            return new FunctionObject(type, left, top, id, uniqueId, identifier, logicDiagram, inputConnectors, outputConnectors);
        }

        /// <summary>
        /// Shared by every item reader and by connections. ID, Name and Direction are fetched as
        /// mandatory, while ParentID and Usage are optional and reach Connector as read.
        /// </summary>
        private static ISConnector DeserializeConnector(XElement connectorElement)
        {
            if (connectorElement == null)
            {
                throw new ArgumentNullException("connectorElement");
            }

            string id = Utils.GetMandatoryXmlElementValue(connectorElement, "ID");
            string parentId = Utils.GetOptionalXmlElementValue(connectorElement, "ParentID");
            string name = Utils.GetMandatoryXmlElementValue(connectorElement, "Name");
            // Direction is parsed by IoDirection member name, case-sensitive; an unknown name
            // throws ArgumentException.
            IoDirection direction = (IoDirection)Enum.Parse(typeof(IoDirection), Utils.GetMandatoryXmlElementValue(connectorElement, "Direction"));
            string usage = Utils.GetOptionalXmlElementValue(connectorElement, "Usage");

            return new Connector(id, parentId, name, usage, direction);
        }

        /// <summary>
        /// Each CustomCanvasText needs CustomText, Left and Top. ConnectedItemID, ItemLeft and
        /// ItemTop are optional.
        /// </summary>
        private static List<ISCustomCanvasText> DeserializeCustomCanvasTexts(XElement customCanvasTextElement)
        {
            if (customCanvasTextElement == null)
            {
              throw new ArgumentNullException("customCanvasTextElement");
            }

            List<ISCustomCanvasText> customCanvasTextList = new List<ISCustomCanvasText>();

            foreach (XElement customCanvasText in customCanvasTextElement.Elements("CustomCanvasText"))
            {
                string customText = Utils.GetMandatoryXmlElementValue(customCanvasText, "CustomText");
                double left = double.Parse(Utils.GetMandatoryXmlElementValue(customCanvasText, "Left"), CultureInfo.InvariantCulture);
                double top = double.Parse(Utils.GetMandatoryXmlElementValue(customCanvasText, "Top"), CultureInfo.InvariantCulture);
                string connectedItemId = Utils.GetOptionalXmlElementValue(customCanvasText, "ConnectedItemID");
                string itemLeftValue = Utils.GetOptionalXmlElementValue(customCanvasText, "ItemLeft");
                string itemTopValue = Utils.GetOptionalXmlElementValue(customCanvasText, "ItemTop");
                // A missing or empty ItemLeft or ItemTop becomes 0; for example, ItemLeft "40"
                // with no ItemTop gives itemLeft 40 and itemTop 0.
                double itemLeft = string.IsNullOrEmpty(itemLeftValue) ? default(double) : double.Parse(itemLeftValue, CultureInfo.InvariantCulture);
                double itemTop = string.IsNullOrEmpty(itemTopValue) ? default(double) : double.Parse(itemTopValue, CultureInfo.InvariantCulture);

                CustomCanvasText serializeCustomCanvasText = new CustomCanvasText(customText, left, top, connectedItemId, itemLeft, itemTop);
                customCanvasTextList.Add(serializeCustomCanvasText);
            }

            return customCanvasTextList;
        }
    }
}
