/*
 * Builds an input with any signal type, no signal representations and no unit; copying for another
 * schema goes through the protected copy constructor, and verification runs the base checks before
 * adding the unknown-input error.
 */
using System.Collections.Generic;
using Obvavia.Database;
using Obvavia.Graph;
using Ixrano.Units;

namespace Obvavia.LanguageModel.Inputs
{
    internal class UnknownInput : Input
    {
        #region Constructor

        public UnknownInput()
            : base("UnknownInput", PossibleSignalType.Any, new List<SignalRepresentation>(),
                InputType.UnknownInput, null)
        {
        }

        // copy constructor
        protected UnknownInput(Schema parentSchema, Input itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        #endregion

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            // The base copy constructor copies this input's state into a new instance that belongs
            // to parentSchema.
            return new UnknownInput(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            // The base result is discarded; the return value is read from HasErrors after the
            // error below is added.
            base.Verify(database, offlineUsage);

            AddCommonLanguageError(Errors.CommonBicLanguageErrorCodes.InputIsUnknown,
                "This input is unknown.");

            return !HasErrors;
        }
    }
}
