/*
 * Checks that compiling a schema whose And has only one input wired throws CompilationException
 * and leaves an unconnected-pin error on the And item itself.
 */
using System.Linq;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;
using Xunit;

namespace Obvavia.Tests
{
    public class CompileTests
    {
        [Fact]
        public void CompileOfAProgramWithAnUnconnectedPinReportsItsErrors()
        {
            var lm = TestSchemas.Manager("BCI3");
            var schema = lm.Bic.CreateAndAddSchema();
            var and = schema.Operator(lm, "And");
            schema.Wire(schema.Input(lm, "BWE-EG1PTOEngaged"), and);
            schema.Wire(and, schema.Output(lm, "BWE-ActivateEG1PTO"));

            Assert.Throws<CompilationException>(() => lm.CompileBic());
            // The error is recorded on the item, which is read through IErrorInformation.
            Assert.Contains(((IErrorInformation)and).Errors, e => e.ErrorCode == (uint)CommonBicLanguageErrorCodes.AllConnectorsAreNotConnected);
        }
    }
}
