/*
 * Represents an output whose type has not been set. It has a fixed name, accepts any signal type
 * and has no signal representations. It always fails verification by adding an unknown-output
 * error.
 */
using System.Collections.Generic;

using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Graph;

using Ixrano.Units;

namespace Obvavia.LanguageModel.Outputs
{
    /// <summary>
    /// This class is represent a fake output, used for the user interface, it is need to show signal representation selected but unknown, it is not visible to the user, just the first time if he not set output type
    /// </summary>
    internal class UnknownOutput : Output
    {
        public UnknownOutput()
            : base("UnknownOutput", PossibleSignalType.Any, new List<SignalRepresentation>(),
                  OutputType.UnknownOutput, false, null)
        {
        }

        protected UnknownOutput(LanguageModel.Schema parentSchema, Output itemToReplicate)
            : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(LanguageModel.Schema parentSchema)
        {
            // The copy is again an UnknownOutput, so the error reappears when the replicated
            // schema is checked.
            return new UnknownOutput(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);
            // Added unconditionally, so Verify always returns false for this item, whatever the
            // base checks find.
            AddCommonLanguageError(CommonBicLanguageErrorCodes.OutputIsUnknown, "This output is unknown.");
            return !HasErrors;
        }
    }
}
