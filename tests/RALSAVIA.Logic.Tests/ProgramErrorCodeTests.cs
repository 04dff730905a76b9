/*
 * Checks that a program-level error raised by VerifyBic is translated by Project into the
 * presentation name held in the resource data.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrano.Message;
using Ixrano.RALSAVIA.Logic;
using Ixrano.SignalConfiguration;
using Ixrano.Taldanex.ResourceFramework;
using Obvavia;
using Xunit;

namespace RALSAVIA.Logic.Tests
{
    public class ProgramErrorCodeTests
    {
        // Errors of the program as a whole that are common to all BCIs are in the general list too.
        [Fact]
        public void CommonProgramErrorGetsItsErrorCodeOfTheGeneralList()
        {
            Factory.Properties = new DataSourceProperties();
            var languageManager = new LanguageManagerFactory().CreateOfflineInstance("BCI3", "1.0.0.0");
            // 25 output configurations, each with one Boolean parameter and a distinct PGN;
            // VerifyTests shows that 24 still verify.
            for (var i = 0; i < 25; i++)
            {
                var lamp = new ParameterValue("Lamp", new Scaling(DataType.Boolean, DataType.Boolean), new StandardLength(1), new Position(0, 0));
                languageManager.Database.AddSignalConfiguration(new OutputCanSignalConfiguration($"Out{i}", new MessageDefinition(new List<Parameter> { lamp }), 0xFF00u + (uint)i, 100));
            }

            Assert.False(languageManager.VerifyBic());
            // Single requires exactly one program error; Project.Instance then looks up its
            // presentation name.
            Assert.Equal("Too many signal configurations", Project.Instance.GetErrorCode(languageManager.Bic.Errors.Single()).NamePresentation);
        }
    }
}
