using System.Collections.Generic;
using System.Linq;
using Obvavia;
using Obvavia.Errors;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.Configuration;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Resource;
using Ixrano.Taldanex.ResourceFramework;
using Xunit;

namespace RALSAVIA.Logic.Tests
{
    // The toolbox of a new project as ProjectConfigurationCreator builds it: the control unit's
    // resource data (ConfigurationPackage), the toolbox items (ItemManager) and the toolbox trees.
    // The configuration object itself also names its signal-configuration trees with texts of the
    // WPF resource dictionaries, so it is not built here.
    public class ToolBoxTests
    {
        [Fact]
        public void NewProjectToolboxHoldsTheControlUnitsSignalsOperatorsAndFunctionObjects()
        {
            Factory.Properties = new DataSourceProperties();
            var resources = ResourceFactory.ResourceManager;
            var package = new ConfigurationPackage(resources, "2500001");
            var languageManager = new LanguageManagerFactory().CreateOfflineInstance(package.EcuProtocol.SystemExecution, package.EcuProtocol.LanguageVersion);
            var items = new ItemManager(languageManager, package, resources.GetFunctionObjects(), resources.GetFunctionInterface);

            var database = languageManager.Database;
            Assert.Equal(database.GetAllInputs().Count() + database.GetAllOutputs().Count(), items.SignalManager.Signals.Count());
            var in1 = items.SignalManager.GetSignal("BWE-MasterDigitalInput1High");
            Assert.Equal("MasterIn1", in1.RalsaviaIo.Name);
            Assert.IsType<ToolBoxItemOutput>(items.SignalManager.GetSignal("BWE-MasterOut1"));
            Assert.NotNull(items.OperatorManager.GetOperator("And"));
            Assert.Equal(new[] { "WorkLight", "Beacon" }, items.FunctionObjects.Select(f => f.FunctionObject.Name));
            // A function object with a function interface is a switch carrying the interface's FIDs.
            var workLight = Assert.IsType<ToolBoxItemIxranoDefinedSwitchFunctionObject>(items.FunctionObjects[0]);
            Assert.Equal(ItemType.FUNCTION_OBJECT_IXRANO_DEFINED_SWITCH, workLight.ItemType);
            Assert.Equal(("F1001", "1001", "WorkLightImage"), (workLight.FunctionInterface.Fid, workLight.FunctionInterface.LowerFid, workLight.FunctionInterface.ImageId));
            Assert.IsNotType<ToolBoxItemIxranoDefinedSwitchFunctionObject>(items.FunctionObjects[1]);
            // The persistent operators get the texts of the data set.
            Assert.All(new[] { "PersistentToggle", "PersistentSetReset", "PersistentPushButtonToggle", "PersistentSampleAndHold" },
                name => Assert.NotNull(items.OperatorManager.GetOperator(name).Description));

            // The master tree: a group with the two function objects, then master input 1.
            var master = ProjectConfigurationCreator.BuildTree(package.MasterTreeSpecification, items);
            Assert.Equal("Master", master.Name);
            var functions = (HierArchicalCategory)master.Categories[0];
            Assert.Equal(new[] { "WorkLight", "Beacon" }, functions.Categories.Cast<ToolBoxItemIxranoDefinedFunctionObject>().Select(f => f.FunctionObject.Name));
            Assert.Same(in1, master.Categories[1]);
            Assert.Null(ProjectConfigurationCreator.BuildTree(null, items));
        }

        // Validation shows each language error with the error code of the resource data (general list).
        [Fact]
        public void LanguageErrorsGetTheirErrorCodeOfTheResourceData()
        {
            Factory.Properties = new DataSourceProperties();
            var languageManager = new LanguageManagerFactory().CreateOfflineInstance("BCI3", "1.0.0.0");
            var schema = languageManager.Bic.CreateAndAddSchema();
            var and = schema.CreateAndAddItem(languageManager.Database.GetAllOperators().First(o => o.Name == "And"));
            Assert.False(languageManager.VerifyBic());

            var error = ((IErrorInformation)and).Errors.First(e => e.ErrorCode == (uint)CommonBicLanguageErrorCodes.AllConnectorsAreNotConnected);
            Assert.Equal("Unconnected item", Project.Instance.GetErrorCode(error).NamePresentation);
            Assert.Null(Project.Instance.GetErrorCode(null));
        }
    }
}
