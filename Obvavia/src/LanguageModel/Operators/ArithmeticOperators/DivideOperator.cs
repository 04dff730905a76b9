/*
 * Models a division block with exactly two analogue inputs, dividend Left and divisor Right, and
 * one analogue output. It allows inputs with different units (MultipleInputUnitsAllowed) and
 * aggregates them to the output with DivideUnits. The connector set is fixed: there are no add or
 * remove overrides. Verify throws on a wrong connector count. It adds user errors when any input
 * carries a unit with a non-zero offset, marking both this block and the connector at the other
 * end of each such input.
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
    /// Operator class representing the division operator.
    /// </summary>
    /// <remarks> 
    /// The divide operator must have 2 analogue input connectors and have only one analogue 
    /// output. No support for adding or removing connectors.
    /// </remarks>
    internal class DivideOperator : Operator
    {
        /// <summary>
        /// Constructor that should be used when creating new items.
        /// </summary>
        public DivideOperator() : base("Divide", OperatorType.Divide, new MultipleInputUnitsAllowed(), new AggregateInputPropertiesToOutput<DivideUnits>())
        {
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Left);
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Right);
            // The single output is analogue, like the operands.
            AddOutputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied);
        }

        /// <summary>
        /// Constructor needed for the 'Replicate' scenario.
        /// </summary>
        /// <param name="parentSchema"> Schema that the new item should be part of.</param>
        protected DivideOperator(Schema parentSchema, Operator itemToReplicate) : base(parentSchema, itemToReplicate) { }

        /// <summary>
        /// Creates a replica of the division operator.
        /// </summary>
        /// <param name="parentSchema">
        /// Schema that the replica operator should be part of.
        /// </param>
        /// <returns> An replica of this operator.</returns>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new DivideOperator(parentSchema, this);
        }

        /// <summary>
        /// Verify that the division operator is set up correctly.
        /// </summary>
        /// <param name="database">Database of this project.</param>
        /// <param name="offlineUsage">
        /// true if project is an offline project and connectors do not have to be connected.
        /// </param>
        /// <returns>true if verify successful, false otherwise.</returns>
        public override bool Verify(BicDatabase database, bool offlineUsage)
        {
            // Runs first so that its recorded errors join the offset errors below in HasErrors.
            base.Verify(database, offlineUsage);

            // Check for correct number of input connectors.
            if (InputConnectors.Length != 2)
            {
                // Uses Name in the message rather than a fixed word, unlike the comparison blocks.
                throw new InternalErrorException(string.Format("Found {0} operator that " +
                    "has illegal number of input connectors: {1}", Name, InputConnectors.Length));
            }

            // Check for correct number of output connectors.
            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException(string.Format("Found {0} operator that " +
                    "has illegal number of output connectors: {1}", Name, OutputConnectors.Length));
            }

            // Inputs with no unit are skipped. Only a set unit whose Offset is not zero is
            // collected; a unit with Offset 0 passes.
            List<Connector> inputConnectorsWithNonZeroOffset = InputConnectors.Where(c => c.Unit != null && c.Unit.Offset != 0).ToList();
            if (inputConnectorsWithNonZeroOffset.Any())
            {
                // Recorded once on the operator, however many inputs are at fault.
                AddCommonLanguageError(CommonBicLanguageErrorCodes.ConnectorUnitOffsetCannotBeNonZero, "Cannot divide an input where the unit has an offset.");
                foreach (Connector connector in inputConnectorsWithNonZeroOffset)
                {
                    // Each faulty input also marks the connector it is wired to, so the error
                    // shows at both ends of the connection.
                    connector.ConnectedTo.AddCommonLanguageError(CommonBicLanguageErrorCodes.ConnectorUnitOffsetCannotBeNonZero, "Cannot divide an input where the unit has an offset");
                }
            }

            // False if either base.Verify or the offset check recorded an error.
            return !HasErrors;
        }
    }
}
