/*
 * Models an addition block with between 2 and 255 analogue inputs and one analogue output. It uses
 * FirstConnectedUnitRules and aggregates input properties into the output with SingleUnit. The
 * constructor creates the requested number of inputs. AddInputConnector and RemoveInputConnector
 * let the user grow or shrink the block within those limits, and both refuse quietly by returning
 * null or false instead of throwing. Verify runs the base checks and then throws for any count or
 * signal type that the constructor and these two methods should never allow.
 */
using System.Linq;
using Ixrano.Units;
using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using BicDatabase = Obvavia.Database.Database;

namespace Obvavia.LanguageModel.Operators.ArithmeticOperators
{
    /// <summary>
    /// Add operator.
    /// </summary>
    /// <remarks> 
    /// The add operator must have atleast 2 analog inputs and only one analog output. The
    /// operator supports the ability to add inputs.
    /// </remarks>
    internal class AddOperator : Operator
    {
        /// <summary>
        /// Constructor that should be used when making a non-replication copy.
        /// </summary>
        /// <remarks>
        /// Creates a new AddOperator with the correct number of inputs.
        /// </remarks>
        /// <param name="numberOfInputConnectors">
        /// The number of input connectors that this operator will have.
        /// </param>
        public AddOperator(int numberOfInputConnectors) : base("Add", OperatorType.Add, new FirstConnectedUnitRules(), new AggregateInputPropertiesToOutput<SingleUnit>())
        {
            // The accepted range is 2 to 255 inclusive, so a request for 1 or 256 inputs throws
            // before any connector exists.
            if (numberOfInputConnectors < 2 || numberOfInputConnectors > 255)
            {
                throw new InternalErrorException("The Add operator must have at least " +
                    "two input connectors, but can only have a maximum of 255.");
            }

            for (int i = 0; i < numberOfInputConnectors; i++)
            {
                // Inputs are Implied rather than Left or Right because the order of addends does
                // not change a sum.
                AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied);
            }

            AddOutputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied);
        }

        /// <summary>
        /// Constructor for 'replicate' scenarios.
        /// </summary>
        /// <param name="parentSchema">
        /// Schema that should be used as parent for the new Add operator.
        /// </param>
        /// <param name="itemToReplicate">
        /// This is the item from which the Add operator is to be replicated.
        /// </param>
        public AddOperator(Schema parentSchema, Operator itemToReplicate) : base(parentSchema, itemToReplicate) { }

        /// <summary>
        /// This method replicates the current Add operator.
        /// </summary>
        /// <param name="parentSchema">
        /// Schema that should be used as parent for the new Add operator.
        /// </param>
        /// <returns>
        /// A replica copy of this Add operator.
        /// </returns>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new AddOperator(parentSchema, this);
        }

        /// <summary>
        /// Used to add input connectors to the Add operator.
        /// </summary>
        /// <returns>
        /// The new connector added or a null value if the operator already has 255 input connectors.
        /// </returns>
        public override Connector AddInputConnector()
        {
            // Returns null instead of throwing at the limit, so callers must check the result
            // before using it.
            if (InputConnectors.Length >= 255)
            {
                // 255 is max number of supported analog input signals on a Vamos node.
                // Vamos is the only operating system currently supporting operators.
                return null;
            }
            // The new input starts with the unit of the first input, so it matches the block's
            // existing operands. Indexing [0] is safe because the constructor creates at least two
            // inputs and removal never goes below two.
            return AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied, InputConnectors[0].Unit);
        }

        public override bool RemoveInputConnector(Connector connectorToRemove)
        {
            // Removal happens only when there are more than two inputs. For example, with three
            // inputs one may be removed, but with two this returns false. A null connector or an
            // output connector is also refused.
            if (connectorToRemove != null && InputConnectors.Length > 2 && connectorToRemove.Direction == ConnectorDirection.Input)
            {
                return RemoveConnectorInternal(connectorToRemove);
            }

            return false;
        }

        /// <summary>
        /// Verify that the operator is set up correctly.
        /// </summary>
        /// <param name="database">Database of this project.</param>
        /// <param name="offlineUsage">
        /// true if project is an offline project and connectors do not have to be connected.
        /// </param>
        /// <returns>
        /// true if verify successful, false otherwise.
        /// </returns>
        public override bool Verify(BicDatabase database, bool offlineUsage)
        {
            // Any user errors come from this call; the checks below throw instead of recording
            // errors.
            base.Verify(database, offlineUsage);

            // Check for correct number of input connectors
            if (InputConnectors.Length < 2 || InputConnectors.Length >= 256)
            {
                // The upper test `>= 256` matches the constructor's maximum of 255.
                throw new InternalErrorException(string.Format("Found Add operator that " +
                    "has illegal number of input connectors: {0}", InputConnectors.Length));
            }

            // Check for correct number of output connectors
            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException(string.Format("Found Add operator that " +
                    "has illegal number of output connectors: {0}", OutputConnectors.Length));
            }

            // Verify the Connectors
            if (InputConnectors.Any(inputConnector => inputConnector.SignalType != SignalType.Analogue))
            {
                // Every connector was created as Analogue, so any other signal type means the
                // model was altered outside these methods.
                throw new InternalErrorException("Found input connector for Add operator with a signal type other than Analogue.");
            }

            if (OutputConnectors.Any(outputConnector => outputConnector.SignalType != SignalType.Analogue))
            {
                throw new InternalErrorException("Found output connector for Add operator with a signal type other than Analogue.");
            }

            // True when base.Verify recorded no errors, since every failing check above throws.
            return !HasErrors;
        }
    }
}
