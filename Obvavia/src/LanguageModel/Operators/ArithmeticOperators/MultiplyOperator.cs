/*
 * Models a multiplication block with between 2 and 255 analogue inputs and one analogue output. It
 * allows differing input units (MultipleInputUnitsAllowed) and aggregates them to the output with
 * MultiplyUnits. The constructor builds the requested inputs. AddInputConnector and
 * RemoveInputConnector adjust the count within those limits and signal refusal with null or false.
 * Verify calls the base, throws on impossible counts or signal types, and finally records user
 * errors for inputs whose unit has a non-zero offset. Those errors go both on this block and on
 * the connector wired to each faulty input.
 */
using System.Collections.Generic;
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
    /// Operator class representing the multiply/times operator.
    /// </summary>
    /// <remarks> 
    /// The multiply operator must have atleast 2 analogue input connectors and only one analogue
    /// output.
    /// </remarks>
    internal class MultiplyOperator : Operator
    {

        /// <summary>
        /// Constructor that should be used when making a non-replication copy.
        /// </summary>
        /// <remarks>
        /// Creates a new MultiplyOperator with the correct number of inputs.
        /// </remarks>
        /// <param name="numberOfInputConnectors">
        /// The number of input connectors that this operator will have.
        /// </param>
        public MultiplyOperator(int numberOfInputConnectors) : base("Multiply", OperatorType.Multiply, new MultipleInputUnitsAllowed(), new AggregateInputPropertiesToOutput<MultiplyUnits>())
        {
            // Valid counts run from 2 to 255 inclusive; asking for 1 or 256 throws before any
            // connector is added.
            if (numberOfInputConnectors < 2 || numberOfInputConnectors > 255)
            {
                // Name is already set by the base constructor at this point, so the message reads
                // "The Multiply operator …".
                throw new InternalErrorException("The " + Name + " operator must have at least " +
                    "two input connectors, but can only have a maximum of 255.");
            }

            for (int i = 0; i < numberOfInputConnectors; i++)
            {
                // All inputs are Implied, with no Left or Right role, since factor order does not
                // change a product.
                AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied);
            }

            // Exactly one output is created; Verify later insists on this count.
            AddOutputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied);
        }

        /// <summary>
        /// Constructor for 'replicate' scenarios.
        /// </summary>
        /// <param name="parentSchema">
        /// Schema that should be used as parent for the new Multiply operator.
        /// </param>
        /// <param name="itemToReplicate">
        /// This is the item from which the Multiply operator is to be replicated.
        /// </param>
        public MultiplyOperator(Schema parentSchema, Operator itemToReplicate) : base(parentSchema, itemToReplicate) { }

        /// <summary>
        /// This method replicates the current Multiply operator.
        /// </summary>
        /// <param name="parentSchema">
        /// Schema that should be used as parent for the new Multiply operator.
        /// </param>
        /// <returns>
        /// A replica copy of this Multiply operator.
        /// </returns>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new MultiplyOperator(parentSchema, this);
        }

        /// <summary>
        /// Used to add input connectors to the Multiply operator.
        /// </summary>
        /// <returns>
        /// The new connector added or a null value if the operator already has 255 input
        /// connectors.
        /// </returns>
        public override Connector AddInputConnector()
        {
            // At 255 inputs this returns null rather than throwing, so callers must handle a null
            // result.
            if (InputConnectors.Length >= 255)
            {
                // 255 is max number of supported analog input signals on a Vamos node.
                // Vamos is the only operating system currently supporting operators.
                return null;
            }
            // Unlike AddOperator, no unit is copied from an existing input here, because this
            // block accepts a different unit on each input.
            return AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied);
        }

        public override bool RemoveInputConnector(Connector connectorToRemove)
        {
            // Refuses a null connector, an output connector, or any removal that would leave fewer
            // than two inputs. For example, three inputs can drop to two, but two inputs stay as
            // they are.
            if (connectorToRemove != null && InputConnectors.Length > 2 && connectorToRemove.Direction == ConnectorDirection.Input)
            {
                // The result of the internal removal is passed straight back, so a false from
                // there also reaches the caller.
                return RemoveConnectorInternal(connectorToRemove);
            }

            // Refusal is silent: no error is recorded and nothing throws.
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
            // The result is ignored; errors it records are read back through HasErrors.
            base.Verify(database, offlineUsage);

            // Check for correct number of input connectors
            if (InputConnectors.Length < 2 || InputConnectors.Length >= 256)
            {
                // `>= 256` is the same bound as the constructor's maximum of 255.
                throw new InternalErrorException(string.Format("Found {0} operator that " +
                    "has illegal number of input connectors: {1}", Name, InputConnectors.Length));
            }

            // Check for correct number of output connectors
            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException(string.Format("Found {0} operator that " +
                    "has illegal number of output connectors: {1}", Name, OutputConnectors.Length));
            }

            // Every input is created as Analogue, so another signal type here means the model was
            // changed outside this class.
            if (InputConnectors.Any(inputConnector => inputConnector.SignalType != SignalType.Analogue))
            {
                throw new InternalErrorException("Found input connector for " + Name + " operator with a signal type other than Analogue.");
            }

            if (OutputConnectors.Any(outputConnector => outputConnector.SignalType != SignalType.Analogue))
            {
                throw new InternalErrorException("Found output connector for " + Name + " operator with a signal type other than Analogue.");
            }

            // Only inputs with a set unit whose Offset is not zero are collected; inputs with a
            // null unit are ignored.
            List<Connector> inputConnectorsWithNonZeroOffset = InputConnectors.Where(c => c.Unit != null && c.Unit.Offset != 0).ToList();
            if (inputConnectorsWithNonZeroOffset.Any())
            {
                // One error goes on the block itself, however many inputs are at fault.
                AddCommonLanguageError(CommonBicLanguageErrorCodes.ConnectorUnitOffsetCannotBeNonZero, "Cannot multiply an input where the unit has an offset.");
                foreach (Connector connector in inputConnectorsWithNonZeroOffset)
                {
                    // The other end of each faulty input gets the same error, so the user sees it
                    // where the signal comes from.
                    connector.ConnectedTo.AddCommonLanguageError(CommonBicLanguageErrorCodes.ConnectorUnitOffsetCannotBeNonZero, "Cannot multiply an input where the unit has an offset");
                }
            }

            // False if base.Verify or the offset check added an error; every other failure throws
            // earlier.
            return !HasErrors;
        }
    }
}
