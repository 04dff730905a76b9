/*
 * Round-trip tests for the project parser and the logic diagram envelope parser from
 * SerializationFactory. Helpers build a diagram with an input, an AND operator, an output, two
 * connections and a canvas note, optionally with a function object that nests another such
 * diagram, and a project holding two diagrams. Each test writes XML, reads it back, and compares
 * fields or writes the result again and compares the XML node by node. Other tests read the older
 * envelope form that has only a scheme, accept canvas texts without item positions, and check that
 * broken or unsupported files are logged and give null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ixrano.RALSAVIA.Infrastructure;
using Envelope = Ixrano.RALSAVIA.Infrastructure.Serialize.LogicDiagramEnvelope.Model.LogicDiagramEnvelope;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Serialize;
using Ixrano.Taldanex.LogFramework;
using Xunit;

namespace Ixrano.RALSAVIA.Serialize.Tests
{
    public class SerializationTests
    {
        /// <summary>
        /// Each connector gets the id parent.name, the description "use name" and one shared
        /// direction, so connector ids such as A1.a can be predicted in the assertions.
        /// </summary>
        private static List<ISConnector> Con(string parent, IoDirection dir, params string[] names) =>
            names.Select(n => (ISConnector)new Connector(parent + "." + n, parent, n, "use " + n, dir)).ToList();

        private static LogicDiagram Diagram(string name, bool withFunctionObject)
        {
            // Positions such as 10.5 and 20.25 have fractions, which checks that doubles are kept
            // through writing and reading.
            var input = new Input(ItemType.DIGITAL_INPUT, 10.5, 20, "I1", "u-I1", ResistanceRange.Low, new List<ISConnector>(), Con("I1", IoDirection.Out, "o"), "Door switch", "V");
            var and = new Operator(ItemType.AND, 100, 20.25, "A1", "u-A1", Con("A1", IoDirection.In, "a", "b"), Con("A1", IoDirection.Out, "q"), "data", "V", "A");
            // This output has a second input connector named pwm, and the project test expects
            // IsPwm to be true after the round trip.
            var output = new Output(ItemType.DIGITAL_OUTPUT, 200, 20, "O1", "u-O1", ElectricalCharacteristics.HighSide, Con("O1", IoDirection.In, "i", "pwm"), new List<ISConnector>(), "Lamp", "A");
            var items = new List<ISItem> { input, and, output };
            // The nested diagram is built without a function object, so the nesting goes one level
            // deep. The identifier 7 is checked by the envelope test.
            if (withFunctionObject)
                items.Add(new FunctionObject(ItemType.FUNCTION_OBJECT_IXRANO_DEFINED, 300, 40, "F1", "u-F1", 7, Diagram("Inner", false), Con("F1", IoDirection.In, "x"), Con("F1", IoDirection.Out, "y")));
            // Connects I1.o to A1.a and A1.q to O1.i, so the target of the first connection is
            // A1.a.
            var connections = new List<ISConnection> { new Connection(input.OutputConnectors[0], and.InputConnectors[0]), new Connection(and.OutputConnectors[0], output.InputConnectors[0]) };
            // The note sits at 5.5, 6 and refers to item A1 at 100, 20.25, the position of the AND
            // operator.
            var texts = new List<ISCustomCanvasText> { new CustomCanvasText("note", 5.5, 6, "A1", 100, 20.25) };
            return new LogicDiagram(name, name + " alias", true, false, name + " description", items, connections, texts);
        }

        /// <summary>
        /// Version fields 3, 2 and 1, complete number 1234567, a new Guid, one signal, the diagrams
        /// Main (which nests a function object) and Second, one expansion unit and a raw
        /// configuration string.
        /// </summary>
        private static ISProject SampleProject() => new Infrastructure.Serialize.Project.Model.Project("3", "2", "1", "Body", "Body project", "1234567", ProductType.Bus,
            Guid.NewGuid().ToString(), true, new List<ISSignal> { new Signal("S1", "Speed") }, new List<ISLogicDiagram> { Diagram("Main", true), Diagram("Second", false) },
            new List<ISExpansionUnit> { new ExpansionUnit("FPC42", new ExpansionUnitExecution("B")) }, "<cfg/>");

        [Fact]
        public void Project_SavedAndReadBack_IsEqual()
        {
            var parser = SerializationFactory.CreateProjectParser();
            XElement xml = parser.SerializeProject(SampleProject());

            // Parsing the printed text makes the reader start from text rather than from the
            // element tree the serializer returned.
            ISProject read = parser.DeserializeProject(XElement.Parse(xml.ToString()));

            Assert.Equal("1", xml.Element("ProjectFileVersion").Value);
            // Writing the read project again must give XML equal node by node, which shows that no
            // field is lost or changed in either direction.
            Assert.True(XNode.DeepEquals(xml, parser.SerializeProject(read)));
            Assert.Equal(ProductType.Bus, read.ProductType);
            Assert.Equal("Speed", read.Signals.Single().Alias);
            Assert.Equal("B", read.ExpansionUnits.Single().ExpansionUnitExecution.FPCVariant);
            var main = read.LogicDiagrams[0];
            // Items are read back as their concrete model types, in the order they were saved.
            Assert.Equal(new[] { typeof(Input), typeof(Operator), typeof(Output), typeof(FunctionObject) }, main.Items.Select(i => i.GetType()));
            var output = (ISOutput)main.Items[2];
            Assert.True(output.IsPwm);
            Assert.Equal(ElectricalCharacteristics.HighSide, output.ElectricalCharacteristics);
            Assert.Equal(ResistanceRange.Low, ((ISInput)main.Items[0]).ResistanceRange);
            Assert.Equal("Inner", ((ISFunctionObject)main.Items[3]).LogicDiagram.Name);
            Assert.Equal("A1.a", main.Connections[0].Target.ID);
            Assert.Equal(20.25, main.CustomCanvasTexts[0].ItemTop);
        }

        [Fact]
        public void EnvelopeVersion2_SavedAndReadBack_KeepsHeaderAndDiagram()
        {
            var parser = SerializationFactory.CreateLogicDiagramEnvelopeParser();
            var envelope = new Envelope("3", "2", "1", "1234567", ProductType.Truck, Diagram("Main", true), "<cfg/>");
            XElement xml = parser.SerializeLogicDiagramEnvelope(envelope);

            var read = parser.DeserializeLogicDiagramEnvelope(xml);

            // This parser writes envelope version 2. The header fields are compared as one tuple,
            // and writing the result again must reproduce the first XML.
            Assert.Equal("2", xml.Element("LogicDiagramEnvelopeVersion").Value);
            Assert.Equal(("3", "2", "1", "1234567", ProductType.Truck, "<cfg/>"),
                (read.MajorApplicationVersion, read.MinorApplicatonVersion, read.RevisionApplicationVersion, read.CompleteNumber, read.ProductType, read.SignalConfigurations));
            Assert.Equal("Main description", read.LogicDiagram.Description);
            Assert.Equal(7, ((ISFunctionObject)read.LogicDiagram.Items[3]).Identifer);
            Assert.Equal("A1", read.LogicDiagram.CustomCanvasTexts[0].ItemID);
            Assert.True(XNode.DeepEquals(xml, parser.SerializeLogicDiagramEnvelope(read)));
        }

        [Fact]
        public void EnvelopeVersion1_SchemeWithoutHeader_IsReadWithDefaultHeader()
        {
            var parser = SerializationFactory.CreateLogicDiagramEnvelopeParser();
            var v2 = parser.SerializeLogicDiagramEnvelope(new Envelope("3", "2", "1", "1", ProductType.Truck, Diagram("Old", false), null));
            // The Scheme element of a version 2 envelope serves as a version 1 file: the diagram
            // without the envelope header.
            XElement v1 = v2.Element("Scheme");
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("sv-SE"); // decimal comma: the file's invariant numbers must still parse
            var read = parser.DeserializeLogicDiagramEnvelope(v1);
            CultureInfo.CurrentCulture = culture;

            // The missing header is replaced by version 1, 0, 0, complete number 0 and
            // ProductType.None.
            Assert.Equal(("1", "0", "0", "0", ProductType.None), (read.MajorApplicationVersion, read.MinorApplicatonVersion, read.RevisionApplicationVersion, read.CompleteNumber, read.ProductType));
            Assert.Equal("Old", read.LogicDiagram.Name);
            Assert.Equal(new[] { "I1", "A1", "O1" }, read.LogicDiagram.Items.Select(i => i.ID));
            Assert.Equal("I1.o", read.LogicDiagram.Items[0].OutputConnectors.Single().ID);
            Assert.Equal(2, read.LogicDiagram.Connections.Count);
            // 5.5 and 20.25 must be read correctly while the current culture is sv-SE, which uses
            // a decimal comma.
            Assert.Equal((5.5, 20.25), (read.LogicDiagram.CustomCanvasTexts[0].Left, read.LogicDiagram.CustomCanvasTexts[0].ItemTop));
        }

        [Theory]
        [InlineData("project")]
        [InlineData("envelope")]
        [InlineData("scheme")]
        public void CustomTextWithoutItemPosition_IsReadWithZeroPosition(string kind)
        {
            var projectParser = SerializationFactory.CreateProjectParser();
            var envelopeParser = SerializationFactory.CreateLogicDiagramEnvelopeParser();
            XElement xml = kind == "project" ? projectParser.SerializeProject(SampleProject())
                : envelopeParser.SerializeLogicDiagramEnvelope(new Envelope("3", "2", "1", "1", ProductType.Truck, Diagram("Main", false), null));
            if (kind == "scheme")
                xml = xml.Element("Scheme");
            // Descendants reaches every level, including the diagram nested in a function object.
            xml.Descendants().Where(e => e.Name == "ItemLeft" || e.Name == "ItemTop").Remove();

            ISCustomCanvasText text = kind == "project" ? projectParser.DeserializeProject(xml).LogicDiagrams[0].CustomCanvasTexts[0]
                : envelopeParser.DeserializeLogicDiagramEnvelope(xml).LogicDiagram.CustomCanvasTexts[0];

            Assert.Equal(("A1", 5.5, 0d, 0d), (text.ItemID, text.Left, text.ItemLeft, text.ItemTop));
        }

        [Theory]
        [InlineData("project", "<Project><MajorVersion>1</MajorVersion></Project>", "Failed to deserialize project")]
        [InlineData("project", "<Project><ProjectFileVersion>9</ProjectFileVersion></Project>", "Unsupported project version")]
        [InlineData("envelope", "<LogicDiagramEnvelope><LogicDiagramEnvelopeVersion>2</LogicDiagramEnvelopeVersion></LogicDiagramEnvelope>", "Failed to deserialize logic diagram envelope")]
        [InlineData("envelope", "<LogicDiagramEnvelope><LogicDiagramEnvelopeVersion>3</LogicDiagramEnvelopeVersion></LogicDiagramEnvelope>", "Unsupported project version: 3")]
        public void BrokenFile_IsLoggedAndGivesNull(string kind, string xml, string logged)
        {
            // A new folder for each run means the log file holds only this test's messages.
            string log = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "serialize.log");
            var target = LogHandlerFactory.CreateFileLogTarget(LogType.Application, log);
            // Registered with the common handler so the parser's log messages reach the file.
            LogHandlerFactory.CommonLogHandler.RegisterLogTarget(target);
            try
            {
                object read = kind == "project"
                    ? SerializationFactory.CreateProjectParser().DeserializeProject(XElement.Parse(xml))
                    : SerializationFactory.CreateLogicDiagramEnvelopeParser().DeserializeLogicDiagramEnvelope(XElement.Parse(xml));
                Assert.Null(read);
            }
            finally
            {
                LogHandlerFactory.CommonLogHandler.DeregisterLogTarget(target);
                target.Close();
            }
            // The file is read only after the target has been deregistered and closed.
            Assert.Contains(logged, File.ReadAllText(log));
        }
    }
}
