using System.Linq;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic.Configuration;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Resource;
using Ixrano.Taldanex.ResourceFramework;
using Obvavia;
using Xunit;

namespace RALSAVIA.Logic.Tests
{
    public class SwitchFunctionObjectTests
    {
        // A function object with a function interface in the data set is a switch in the toolbox and
        // carries the interface's FIDs; the BCI3 persistent operators get their data set texts.
        [Fact]
        public void FunctionObjectWithAnInterfaceIsASwitchItem()
        {
            Factory.Properties = new DataSourceProperties();
            var resources = ResourceFactory.ResourceManager;
            var package = new ConfigurationPackage(resources, "2500001");
            var languageManager = new LanguageManagerFactory().CreateOfflineInstance(package.EcuProtocol.SystemExecution, package.EcuProtocol.LanguageVersion);
            var items = new ItemManager(languageManager, package, resources.GetFunctionObjects(), resources.GetFunctionInterface);

            var workLight = Assert.IsType<ToolBoxItemIxranoDefinedSwitchFunctionObject>(items.FunctionObjects.Single(f => f.FunctionObject.Name == "WorkLight"));
            Assert.Equal(ItemType.FUNCTION_OBJECT_IXRANO_DEFINED_SWITCH, workLight.ItemType);
            Assert.Equal(("F1001", "1001", "WorkLightImage"), (workLight.FunctionInterface.Fid, workLight.FunctionInterface.LowerFid, workLight.FunctionInterface.ImageId));
            Assert.IsType<ToolBoxItemIxranoDefinedFunctionObject>(items.FunctionObjects.Single(f => f.FunctionObject.Name == "Beacon"));
            Assert.All(new[] { "PersistentToggle", "PersistentSetReset", "PersistentPushButtonToggle", "PersistentSampleAndHold" },
                name => Assert.NotNull(items.OperatorManager.GetOperator(name).Description));
        }
    }
}
