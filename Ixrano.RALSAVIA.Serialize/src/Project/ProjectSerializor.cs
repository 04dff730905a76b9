using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Ixrano.RALSAVIA.Serialize.Project
{
    /// <summary>
    /// Serialize a ISProject to XElement structure.
    /// </summary>
    internal static class ProjectSerializor
    {
        private const string ProjectFileVersion = "1";

        /// <summary>
        /// Serialize ISProject into a XElement structure.
        /// </summary>
        /// <param name="project"></param>
        /// <returns>extracted XElement-structure from given project.</returns>
        public static XElement SerializeProject(ISProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            //create project element and some base structure
            XElement projectElement = new XElement("Project");
            XElement majorAppVersionElement = new XElement("MajorVersion", project.MajorApplicationVersion);
            XElement minorAppVersionElement = new XElement("MinorVersion", project.MinorApplicatonVersion);
            XElement revAppVersionElement = new XElement("Revision", project.RevisionApplicationVersion);
            XElement versionElement = new XElement("ProjectFileVersion", ProjectFileVersion);
            XElement projectNameElement = new XElement("ProjectName", project.Name);
            XElement projectDescriptionElement = new XElement("ProjectDescription", project.Description);
            XElement projectCompleteNumberElement = new XElement("CompleteNumber", project.CompleteNumber);
            XElement projectProductTypeElement = new XElement("VehicleType", project.ProductType);
            XElement schemesElement = new XElement("Schemes");
            XElement isProjectReadOnlyElement = new XElement("IsProjectReadOnly", project.IsProjectReadOnly);
            XElement projectUniqueIdentifierElement = new XElement("UniqueIdentifierForCompiledProject", project.UniqueIdentifierForCompiledProject);
            XElement projectSignalConfigurationsElement = new XElement("SignalConfigurations", project.SignalConfigurations);



            //add information to project element
            projectElement.Add(majorAppVersionElement);
            projectElement.Add(minorAppVersionElement);
            projectElement.Add(revAppVersionElement);
            projectElement.Add(versionElement);
            projectElement.Add(projectNameElement);
            projectElement.Add(projectUniqueIdentifierElement);
            projectElement.Add(projectCompleteNumberElement);
            projectElement.Add(projectProductTypeElement);
            projectElement.Add(schemesElement);
            projectElement.Add(projectDescriptionElement);
            projectElement.Add(isProjectReadOnlyElement);
            projectElement.Add(projectSignalConfigurationsElement);

            //serialize other parts in the project, and add them to the project element
            XElement signalsElement = SerializeSignals(project.Signals);
            projectElement.Add(signalsElement);

            XElement expansionUnitsElement = SerializeExpansionUnits(project.ExpansionUnits);
            projectElement.Add(expansionUnitsElement);

            //serialize each logic diagram and add them to the project element
            foreach (ISLogicDiagram logicDiagram in project.LogicDiagrams)
            {
                schemesElement.Add(SerializeLogicDiagram(logicDiagram));
            }

            return projectElement;
        }

        /// <summary>
        /// Serialize a ISLogicDiagram into a XElement structure.
        /// </summary>
        /// <param name="logicDiagram"></param>
        /// <returns>XElement-structure extracten from given logicDiagram.</returns>
        private static XElement SerializeLogicDiagram(ISLogicDiagram logicDiagram)
        {
            if (logicDiagram == null)
            {
                throw new ArgumentNullException("logicDiagram");
            }

            //create logicDiagram element and some base structure
            XElement logicDiagramElement = new XElement("Scheme");
            XElement schemeNameElement = new XElement("SchemeName", logicDiagram.Name);
            XElement schemeNameAliasElement = new XElement("SchemeNameAlias", logicDiagram.Alias);
            XElement schemeIsNameChangeAllowedElement = new XElement("SchemeNameChangeAllowed", logicDiagram.NameChangeAllowed);
            XElement schemeIsLockedElement = new XElement("SchemeIsLocked", logicDiagram.Locked);
            XElement descriptionElement = new XElement("Description", logicDiagram.Description);

            //add information to logicDiagram element
            logicDiagramElement.Add(schemeNameElement);
            logicDiagramElement.Add(schemeNameAliasElement);
            logicDiagramElement.Add(schemeIsNameChangeAllowedElement);
            logicDiagramElement.Add(schemeIsLockedElement);
            logicDiagramElement.Add(descriptionElement);

            //serialize other parts of the logicDiagram, and add them to the logicDiagram element
            XElement uiItemsElement = SerializeItems(logicDiagram.Items);
            logicDiagramElement.Add(uiItemsElement);

            XElement connectionsElement = SerializeConnections(logicDiagram.Connections);
            logicDiagramElement.Add(connectionsElement);

            XElement customCanvasTextsElement = SerializeCustomCanvasText(logicDiagram.CustomCanvasTexts);
            logicDiagramElement.Add(customCanvasTextsElement);

            return logicDiagramElement;
        }

        /// <summary>
        /// Serialize a IEnumerable with ISSignal into a XElement structure.
        /// </summary>
        /// <param name="signals"></param>
        /// <returns>XElement-structure extracted from given signals.</returns>
        private static XElement SerializeSignals(IEnumerable<ISSignal> signals)
        {
            if (signals == null)
            {
                throw new ArgumentNullException("signals");
            }

            //create signals element and some base structure
            XElement signalsElement = new XElement("Signals");

            //go through each signal and serialize the structure
            foreach (ISSignal signal in signals)
            {
                XElement signalElement =
                    new XElement("Signal",
                        new XElement("SignalName", signal.Name),
                        new XElement("SignalAlias", signal.Alias));

                signalsElement.Add(signalElement);
            }

            return signalsElement;
        }

        private static XElement SerializeExpansionUnits(IEnumerable<ISExpansionUnit> expansionUnits)
        {
            if (expansionUnits == null)
            {
                throw new ArgumentNullException(nameof(expansionUnits));
            }

            XElement expansionUnitsElement = new XElement("ExpansionUnits");

            foreach (var expansionUnit in expansionUnits)
            {
                XElement expansionUnitElement = new XElement("ExpansionUnit", new XElement("FPC", expansionUnit.FPC));
                expansionUnitsElement.Add(expansionUnitElement);
                XElement expansionUnitExecutionElement = new XElement("ExpansionUnitExecution", new XElement("FPCVariant", expansionUnit.ExpansionUnitExecution.FPCVariant));
                XElement executionsElement = new XElement("ExpansionUnitExecutions", expansionUnitExecutionElement);
                expansionUnitElement.Add(executionsElement);
            }

            return expansionUnitsElement;
        }

        /// <summary>
        /// Serialize a IEnumerable with ISItem into a XElement structure.
        /// </summary>
        /// <param name="items"></param>
        /// <returns>XElement-structure extracted from given items.</returns>
        private static XElement SerializeItems(IEnumerable<ISItem> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            //create uiItems element and some base structure
            XElement uiItemsElement = new XElement("UIItems");

            //go through each item and serialize each one depending on its type
            foreach (ISItem item in items)
            {
                if (item is ISOperator)
                {
                    XElement uiItemElement = SerializeOperator(item as ISOperator);
                    uiItemsElement.Add(uiItemElement);
                }
                else if (item is ISInput)
                {
                    XElement uiItemElement = SerializeInput(item as ISInput);
                    uiItemsElement.Add(uiItemElement);
                }
                else if (item is ISOutput)
                {
                    XElement uiItemElement = SerializeOutput(item as ISOutput);
                    uiItemsElement.Add(uiItemElement);
                }
                else if (item is ISFunctionObject)
                {
                    XElement uiItemElement = SerializeFunctionObject(item as ISFunctionObject);
                    uiItemsElement.Add(uiItemElement);
                }
            }

            return uiItemsElement;
        }

        /// <summary>
        /// Serialize a IEnumerable with ISConnection into a XElement structure.
        /// </summary>
        /// <param name="connections"></param>
        /// <returns>XElement-structure extraced from given connections.</returns>
        private static XElement SerializeConnections(IEnumerable<ISConnection> connections)
        {
            if(connections == null)
            {
                throw new ArgumentNullException("connections");
            }

            //create connections element and some base structure
            XElement connectionsElement = new XElement("Connections");

            //go through each connection, serialize the base structure, add source and target.
            foreach(ISConnection connection in connections)
            {
                XElement connectionElement =
                    new XElement("Connection",
                        SerializeConnector(connection.Source, "Source"),
                        SerializeConnector(connection.Target, "Target"));

                connectionsElement.Add(connectionElement);
            }

            return connectionsElement;
        }

        /// <summary>
        /// Serialize a IEnumerable with ISCustomCanvasText into a XElement structure.
        /// </summary>
        /// <param name="customCanvasTexts"></param>
        /// <returns>XElement-structure extracted from given customCanvasTexts.</returns>
        private static XElement SerializeCustomCanvasText(IEnumerable<ISCustomCanvasText> customCanvasTexts)
        {
            if(customCanvasTexts == null)
            {
                throw new ArgumentNullException("customCanvasTexts");
            }

            //create customcanvastests element and some base structure
            XElement customCanvasTextsElement = new XElement("CustomCanvasTexts");

            //go through each customCanvasText, add information to it, and add it to the customCanvasTexts element.
            foreach(ISCustomCanvasText customCanvasText in customCanvasTexts)
            {
                XElement customCanvasTextElement = new XElement("CustomCanvasText");

                customCanvasTextElement.Add(new XElement("CustomText", customCanvasText.CustomText));
                customCanvasTextElement.Add(new XElement("Left", customCanvasText.Left));
                customCanvasTextElement.Add(new XElement("Top", customCanvasText.Top));
                customCanvasTextElement.Add(new XElement("ConnectedItemID", customCanvasText.ItemID));
                customCanvasTextElement.Add(new XElement("ItemLeft", customCanvasText.ItemLeft));
                customCanvasTextElement.Add(new XElement("ItemTop", customCanvasText.ItemTop));

                customCanvasTextsElement.Add(customCanvasTextElement);
            }

            return customCanvasTextsElement;
        }

        /// <summary>
        /// Serialize a ISOperator into a XElement structure.
        /// </summary>
        /// <param name="op"></param>
        /// <returns>XElement-structure extracted from given operator.</returns>
        private static XElement SerializeOperator(ISOperator op)
        {
            if(op == null)
            {
                throw new ArgumentNullException("op");
            }

            //create uiItem element and some base structure
            XElement uiItemElement = new XElement("UIItem");

            //add information to the uiItem element
            uiItemElement.Add(new XElement("Type", op.Type));
            uiItemElement.Add(new XElement("Left", op.Left));
            uiItemElement.Add(new XElement("Top", op.Top));
            uiItemElement.Add(new XElement("ID", op.ID));
            uiItemElement.Add(new XElement("UniqueID", op.UniqueID));
            uiItemElement.Add(new XElement("Data", op.Data));
            uiItemElement.Add(new XElement("Unit1", op.Unit1));
            uiItemElement.Add(new XElement("Unit2", op.Unit2));

            //create base structure for input connectors element, add its connectors, and add the element to the uiItem element.
            XElement inputConnectorsElement = new XElement("InputConnectors");

            foreach(ISConnector connector in op.InputConnectors)
            {
                inputConnectorsElement.Add(SerializeConnector(connector, "Connector"));
            }

            uiItemElement.Add(inputConnectorsElement);

            //create base structure for output connectors element, add its connectors, and add the element to the uiItem element.
            XElement outputConnectorsElement = new XElement("OutputConnectors");

            foreach (ISConnector connector in op.OutputConnectors)
            {
                outputConnectorsElement.Add(SerializeConnector(connector, "Connector"));
            }

            uiItemElement.Add(outputConnectorsElement);

            return uiItemElement;
        }

        /// <summary>
        /// Serialize a IISInput into a XElement structure.
        /// </summary>
        /// <param name="input"></param>
        /// <returns>XElement-structure extracted from given input.</returns>
        private static XElement SerializeInput(ISInput input)
        {
            if(input == null)
            {
                throw new ArgumentNullException("input");
            }

            //create uiItem element and its base structure
            XElement uiItemElemnet =
                new XElement("UIItem",
                    new XElement("Type", input.Type),
                    new XElement("UserDefinedName", input.UserDefinedName),
                    new XElement("Left", input.Left),
                    new XElement("Top", input.Top),
                    new XElement("ID", input.ID),
                    new XElement("UniqueID", input.UniqueID),
                    new XElement("Unit", input.Unit),
                    SerializeConnector(input.OutputConnectors[0], "Connector"));

            if (ItemTypeResolver.IsInputPin(input.Type))
            {
                uiItemElemnet.Add(new XElement("ResistanceRange", input.ResistanceRange));
            }

            return uiItemElemnet;
        }

        /// <summary>
        /// Serialize a IISOutput into a XElement structure.
        /// </summary>
        /// <param name="output"></param>
        /// <returns>XElement-structure extracted from given output.</returns>
        private static XElement SerializeOutput(ISOutput output)
        {
            if(output == null)
            {
                throw new ArgumentNullException("output");
            }

            //create uiItem element and some base structure
            XElement uiItemElement = new XElement("UIItem");
            bool isPWM = output.InputConnectors.Count == 2;

            //add information to the uiItem element
            uiItemElement.Add(new XElement("Type", output.Type));
            uiItemElement.Add(new XElement("UserDefinedName", output.UserDefinedName));
            uiItemElement.Add(new XElement("Left", output.Left));
            uiItemElement.Add(new XElement("Top", output.Top));
            uiItemElement.Add(new XElement("ID", output.ID));
            uiItemElement.Add(new XElement("UniqueID", output.UniqueID));
            uiItemElement.Add(new XElement("PWM", isPWM));
            uiItemElement.Add(new XElement("Unit", output.Unit));

            //go through each output connector and serialize it, and add it to the uiItem element
            foreach(ISConnector connector in output.InputConnectors)
            {
                uiItemElement.Add(SerializeConnector(connector, "Connector"));
            }

            if (ItemTypeResolver.IsOutputPin(output.Type))
            {
                uiItemElement.Add(new XElement("ElectricalCharacteristics", output.ElectricalCharacteristics));
            }

            return uiItemElement;
        }

        /// <summary>
        /// Serialize a IISFunctionObject into a XElement structure.
        /// </summary>
        /// <param name="functionObject"></param>
        /// <returns>XElement-structure extracted from given functionObject.</returns>
        private static XElement SerializeFunctionObject(ISFunctionObject functionObject)
        {
            if(functionObject == null)
            {
                throw new ArgumentNullException("functionObject");
            }

            //create uiItem element and some base structure
            XElement uiItemElement = new XElement("UIItem");

            //add information to the uiItem element
            uiItemElement.Add(new XElement("Type", functionObject.Type));
            uiItemElement.Add(new XElement("Left", functionObject.Left));
            uiItemElement.Add(new XElement("Top", functionObject.Top));
            uiItemElement.Add(new XElement("ID", functionObject.ID));
            uiItemElement.Add(new XElement("UniqueID", functionObject.UniqueID));
            uiItemElement.Add(new XElement("Identifier", functionObject.Identifer));

            //create inputConnectors element and its base structure, add its connectors, and add the element to the uiItem element.
            XElement inputConnectorsElement = new XElement("InputConnectors");

            foreach (ISConnector connector in functionObject.InputConnectors)
            {
                inputConnectorsElement.Add(SerializeConnector(connector, "FunctionObjectConnector"));
            }

            uiItemElement.Add(inputConnectorsElement);

            //create outputConnectors element and its base structure, add its connectors, and add the element to the uiItem element.
            XElement outputConnectorsElement = new XElement("OutputConnectors");

            foreach (ISConnector connector in functionObject.OutputConnectors)
            {
                outputConnectorsElement.Add(SerializeConnector(connector, "FunctionObjectConnector"));
            }

            uiItemElement.Add(outputConnectorsElement);

            //add the serialized logic diagram of this functionObject to the uiItem element.
            uiItemElement.Add(SerializeLogicDiagram(functionObject.LogicDiagram));

            return uiItemElement;
        }

        private static XElement SerializeConnector(ISConnector connector, string connectorElementName)
        {
            if (connector == null)
            {
                throw new ArgumentNullException("connector");
            }

            XElement connectorElement =
                new XElement(connectorElementName,
                    new XElement("ID", connector.ID),
                    new XElement("ParentID", connector.ParentID),
                    new XElement("Name", connector.Name),
                    new XElement("Usage", connector.Usage),
                    new XElement("Direction", connector.Direction));
            return connectorElement;
        }
    }
}
