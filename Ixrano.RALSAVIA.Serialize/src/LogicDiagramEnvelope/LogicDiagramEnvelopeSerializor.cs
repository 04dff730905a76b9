/*
 * Turns a logic diagram envelope model into a LINQ to XML element tree. The public entry point
 * writes the application version numbers, a fixed envelope format version and identifying values,
 * and then hands the diagram to private helpers. Items are routed by the interface they implement
 * to operator, input, output or function object writers. All of these writers share one connector
 * writer that takes the element name as a parameter. Function objects call back into the diagram
 * writer for their nested diagram, so the XML nests as deeply as the model does. All methods are
 * static, no mutable state is shared, and each call builds a new tree.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.LogicDiagramEnvelope.Model.Interface;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;

namespace Ixrano.RALSAVIA.Serialize.LogicDiagramEnvelope
{
    internal class LogicDiagramEnvelopeSerializor
    {
        /// <summary>
        /// Format version of the envelope layout itself, written into every envelope next to the
        /// application version numbers; it comes from this constant, not from the model.
        /// </summary>
        private const string LogicDiagramEnvelopeVersion = "2";

        /// <summary>
        /// The children appear in Add order: MajorVersion, MinorVersion, Revision,
        /// LogicDiagramEnvelopeVersion, CompleteNumber, VehicleType, Scheme, SignalConfigurations.
        /// A property value of null produces an empty element rather than an error, but the diagram
        /// itself is dereferenced by the helper.
        /// </summary>
        public static XElement SerializeLogicDiagramEnvelope(ISLogicDiagramEnvelope logicDiagramEnvelope)
        {
            XElement result = new XElement("LogicDiagramEnvelope");
            XElement majorApplicationVersion = new XElement("MajorVersion", logicDiagramEnvelope.MajorApplicationVersion);
            XElement minorApplicationVersion = new XElement("MinorVersion", logicDiagramEnvelope.MinorApplicatonVersion);
            XElement revisionApplicationVersion = new XElement("Revision", logicDiagramEnvelope.RevisionApplicationVersion);
            XElement logicDiagramEnvelopeVersion = new XElement("LogicDiagramEnvelopeVersion", LogicDiagramEnvelopeVersion);
            XElement logicDiagramCompleteNumber = new XElement("CompleteNumber", logicDiagramEnvelope.CompleteNumber);
            // The element is named VehicleType although its value comes from ProductType; the
            // element name is part of the written format, so renaming it changes the output.
            XElement vehicleType = new XElement("VehicleType", logicDiagramEnvelope.ProductType);
            XElement logicDiagram = SerializeLogicDiagram(logicDiagramEnvelope.LogicDiagram);
            // The value is passed straight in as content, so LINQ to XML decides its shape: a
            // string becomes text, nodes or a sequence of them are nested, and other objects are
            // written as their string form.
            XElement signalConfigurations = new XElement("SignalConfigurations", logicDiagramEnvelope.SignalConfigurations);     

            result.Add(majorApplicationVersion);
            result.Add(minorApplicationVersion);
            result.Add(revisionApplicationVersion);
            result.Add(logicDiagramEnvelopeVersion);
            result.Add(logicDiagramCompleteNumber);
            result.Add(vehicleType);
            result.Add(logicDiagram);
            result.Add(signalConfigurations);

            return result;
        }

        /// <summary>
        /// Used both for the top-level diagram and, through SerializeFunctionObject, for every
        /// nested diagram, so any change here affects every level. The descriptive fields come
        /// first, followed by UIItems, Connections and CustomCanvasTexts in that order.
        /// </summary>
        private static XElement SerializeLogicDiagram(ISLogicDiagram logicDiagram)
        {
            XElement result = new XElement("Scheme");
            XElement schemeName = new XElement("SchemeName", logicDiagram.Name);
            XElement schemeNameAlias = new XElement("SchemeNameAlias", logicDiagram.Alias);
            XElement schemeNameChangeAllowed = new XElement("SchemeNameChangeAllowed", logicDiagram.NameChangeAllowed);
            XElement schemeIsLocked = new XElement("SchemeIsLocked", logicDiagram.Locked);
            XElement description = new XElement("Description", logicDiagram.Description);

            result.Add(schemeName);
            result.Add(schemeNameAlias);
            result.Add(schemeNameChangeAllowed);
            result.Add(schemeIsLocked);
            result.Add(description);

            XElement uiItems = SerializeItems(logicDiagram.Items);
            result.Add(uiItems);

            XElement connections = SerializeConnections(logicDiagram.Connections);
            result.Add(connections);

            XElement customCanvasTexts = SerializeCustomCanvasTexts(logicDiagram.CustomCanvasTexts);
            result.Add(customCanvasTexts);


            return result;
        }

        /// <summary>
        /// The interface checks run in order, so an item that implements more than one of them is
        /// written by the first match, with ISOperator checked first. An item that matches none is
        /// skipped without any output. All four kinds share the element name UIItem and differ only
        /// in their Type value and children. An empty sequence gives an empty UIItems element.
        /// </summary>
        private static XElement SerializeItems(IEnumerable<ISItem> items)
        {
            XElement uiItems = new XElement("UIItems");

            foreach (var item in items)
            {
                if (item is ISOperator)
                {
                    XElement op = SerializeOperator(item as ISOperator);
                    uiItems.Add(op);
                }
                else if (item is ISInput)
                {
                    XElement input = SerializeInput(item as ISInput);
                    uiItems.Add(input);
                }
                else if (item is ISOutput)
                {
                    XElement output = SerializeOutput(item as ISOutput);
                    uiItems.Add(output);
                }
                else if (item is ISFunctionObject)
                {
                    XElement functionObject = SerializeFunctionObject(item as ISFunctionObject);
                    uiItems.Add(functionObject);
                }
            }
            return uiItems;
        }

        /// <summary>
        /// Each text stores its own position together with the ID and position of the item it is
        /// tied to. The model's ItemID is written as ConnectedItemID. An empty sequence still
        /// produces the CustomCanvasTexts container.
        /// </summary>
        private static XElement SerializeCustomCanvasTexts(IEnumerable<ISCustomCanvasText> customCanvasTexts)
        {
            XElement result = new XElement("CustomCanvasTexts");
            foreach (var customCanvasText in customCanvasTexts)
            {
                XElement custom = new XElement("CustomCanvasText");

                XElement customText = new XElement("CustomText", customCanvasText.CustomText);
                XElement left = new XElement("Left", customCanvasText.Left);
                XElement top = new XElement("Top", customCanvasText.Top);
                XElement connectedItemID = new XElement("ConnectedItemID", customCanvasText.ItemID);
                XElement itemLeft = new XElement("ItemLeft", customCanvasText.ItemLeft);
                XElement itemTop = new XElement("ItemTop", customCanvasText.ItemTop);

                custom.Add(customText);
                custom.Add(left);
                custom.Add(top);
                custom.Add(connectedItemID);
                custom.Add(itemLeft);
                custom.Add(itemTop);

                result.Add(custom);
            }
            return result;
        }

        /// <summary>
        /// Each connection writes both of its connectors in full rather than as a reference. That
        /// includes ID and ParentID, which tie it to the item connectors written under UIItems.
        /// </summary>
        private static XElement SerializeConnections(IEnumerable<ISConnection> connections)
        {
            XElement con = new XElement("Connections");
            foreach (var connection in connections)
            {
                XElement result = new XElement("Connection",
                        SerializeConnector(connection.Source, "Source"),
                        SerializeConnector(connection.Target, "Target"));
                
                con.Add(result);
            }

            return con;
        }

        /// <summary>
        /// The connectors sit inside InputConnectors and OutputConnectors containers, each child
        /// named Connector. An operator with no connectors on one side still gets an empty
        /// container.
        /// </summary>
        private static XElement SerializeOperator(ISOperator op)
        {
            XElement uiOp = new XElement("UIItem");

            XElement type = new XElement("Type", op.Type);
            XElement left = new XElement("Left", op.Left);
            XElement top = new XElement("Top", op.Top);
            XElement id = new XElement("ID", op.ID);
            XElement uniqueId = new XElement("UniqueID", op.UniqueID);
            XElement data = new XElement("Data", op.Data);
            XElement unit1 = new XElement("Unit1", op.Unit1);
            XElement unit2 = new XElement("Unit2", op.Unit2);

            uiOp.Add(type);
            uiOp.Add(left);
            uiOp.Add(top);
            uiOp.Add(id);
            uiOp.Add(uniqueId);
            uiOp.Add(data);
            uiOp.Add(unit1);
            uiOp.Add(unit2);

            XElement inputConnectors = new XElement("InputConnectors");
            foreach (var connector in op.InputConnectors)
            {
                inputConnectors.Add(SerializeConnector(connector, "Connector"));
            }
            uiOp.Add(inputConnectors);

            XElement outputConnectors = new XElement("OutputConnectors");
            foreach (var connector in op.OutputConnectors)
            {
                outputConnectors.Add(SerializeConnector(connector, "Connector"));
            }
            uiOp.Add(outputConnectors);

            return uiOp;
        }

        /// <summary>
        /// Built in a single constructor call. A null Unit is replaced by an empty string so the
        /// element gets empty text content. Only the first output connector is written, and it goes
        /// directly under UIItem with no container. The list must contain at least one connector,
        /// because indexing an empty list throws.
        /// </summary>
        private static XElement SerializeInput(ISInput input)
        {
            XElement uiInput = new XElement("UIItem",
                new XElement("Type", input.Type),
                new XElement("UserDefinedName", input.UserDefinedName),
                new XElement("Left", input.Left),
                new XElement("Top", input.Top),
                new XElement("ID", input.ID),
                new XElement("UniqueID", input.UniqueID),
                new XElement("Unit", input.Unit ?? ""),
                SerializeConnector(input.OutputConnectors[0], "Connector"));

            // ResistanceRange is appended only when ItemTypeResolver classifies the type as an
            // input pin, so when present it is the last child, after the connector.
            if (ItemTypeResolver.IsInputPin(input.Type))
            {
                uiInput.Add(new XElement("ResistanceRange", input.ResistanceRange));
            }

            return uiInput;
        }

        /// <summary>
        /// Unlike an input, an output writes all of its input connectors, placed directly under
        /// UIItem without an InputConnectors container.
        /// </summary>
        private static XElement SerializeOutput(ISOutput output)
        {
            XElement uiOutput = new XElement("UIItem");

            XElement type = new XElement("Type", output.Type);
            XElement userDefinedName = new XElement("UserDefinedName", output.UserDefinedName);
            XElement left = new XElement("Left", output.Left);
            XElement top = new XElement("Top", output.Top);
            XElement id = new XElement("ID", output.ID);
            XElement uniqueId = new XElement("UniqueID", output.UniqueID);

            uiOutput.Add(type);
            uiOutput.Add(userDefinedName);
            uiOutput.Add(left);
            uiOutput.Add(top);
            uiOutput.Add(id);
            uiOutput.Add(uniqueId);

            foreach (var connector in output.InputConnectors)
            {
                uiOutput.Add(SerializeConnector(connector, "Connector"));
            }
            
            // ElectricalCharacteristics is appended last, and only for types that ItemTypeResolver
            // reports as output pins.
            if (ItemTypeResolver.IsOutputPin(output.Type))
            {
                uiOutput.Add(new XElement("ElectricalCharacteristics", output.ElectricalCharacteristics));
            }

            return uiOutput;
        }

        /// <summary>
        /// Its connectors use the element name FunctionObjectConnector instead of Connector, which
        /// sets them apart from operator connectors in the same containers. The Identifier element
        /// takes its value from the model property spelled Identifer.
        /// </summary>
        private static XElement SerializeFunctionObject(ISFunctionObject functionObject)
        {
            XElement uiFunctionObject = new XElement("UIItem");

            XElement type = new XElement("Type", functionObject.Type);
            XElement left = new XElement("Left", functionObject.Left);
            XElement top = new XElement("Top", functionObject.Top);
            XElement id = new XElement("ID", functionObject.ID);
            XElement uniqueId = new XElement("UniqueID", functionObject.UniqueID);
            XElement identifier = new XElement("Identifier", functionObject.Identifer);

            uiFunctionObject.Add(type);
            uiFunctionObject.Add(left);
            uiFunctionObject.Add(top);
            uiFunctionObject.Add(id);
            uiFunctionObject.Add(uniqueId);
            uiFunctionObject.Add(identifier);

            XElement inputConnectors = new XElement("InputConnectors");
            foreach (var connector in functionObject.InputConnectors)
            {
                inputConnectors.Add(SerializeConnector(connector, "FunctionObjectConnector"));
            }
            uiFunctionObject.Add(inputConnectors);

            XElement outputConnectors = new XElement("OutputConnectors");
            foreach (var connector in functionObject.OutputConnectors)
            {
                outputConnectors.Add(SerializeConnector(connector, "FunctionObjectConnector"));
            }
            uiFunctionObject.Add(outputConnectors);

            // Recurses into the diagram writer, so a function object inside a nested diagram
            // produces another Scheme one level deeper. The nested Scheme is always the final
            // child, after both connector containers.
            XElement nestedLogicDiagram = SerializeLogicDiagram(functionObject.LogicDiagram);
            uiFunctionObject.Add(nestedLogicDiagram);

            return uiFunctionObject;
        }

        /// <summary>
        /// The caller chooses the wrapper name, so the same five children in the same order appear
        /// under Source, Target, Connector or FunctionObjectConnector.
        /// </summary>
        private static XElement SerializeConnector(ISConnector connector, string connectorElementName)
        {
            return new XElement(connectorElementName,
                new XElement("ID", connector.ID),
                new XElement("ParentID", connector.ParentID),
                new XElement("Name", connector.Name),
                new XElement("Usage", connector.Usage),
                new XElement("Direction", connector.Direction));
        }
    }
}
