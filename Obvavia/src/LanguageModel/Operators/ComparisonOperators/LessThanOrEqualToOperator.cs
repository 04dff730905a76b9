/*
 * Defines a comparison block with an analogue left input, an analogue right input and one digital
 * output, using FirstConnectedUnitRules for units. The public constructor builds the connectors
 * for a new block. ReplicateForSchema goes through the protected constructor, which leaves all
 * copying to the base class. Verify runs the base checks first, since those are what record
 * user-facing errors. It then throws when the connector counts are wrong, because only a corrupted
 * model can have them.
 */
using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using BicDatabase = Obvavia.Database.Database;

namespace Obvavia.LanguageModel.Operators.ComparisonOperators
{
    /// <summary>
    /// Operator class representing the less than or equal to operator.
    /// </summary>
    internal class LessThanOrEqualToOperator : Operator
    {
        public LessThanOrEqualToOperator() : base("LessThanOrEqualTo", OperatorType.LessThanOrEqualTo, new FirstConnectedUnitRules())
        {
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Left);
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Right);
            // The output is digital because the comparison yields a truth value, even though both
            // operands are analogue.
            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
        }


        /// <summary>
        /// Constructor used when replicating an operator
        /// </summary>
        /// <param name="parentSchema"></param>
        protected LessThanOrEqualToOperator(Schema parentSchema, Operator itemToReplicate) : base(parentSchema, itemToReplicate) { }

        /// <summary>
        /// ReplicateForSchema method overridden from Item
        /// </summary>
        /// <param name="parentSchema"></param>
        /// <returns>A replica of the computation.</returns>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new LessThanOrEqualToOperator(parentSchema, this);
        }

        public override bool Verify(BicDatabase database, bool offlineUsage)
        {
            // The result is ignored here; any errors it records show up later through HasErrors.
            base.Verify(database, offlineUsage);

            if (InputConnectors.Length != 2)
            {
                throw new InternalErrorException(string.Format("Found LessThanOrEqualTo operator that " +
                    "has illegal number of input connectors: {0}", InputConnectors.Length));
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException(string.Format("Found LessThanOrEqualTo operator that " +
                    "has illegal number of output connectors: {0}", OutputConnectors.Length));
            }

            // The count checks above never add errors, because they throw instead, so this result
            // reflects only what base.Verify recorded.
            return !HasErrors;
        }
    }
}
