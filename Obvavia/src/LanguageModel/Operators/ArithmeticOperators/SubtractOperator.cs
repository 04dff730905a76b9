/*
 * Models a subtraction block with an analogue minuend (Left), an analogue subtrahend (Right) and
 * one analogue output. Units follow FirstConnectedUnitRules and are carried to the output through
 * the SingleUnit aggregate. The connector set is fixed at construction. Replicas are made through
 * ReplicateForSchema, whose protected constructor leaves the copying to the base. Verify runs the
 * base checks, throws on a wrong connector count, and otherwise reports whether errors were
 * recorded.
 */
using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using BicDatabase = Obvavia.Database.Database;

namespace Obvavia.LanguageModel.Operators.ArithmeticOperators
{
    /// <summary>
    /// Operator class representing the subtraction operator.
    /// </summary>
    /// <remarks>
    /// The subtract operator must have 2 analogue input pins and have one analogue output only.
    /// </remarks>
    internal class SubtractOperator : Operator
    {
        /// <summary>
        /// Constructor that should be used when making a non-replication copy.
        /// </summary>
        /// <remarks>
        /// Creates a new SubtractOperator with the correct number of inputs.
        /// </remarks>
        public SubtractOperator() : base("Subtract", OperatorType.Subtract, new FirstConnectedUnitRules(), new AggregateInputPropertiesToOutput<SingleUnit>())
        {
            // Left and Right mark which input is subtracted from which, since order matters here,
            // unlike for addition.
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Left);
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Right);
            // One analogue output carries the difference.
            AddOutputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied);
        }

        /// <summary>
        /// Constructor used when replicating an operator
        /// </summary>
        /// <param name="parentSchema"></param>
        protected SubtractOperator(Schema parentSchema, Operator itemToReplicate) : base(parentSchema, itemToReplicate) { }

        /// <summary>
        /// ReplicateForSchema method overridden from Item
        /// </summary>
        /// <param name="parentSchema"></param>
        /// <returns>A replica of the computation.</returns>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new SubtractOperator(parentSchema, this);
        }

        /// <summary>
        /// Verify the Operator 
        /// </summary>
        /// <param name="database">Database of this project.</param>
        /// <param name="offlineUsage">
        /// True if project is an offline project and connectors do not have to be connected.
        /// </param>
        /// <returns> True if no errors were found.</returns>
        public override bool Verify(BicDatabase database, bool offlineUsage)
        {
            // Its return value is not used; its recorded errors reach the result through
            // HasErrors.
            base.Verify(database, offlineUsage);

            // Check for correct number of input connectors
            if (InputConnectors.Length != 2)
            {
                throw new InternalErrorException(string.Format("Found Subtract operator that " +
                    "has illegal number of input connectors: {0}", InputConnectors.Length));
            }

            // Check for correct number of output connectors
            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException(string.Format("Found Subtract operator that " +
                    "has illegal number of output connectors: {0}", OutputConnectors.Length));
            }

            // The count checks throw rather than add errors, so only base.Verify can make this
            // false.
            return !HasErrors;
        }
    }
}
