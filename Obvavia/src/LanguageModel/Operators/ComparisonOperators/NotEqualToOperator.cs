/*
 * Models the inequality block: two analogue operands, marked Left and Right, feed one digital
 * result. Unit handling follows FirstConnectedUnitRules. Copies for another schema are made
 * through ReplicateForSchema, and the protected constructor hands all copying to the base. Verify
 * lets the base record user errors first. It then treats a wrong number of inputs or outputs as an
 * internal fault and throws.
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
    /// Operator class representing the inequality operator (!=).
    /// </summary>
    internal class NotEqualToOperator : Operator
    {

        public NotEqualToOperator() : base("NotEqualTo", OperatorType.NotEqualTo, new FirstConnectedUnitRules())
        {
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Left);
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Right);
            // A single digital output carries the true or false outcome of the comparison.
            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
        }

        /// <summary>
        /// Constructor used when replicating an operator
        /// </summary>
        /// <param name="parentSchema"></param>
        protected NotEqualToOperator(Schema parentSchema, Operator itemToReplicate) : base(parentSchema, itemToReplicate) { }

        /// <summary>
        /// ReplicateForSchema method overridden from Item
        /// </summary>
        /// <param name="parentSchema"></param>
        /// <returns>A replica of the computation.</returns>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new NotEqualToOperator(parentSchema, this);
        }

        public override bool Verify(BicDatabase database, bool offlineUsage)
        {
            // Its return value is discarded on purpose, because the outcome is read back through
            // HasErrors at the end.
            base.Verify(database, offlineUsage);

            if (InputConnectors.Length != 2)
            {
                throw new InternalErrorException(string.Format("Found NotEqualTo operator that " +
                    "has illegal number of input connectors: {0}", InputConnectors.Length));
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException(string.Format("Found NotEqualTo operator that " +
                    "has illegal number of output connectors: {0}", OutputConnectors.Length));
            }

            // False only when base.Verify recorded an error, since a bad connector count throws
            // rather than returning.
            return !HasErrors;
        }
    }
}
