/*
 * Integration tests that run the resource manager and the resource framework against the data set
 * under the relative folder data/RALSAVIA. Before each test, the constructor points the
 * framework's static Factory.Properties at that data set and sets XDG_CONFIG_HOME to a temporary
 * folder, so settings written by a test go there. The tests look up products, generations, ECUs,
 * protocols, IOs, function objects, locales and unit systems. They also register, evaluate and
 * remove stored conditions through the global condition factory, and check what unknown
 * identifiers return. The last test builds a temporary data root to show that a missing file stops
 * the manager and that an increment folder adds entries.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Linq;
using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;
using Ixrano.RALSAVIA.Infrastructure.Resource.IO;
using Ixrano.RALSAVIA.Resource;
using Ixrano.RALSAVIA.Resource.Properties;
using Ixrano.Taldanex.ConditionFramework;
using Ixrano.Taldanex.Infrastructure.Conditions;
using Ixrano.Taldanex.ResourceFramework;
using ResourceFramework;
using Xunit;

namespace Ixrano.RALSAVIA.Resource.Tests
{
    /// <summary>
    /// Data source settings for the framework. DataSource names the subfolder that holds the data
    /// files and DataSourceRootPath the folder above it. DataIncrementRootPaths stays null unless a
    /// test gives extra roots, whose entries are merged into the base data.
    /// </summary>
    internal class DataSourceProperties : IResourceFrameworkConfigurationProperties
    {
        public string DataSource { get; set; } = "RALSAVIA";
        public string DataSourceRootPath { get; set; } = "data";
        public List<string> DataIncrementRootPaths { get; set; }
    }

    /// <summary>
    /// Test double that acts both as the supplier and as the variable it hands out. GetVariable
    /// remembers the requested name and returns this instance only when the dictionary holds that
    /// name, and null otherwise. GetValue reads the value of the name requested last, so it must be
    /// called before the next lookup. The type argument is ignored.
    /// </summary>
    internal class Variables : IVariableSupplier, IVariable
    {
        private readonly Dictionary<string, string> _values;
        private string _name;

        public Variables(Dictionary<string, string> values) => _values = values;

        public IVariable GetVariable(string type, string name)
        {
            _name = name;
            return _values.ContainsKey(name) ? this : null;
        }

        public string GetValue() => _values[_name];
    }

    /// <summary>
    /// Jobs of the resource component on the shipped data set. One class: the tests share the
    /// framework's static properties, the condition factory and the settings file.
    /// </summary>
    public class ResourceTests
    {
        /// <summary>
        /// Static, so every test of this class writes to one settings folder during a run, while
        /// the Guid keeps separate runs apart.
        /// </summary>
        private static readonly string SettingsHome = Path.Combine(Path.GetTempPath(), "h9res" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// xUnit creates a new instance for each test, so each test starts with the shipped data
        /// set. This matters because the missing-file test replaces Factory.Properties with a
        /// temporary root.
        /// </summary>
        public ResourceTests()
        {
            // The unit system test checks that Settings.FilePath lies inside this folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", SettingsHome);
            Factory.Properties = new DataSourceProperties();
        }

        [Fact]
        public void ProductsGenerationsIntroductionTimesAndFpcs()
        {
            var manager = ResourceFactory.ResourceManager;
            var generations = manager.GetVehicleGenerations();
            Assert.Equal(new[] { "G1", "G2" }, generations.Select(g => g.Name));
            // A generation refers to its product by name, and the product record supplies the FPC
            // execution.
            Assert.Equal("Truck", manager.GetProduct(generations[0].Product).FpcExecution);

            var times = manager.GetIntroductionTimes(generations[0].IntroductionTimeList);
            // Introduction times come back in the order of their SOP values.
            Assert.Equal(new uint[] { 200501, 201001 }, times.Select(t => t.Sop));
            Assert.Equal("2000001", times[1].EcuReference);
            // Each required FPC is a family and execution pair, joined here as family:execution so
            // the list can be compared in one step.
            Assert.Equal(new[] { "123:A", "124:B" }, times[1].RequiredFpcs.Select(f => f.FpcFamily + ":" + f.FpcExecution));
            // An introduction time without required FPCs gives an empty list, not null.
            Assert.Empty(manager.GetIntroductionTimes("G2IntroductionTimes")[0].RequiredFpcs);
        }

        [Fact]
        public void EcuByIdAndIdenticalEcuFallsBackToMaster()
        {
            var manager = new ResourceManager();
            Assert.Equal("BCI3Protocol", manager.GetEcu("2500001").RalsaviaEcuProtocol);

            // 2000002 is an identical ECU. GetEcu returns the record of its master, so
            // CompleteNumber reads 2000001, and GetMasterCompleteNumber reports the same master. A
            // master ECU such as 1500001 is reported as its own master.
            var identical = manager.GetEcu("2000002");
            Assert.Equal("2000001", identical.CompleteNumber);
            Assert.True(manager.GetMasterCompleteNumber("2000002", out var master));
            Assert.Equal("2000001", master);
            Assert.True(manager.GetMasterCompleteNumber("1500001", out master));
            Assert.Equal("1500001", master);

            var bci1 = manager.GetEcuProtocol(manager.GetEcu("1500001").RalsaviaEcuProtocol);
            Assert.Equal("BCI1", bci1.SystemExecution);
            // BCI1 has no DTC list, which reads as null, while its missing switch specification
            // reads as an empty string. The unknown-ids test relies on this null list.
            Assert.Null(bci1.DtcList);
            Assert.Equal(string.Empty, bci1.SwitchSpecification);
            Assert.Equal("SwitchTree", manager.GetEcuProtocol("BCI3Protocol").SwitchSpecification);
        }

        /// <summary>
        /// The BCI1 ECU has three IOs and the two later generations have four. Only the four-IO
        /// protocols have MasterAnalogueIn1, so that check is skipped for BCI1.
        /// </summary>
        [Theory]
        [InlineData("1500001", 3)]
        [InlineData("2000001", 4)]
        [InlineData("2500001", 4)]
        public void IosOfEachBciGeneration(string completeNumber, int count)
        {
            var manager = new ResourceManager();
            var protocol = manager.GetEcuProtocol(manager.GetEcu(completeNumber).RalsaviaEcuProtocol);

            var ios = manager.GetAllIos(protocol.IoList);
            Assert.Equal(count, ios.Count);
            // Single throws if the name is missing or repeated, so this also checks that the name
            // is unique.
            var output = ios.Single(i => i.Name == "BWE-MasterOut1");
            Assert.Equal("BWE-MasterOut1", output.ScommId);
            // The control service has a time limit of 30 and can be adjusted while active, while
            // the read service has no time limit.
            var control = output.IoServices.Single(s => s.CommandType == CommandType.ControlIO);
            Assert.True(control.HasTimeLimit && control.AdjustableWhenActivated);
            Assert.Equal(30, control.TimeLimit);
            Assert.False(output.IoServices.Single(s => s.CommandType == CommandType.ReadIO).HasTimeLimit);

            var ralsaviaIos = manager.GetRalsaviaIos(protocol.RalsaviaIoList);
            Assert.Equal(count, ralsaviaIos.Count);
            // Each RALSAVIA IO must refer by name to an IO of the same protocol.
            Assert.All(ralsaviaIos, r => Assert.Contains(ios, i => i.Name == r.IoRef));
            Assert.Equal(new[] { "WorkLight", "Beacon" }, ralsaviaIos.Single(r => r.Name == "MasterOut1").UserFunctionsRefs);
            Assert.Equal("HasExpansionUnitA", ralsaviaIos.Single(r => r.Name == "MasterIn2").ProductVariantCondition);
            if (count == 4)
                Assert.Equal(new[] { "Millivolt" }, ralsaviaIos.Single(r => r.Name == "MasterAnalogueIn1").DisplayUnits.Select(u => u.Name));
        }

        [Fact]
        public void FunctionObjectsOperatorsDtcsLocalesUserFunctionsTreesAndErrorCodes()
        {
            var manager = new ResourceManager();
            Assert.Equal(new[] { "WorkLight", "Beacon" }, manager.GetFunctionObjects().Select(f => f.Name));
            var workLight = manager.GetFunctionObject("WorkLight");
            // The WorkLight diagram holds one AND operator, IO items for MasterIn1 and MasterOut1,
            // and four connections.
            Assert.Equal("AND", workLight.Items.OfType<IOperatorItem>().Single().OperatorRef);
            Assert.Equal(new[] { "MasterIn1", "MasterOut1" }, workLight.Items.OfType<IIoItem>().Select(i => i.RalsaviaIoRef));
            Assert.Equal(4, workLight.Connections.Count);
            Assert.Equal("F1001", manager.GetFunctionInterface(workLight.FunctionInterfaceRef).Fid);
            // The ushort cast selects the overload that looks up a function object by number
            // instead of by name.
            Assert.Equal("Beacon", manager.GetFunctionObject((ushort)2).Name);

            var operators = manager.GetOperatorList("BCI1Operators");
            Assert.Equal(new[] { "AND", "OR", "NOT", "BRANCH" }, operators.Select(o => o.Name));
            Assert.All(operators, o => Assert.Equal("Logical operators", o.Description));
            // The BCI3 list contains an operator that the BCI1 list does not, under group Logic.
            Assert.Contains(manager.GetOperatorList("BCI3Operators"), o => o.Name == "PERSISTENTPUSHBUTTONTOGGLE" && o.GroupName == "Logic");

            Assert.Equal(new uint[] { 0xA10012, 0xB20001, 0xB20002 }, manager.GetDtcList("BCI3FreezeFrames").Select(d => d.Id));
            Assert.Equal(new[] { "en-GB", "sv-SE", "de-DE" }, manager.GetLocales().Select(l => l.Name));
            Assert.Equal("Lights the work area.", manager.GetUserFunction("WorkLight").Purpose);
            // An unset explanation reads as null, not as an empty string.
            Assert.Null(manager.GetUserFunction("Beacon").Explanation);

            var tree = manager.GetTreeNodeStructure("MasterTree");
            Assert.Equal("Functions", tree.Children.Single().Name);
            // The root has one child folder holding two entries, and one entry of its own.
            Assert.Equal(2, tree.Children[0].Contents.Count);
            Assert.Single(tree.Contents);
            // The general error codes have identifiers 1 to 42 in order.
            Assert.Equal(Enumerable.Range(1, 42).Select(i => i.ToString()), manager.GetErrorCodes("GeneralErrorCodes").Select(e => e.Identifier));
            Assert.Equal("ExpansionATree", manager.GetExpansionUnitProtocol("ExpansionUnits").ExpansionUnits[0].Executions[0].TreeNodeSpecificationReference);

            // Unit systems are keyed by name, and so are the units within each system.
            var millivolt = manager.GetUnitSystems()["RALSAVIA-SI"].Units["Millivolt"];
            Assert.Equal(1000, millivolt.FactorDenominator);
            Assert.Equal(-3, millivolt.PhysicalQuantity.TimeExponent);
        }

        [Fact]
        public void DefaultUnitSystemIsSavedAndReadBackAfterRestart()
        {
            var manager = new ResourceManager();
            // Setting the property writes the settings file at once. The next lines check the
            // file, then read the value back through a new Settings and a new ResourceManager, as
            // happens after a restart.
            manager.StandardtUnitSystem = "RALSAVIA-Imperial";

            Assert.True(File.Exists(Settings.FilePath));
            Assert.StartsWith(SettingsHome, Settings.FilePath);
            Assert.Equal("RALSAVIA-Imperial", new Settings().DefaultUnitSystem);
            Assert.Equal("RALSAVIA-Imperial", new ResourceManager().StandardtUnitSystem);
            // Puts the SI system back so the imperial choice does not remain in the settings file
            // that this run's tests share.
            manager.StandardtUnitSystem = "RALSAVIA-SI";
        }

        [Fact]
        public void StoredConditionsAreRegisteredEvaluatedAndUnregistered()
        {
            var manager = new ResourceManager();
            var fpc = new Variables(new Dictionary<string, string> { { "FPC123", "A" } });
            var vehicle = new Variables(new Dictionary<string, string> { { "Axles", "3" }, { "Trailer", "false" } });
            // Conditions are resolved against suppliers by type name, so the FPC and Vehicle
            // suppliers must be registered before the stored conditions are evaluated.
            ConditionFactory.Instance.RegisterVariableSupplier("FPC", fpc);
            ConditionFactory.Instance.RegisterVariableSupplier("Vehicle", vehicle);
            try
            {
                manager.RegisterStoredConditions();
                Assert.True(ConditionFactory.Instance.GetGlobalCondition("ProductVariantCondition", "HasExpansionUnitA").Evaluate());
                Assert.True(ConditionFactory.Instance.GetGlobalCondition("ProductVariantCondition", "HasTwoAxlesAndNoTrailer").Evaluate());
                // Replaces the Vehicle supplier with one whose Trailer value has changed. The
                // condition object already fetched still gives its cached result until the cache
                // time has passed.
                ConditionFactory.Instance.UnregisterVariableSupplier("Vehicle");
                ConditionFactory.Instance.RegisterVariableSupplier("Vehicle", new Variables(new Dictionary<string, string> { { "Axles", "3" }, { "Trailer", "true" } }));
                var stored = ConditionFactory.Instance.GetGlobalCondition("ProductVariantCondition", "HasTwoAxlesAndNoTrailer");
                Assert.True(stored.Evaluate()); // still the value cached for 100 ms
                // Waiting longer than the 100 ms cache forces a new evaluation against the
                // replaced supplier, which now gives false.
                System.Threading.Thread.Sleep(150);
                Assert.False(stored.Evaluate());

                manager.UnregisterStoredConditions();
                // Once unregistered, the global lookup gives null instead of the old condition.
                Assert.Null(ConditionFactory.Instance.GetGlobalCondition("ProductVariantCondition", "HasExpansionUnitA"));
            }
            finally
            {
                // ConditionFactory.Instance is a process-wide singleton, so the suppliers are
                // removed even when an assertion fails.
                ConditionFactory.Instance.UnregisterVariableSupplier("FPC");
                ConditionFactory.Instance.UnregisterVariableSupplier("Vehicle");
            }
        }

        [Fact]
        public void UnknownIdsGiveNullEmptyOrTheCodesError()
        {
            var manager = new ResourceManager();
            // An unknown ECU throws DataException. The other lookups give null or an empty
            // collection, and GetMasterCompleteNumber returns false with master set to an empty
            // string.
            Assert.Throws<System.Data.DataException>(() => manager.GetEcu("9999999"));
            Assert.False(manager.GetMasterCompleteNumber("9999999", out var master));
            Assert.Equal(string.Empty, master);
            Assert.Null(manager.GetProduct("Bus"));
            Assert.Null(manager.GetIntroductionTimes("None"));
            Assert.Null(manager.GetEcuProtocol("None"));
            Assert.Null(manager.GetFunctionObject("None"));
            Assert.Null(manager.GetFunctionObject((ushort)999));
            Assert.Null(manager.GetFunctionInterface("None"));
            Assert.Null(manager.GetUserFunction("None"));
            Assert.Empty(manager.GetRalsaviaIos("None"));
            Assert.Empty(manager.GetAllIos("None"));
            Assert.Empty(manager.GetOperatorList("None"));
            // BCI1's DtcList is null, and GetDtcList gives an empty list for it.
            Assert.Empty(manager.GetDtcList(manager.GetEcuProtocol("BCI1Protocol").DtcList));
            Assert.Empty(manager.GetErrorCodes("None"));
        }

        [Fact]
        public void ResourceFrameworkServesTheDataSetAsPlcTrees()
        {
            // Creates a builder from the data file named ECU. An unknown name throws
            // FileNotFoundException when the builder is created, while an unknown plc type on an
            // existing builder only gives an empty result.
            var ecu = Factory.CreatePlcBuilderFromConfiguration("ECU");
            Assert.Equal(new[] { "1500001", "2000001", "2500001" }, ecu.GetPlcs("ECU").Select(e => e.GetAttribute("CompleteNumber").ToString()));
            // The fourth child of BCI2's IO list is an IO node. Its first child's MaxValue is read
            // as a number, and a ScommId attribute that is not set gives null.
            var io = ecu.GetPlc("TaldanexIOList", "BCI2").Children[3];
            Assert.Equal("IO", io.Type);
            Assert.Equal(32000, io.Children[0].GetAttribute("MaxValue").ToDouble());
            Assert.Null(io.GetAttribute("ScommId"));
            // Measurement_ selects another data file, and the first entry of its unit list has ID
            // 2.
            Assert.Equal(2, Factory.CreatePlcBuilderFromConfiguration("Measurement_").GetPlcs("RALSAVIAUnitList")[0].GetAttribute("ID").ToLong());
            Assert.Empty(ecu.GetPlcs("Unknown"));
            Assert.Throws<FileNotFoundException>(() => Factory.CreatePlcBuilderFromConfiguration("Unknown"));
        }

        [Fact]
        public void MissingDataFileStopsTheManagerAndAnIncrementReplacesNodes()
        {
            string root = Path.Combine(Path.GetTempPath(), "h9data" + Guid.NewGuid().ToString("N"));
            // Only Product.xml and ECU.xml are copied into the new root, so the manager finds no
            // Locale.xml.
            Directory.CreateDirectory(Path.Combine(root, "RALSAVIA"));
            foreach (var name in new[] { "Product.xml", "ECU.xml" })
                File.Copy(Path.Combine(AppContext.BaseDirectory, "data", "RALSAVIA", name), Path.Combine(root, "RALSAVIA", name));
            try
            {
                Factory.Properties = new DataSourceProperties { DataSourceRootPath = root };
                // Construction fails with ApplicationException, and the message names the Locale
                // database.
                var error = Assert.Throws<ApplicationException>(() => new ResourceManager());
                Assert.Equal("Could not load the Locale database!", error.Message);

                // The increment root holds only this Locale file.
                File.WriteAllText(Path.Combine(root, "RALSAVIA", "Locale.xml"),
                    "<Configuration><Locale Name=\"sv-SE\" NamePresentation=\"Swedish\"/><Locale Name=\"fi-FI\" NamePresentation=\"Suomi\"/></Configuration>");
                // New properties restore the default root data, so the shipped locales load first
                // and the increment is merged into them. sv-SE keeps its place and fi-FI is
                // appended, which gives four locales.
                Factory.Properties = new DataSourceProperties { DataIncrementRootPaths = new List<string> { root } };
                Assert.Equal(new[] { "English", "Swedish", "Deutsch", "Suomi" }, new ResourceManager().GetLocales().Select(l => l.NamePresentation));
            }
            finally
            {
                // Removes the temporary root and everything copied or written into it, even after
                // a failed assertion.
                Directory.Delete(root, true);
            }
        }
    }
}
