/*
 * Checks how a language manager's database reflects the ECU name, ECU language version, signal
 * identifier list and operator list given to the factory. It covers the BIC language version
 * chosen for each ECU version and which operators that version offers. It also covers how the
 * lists narrow the available inputs, outputs and operators, and which versions are refused or only
 * partly supported.
 */
using System;
using System.Linq;
using Obvavia;
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Xunit;

namespace Obvavia.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// Each row gives an ECU and version, the BIC language version expected, one operator that
        /// must be available and one that must not.
        /// </summary>
        [Theory]
        [InlineData("BCI1", "1.0.0.0", "1.0.0.0", "Branch", "Toggle")]
        [InlineData("BCI2", "1.1.0.0", "1.2.0.0", "OnDelayTimer", "PersistentToggle")]
        [InlineData("BCI2", "1.3.0.0", "1.4.0.0", "BooleanSwitch", "PersistentPushButtonToggle")]
        [InlineData("BCI3", "1.0.0.0", "1.5.0.0", "PersistentPushButtonToggle", "Toggle")]
        public void EcuDatabaseListsItsItemsAndTheOperatorsOfItsLanguageVersion(string ecu, string version, string bicVersion, string present, string absent)
        {
            // The third argument is the ECU's signal identifier list, which narrows the available
            // inputs and outputs checked below.
            var database = new LanguageManagerFactory().CreateInstance(ecu, version, "0xF4EF, 0xF4C7").Database;

            // The BIC language version is derived from the ECU version and need not equal it.
            Assert.Equal(bicVersion, database.BicLanguageVersion);
            Assert.Equal(VersionStatus.FullSupport, database.EcuLanguageVersionStatus);
            Assert.NotEmpty(database.GetAllInputs());
            Assert.NotEmpty(database.GetAllOutputs());
            // Availability depends on the BIC language version, not the ECU version, so one
            // operator can appear under one row and be missing under another.
            var operators = database.GetAvailableOperatorsInBicLanguageVersion().Select(o => o.Name).ToList();
            Assert.Contains(present, operators);
            Assert.DoesNotContain(absent, operators);
            // Only the items of the ECU's signal identifiers (EG1PTOEngaged, ActivateEG1PTO) are available.
            Assert.Equal("BWE-EG1PTOEngaged", database.GetAvailableInputs().Single().Name);
            Assert.Equal("BWE-ActivateEG1PTO", database.GetAvailableOutputs().Single().Name);
        }

        [Fact]
        public void OperatorListOfTheEcuLimitsTheAvailableOperators()
        {
            // The fourth argument restricts the available operators to those named, here only And
            // and Not. The empty third argument is accepted.
            var lm = new LanguageManagerFactory().CreateInstance("BCI2", "1.3.0.0", "", "And, Not");
            Assert.Equal(new[] { "And", "Not" }, lm.Database.GetAvailableOperators().Select(o => o.Name).OrderBy(n => n));
        }

        [Fact]
        public void UnknownEcuWrongVersionAndUnsupportedVersionAreRefused()
        {
            var factory = new LanguageManagerFactory();
            // An unknown ECU name, a version with only two parts and a signal list not in the form
            // used above are each refused with BicLanguageManagerException.
            Assert.Throws<BicLanguageManagerException>(() => factory.CreateOfflineInstance("BCI9", "1.0.0.0"));
            Assert.Throws<BicLanguageManagerException>(() => factory.CreateOfflineInstance("BCI2", "1.0"));
            Assert.Throws<BicLanguageManagerException>(() => factory.CreateInstance("BCI2", "1.0.0.0", "12345"));

            // An unsupported version still gives a manager and database, but its status is
            // NoSupport and compiling throws NoCompilerSupportException.
            var lm = factory.CreateOfflineInstance("BCI2", "2.0.0.0");
            Assert.Equal(VersionStatus.NoSupport, lm.Database.EcuLanguageVersionStatus);
            Assert.Throws<NoCompilerSupportException>(() => lm.CompileBic());
            Assert.Equal(VersionStatus.UnsupportedFeatures, factory.CreateOfflineInstance("BCI2", "1.4.0.0").Database.EcuLanguageVersionStatus);
        }
    }
}
