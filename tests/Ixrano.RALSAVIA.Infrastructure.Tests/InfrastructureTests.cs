/*
 * Unit tests for three parts of the infrastructure library: how each item type reports its
 * direction and whether it is a physical pin, how the persistent item types map to and from their
 * base types, and where the library folders sit under the user's Documents folder.
 */
using System;
using System.IO;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Configuration;
using Xunit;

namespace Ixrano.RALSAVIA.Infrastructure.Tests
{
    public class ItemTypeResolverTests
    {
        /// <summary>
        /// Each row gives the expected results of IsInput, IsOutput, IsInputPin and IsOutputPin. A
        /// pin type also counts as an input or an output. Software and internal signals have a
        /// direction but are not pins, and AND or a function object gives false for all four.
        /// </summary>
        [Theory]
        [InlineData(ItemType.DIGITAL_INPUT, true, false, true, false)]
        [InlineData(ItemType.VALUE_INFO_SIGNAL, true, false, false, false)]
        [InlineData(ItemType.INTERNAL_GET_SIGNAL, true, false, false, false)]
        [InlineData(ItemType.DIGITAL_OR_ANALOG_OUTPUT, false, true, false, true)]
        [InlineData(ItemType.VALUE_SOFTWARE_OUTPUT, false, true, false, false)]
        [InlineData(ItemType.INTERNAL_SET_SIGNAL, false, true, false, false)]
        [InlineData(ItemType.AND, false, false, false, false)]
        [InlineData(ItemType.FUNCTION_OBJECT_IXRANO_DEFINED, false, false, false, false)]
        public void Direction_and_pin(ItemType type, bool input, bool output, bool inputPin, bool outputPin)
        {
            Assert.Equal(input, type.IsInput());
            Assert.Equal(output, type.IsOutput());
            Assert.Equal(inputPin, type.IsInputPin());
            Assert.Equal(outputPin, type.IsOutputPin());
        }
    }

    public class ItemTypeMethodsTests
    {
        [Theory]
        [InlineData(ItemType.TOGGLE, ItemType.TOGGLEWITHPERSISTENT)]
        [InlineData(ItemType.SETRESET, ItemType.SETRESETWITHPERSISTENT)]
        [InlineData(ItemType.PUSHBUTTON, ItemType.PUSHBUTTONWITHPERSISTENT)]
        public void Upgrade_and_base_are_inverse(ItemType baseType, ItemType persistent)
        {
            // The mapping works in both directions, and GetBaseItemType returns a type that is
            // already a base type unchanged.
            Assert.Equal(persistent, ItemTypeMethods.UpgradeItemType(baseType));
            Assert.Equal(baseType, ItemTypeMethods.GetBaseItemType(persistent));
            Assert.Equal(baseType, ItemTypeMethods.GetBaseItemType(baseType));
        }

        [Fact]
        public void Types_without_persistent_variant_stay_unchanged()
        {
            // These two types have no mapping in the direction asked, so each call returns its
            // argument unchanged.
            Assert.Equal(ItemType.SAMPLEANDHOLDWITHPERSISTENT, ItemTypeMethods.GetBaseItemType(ItemType.SAMPLEANDHOLDWITHPERSISTENT));
            Assert.Equal(ItemType.TIMER, ItemTypeMethods.UpgradeItemType(ItemType.TIMER));
        }
    }

    public class CommonPathsAndConfigurationTests
    {
        [Fact]
        public void Library_paths_lie_in_the_users_documents()
        {
            string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // The expected value joins the two folder names with a literal backslash, so only this
            // path is compared exactly; the other two are checked by their last folder name alone.
            Assert.Equal(Path.Combine(personal, "RALSAVIA\\MyProjectFiles"), CommonPaths.ProjectFilesPath);
            Assert.EndsWith("MyLogicDiagramFiles", CommonPaths.LogicDiagramLibraryPath);
            Assert.EndsWith("MySignalDefinitionsFiles", CommonPaths.SignalDefinitionsLibraryPath);
        }
    }
}
