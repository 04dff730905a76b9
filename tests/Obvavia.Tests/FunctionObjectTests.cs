using System.Linq;
using Obvavia;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Obvavia.Operations;
using Xunit;

namespace Obvavia.Tests
{
    public class FunctionObjectTests
    {
        /// <summary>EG1PTOEngaged -> [function object: Not] -> ActivateEG1PTO.</summary>
        private static (ILanguageManager lm, Obvavia.LanguageModel.ISchema schema, IFunctionObject fo, IItem input, IItem not) Build()
        {
            var lm = TestSchemas.Manager("BCI3");
            var schema = lm.Bic.CreateAndAddSchema();
            var fo = schema.CreateAndAddFunctionObject(FunctionObjectType.UserDefined, 7);
            // Each added outer connector gives the inner schema one internal connector, which
            // Single picks up below.
            var foIn = fo.AddInputConnector();
            var foOut = fo.AddOutputConnector();
            var input = schema.Input(lm, "BWE-EG1PTOEngaged");
            schema.Connect(input.OutputConnectors[0], foIn);
            schema.Connect(foOut, schema.Output(lm, "BWE-ActivateEG1PTO").InputConnectors[0]);
            // The inner schema is cast to the language-model ISchema so the same Operator and
            // Connect helpers work inside it.
            var inner = (Obvavia.LanguageModel.ISchema)fo.Schema;
            var not = inner.Operator(lm, "Not");
            inner.Connect(inner.SchemaInternalInputConnectors.Single(), not.InputConnectors[0]);
            inner.Connect(not.OutputConnectors[0], inner.SchemaInternalOutputConnectors.Single());
            return (lm, schema, fo, input, not);
        }

        [Fact]
        public void ConnectorChainAndEndpointsLeadThroughTheFunctionObject()
        {
            var (_, schema, fo, input, not) = Build();
            var connection = (Connection)input.OutputConnectors[0].ConnectedTo;

            var chain = ConnectorChainDepicter.DepictConnectorChain(connection);
            // The chain runs from the source's output through the function object's outer input
            // and its opposite inner connector to Not's input.
            Assert.Equal(new IConnector[] { input.OutputConnectors[0], fo.InputConnectors[0], fo.InputConnectors[0].OppositeConnector, not.InputConnectors[0] }, chain.ChainOfConnectors);
            Assert.True(chain.HasSourceItem && chain.HasDestinationItem);
            // The function object's connectors take the Digital signal type from what they are
            // connected to.
            Assert.Equal(SignalType.Digital, fo.InputConnectors[0].SignalType);
            Assert.Equal(SignalType.Digital, fo.InputConnectors[0].OppositeConnector.SignalType);

            // Resolving the endpoint skips the function object boundary in both directions. The
            // outer connection leads to Not's input, and the inner connection leads back to the
            // schema input.
            Assert.Same(not.InputConnectors[0], ConnectionEndpointResolver.FindDestinationEndpointConnector(connection));
            var innerConnection = (Connection)not.InputConnectors[0].ConnectedTo;
            Assert.Same(input.OutputConnectors[0], ConnectionEndpointResolver.FindSourceEndpointConnector(innerConnection));
        }

        [Fact]
        public void SchemaWithFunctionObjectRoundTrips()
        {
            var (lm, schema, _, _, _) = Build();
            Assert.True(lm.VerifyBic());
            var other = TestSchemas.Manager("BCI3");
            other.DecompileBicProgram(new BicProgramFactory().CreateInstance(lm.CompileBic().CompleteBicProgram));
            var decompiled = other.Bic.Schemas.Single();
            // Describe shows the function object as FO[...] around its inner schema.
            Assert.Equal("BWE-ActivateEG1PTO(FO[Not(in(BWE-EG1PTOEngaged))])", TestSchemas.Describe(decompiled));
            Assert.Equal(TestSchemas.Describe(schema), TestSchemas.Describe(decompiled));
            Assert.Equal((FunctionObjectType.UserDefined, (ushort)7), (decompiled.FunctionObjects.Single().Type, decompiled.FunctionObjects.Single().Identifier));
        }
    }
}
