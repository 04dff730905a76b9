/*
 * Builds one saved diagram by hand, extracts its internal variable and adds it to an offline BCI3
 * database. It then merges the same extraction again to see the clash resolved by renaming.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic;
using Obvavia;
using Xunit;

namespace RALSAVIA.Logic.Tests
{
    // Internal variables read from saved diagrams: on open they keep their saved signal names, on merge they get new ones.
    public class InternalVariableTests
    {
        [Fact]
        public void OpenedVariableKeepsItsSignalNameAndAMergedOneIsRenamed()
        {
            // One empty list serves as every item's connector lists, because the items are never
            // wired.
            var connectors = new List<ISConnector>();
            var diagrams = new List<ISLogicDiagram>
            {
                new LogicDiagram("S1", "S1", true, false, "", new List<ISItem>
                {
                    new Input(ItemType.INTERNAL_GET_SIGNAL, 0, 0, "GenericDigitalSignal3", "u1", null, connectors, connectors, "Pump"),
                    new Output(ItemType.INTERNAL_SET_SIGNAL, 0, 0, "GenericDigitalSignal3", "u2", null, connectors, connectors, "Pump")
                }, new List<ISConnection>(), new List<ISCustomCanvasText>())
            };
            var database = new LanguageManagerFactory().CreateOfflineInstance("BCI3", "1.0.0.0").Database;

            // The get and set items share the signal GenericDigitalSignal3 and the name Pump, and
            // extraction yields a single variable for them.
            var opened = new InternalVariableExtractor().ExtractInternalVariables(diagrams).Single();
            database.AddInternalVariable(opened);
            // The saved signal name and presentation name are kept, and Cid is 61954.
            Assert.Equal(("Pump", "GenericDigitalSignal3", (ushort?)61954), (opened.PresentationName, opened.SignalName, opened.Cid));

            // Merging the same diagrams again clashes with the variable just added. The merged
            // copy therefore gets GenericDigitalSignal1, and renames maps the old signal name to
            // the new one.
            var renames = database.MergeInternalVariableDatabase(new InternalVariableExtractor().ExtractInternalVariables(diagrams));
            Assert.Equal("GenericDigitalSignal1", renames["GenericDigitalSignal3"]);
            // The presentation name gets a 1 suffix as well.
            Assert.Equal("Pump1", database.InternalVariables.Single(v => v.SignalName == "GenericDigitalSignal1").PresentationName);
        }
    }
}
