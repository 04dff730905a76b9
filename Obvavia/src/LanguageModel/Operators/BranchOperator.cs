/*
 * Models a fan-out block that copies one digital or analogue input to two or more outputs. The
 * constructor creates one input and the requested outputs and leaves their types open for the
 * connector strategies to settle. AddOutputConnector copies the input's resolved properties onto
 * each new output, and RemoveOutputConnector keeps at least two outputs. PulseGeneratorOperator
 * looks through chains of these blocks when it searches for its constant.
 */
using System.Linq;
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel.Operators
{
    internal class BranchOperator : Operator
    {
        /// <summary>
        /// numberOfOutputs is not range-checked here. A value below 2 still builds, but Verify
        /// later throws for it.
        /// </summary>
        public BranchOperator(int numberOfOutputs)
            : base("Branch", OperatorType.Branch, new AssumePossibleProperties(), new AggregateInputPropertiesToOutput<SingleUnit>())
        {
            AddInputConnectorInternal(PossibleSignalType.DigitalOrAnalogue, ConnectorUsage.Implied, null);

            for (int i = 0; i < numberOfOutputs; i++)
            {
                AddOutputConnectorInternal(PossibleSignalType.DigitalOrAnalogue, ConnectorUsage.Implied, null);
            }
        }

        public BranchOperator(Schema parentSchema, Operator itemToReplicate)
            : base(parentSchema, itemToReplicate)
        {
        }
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new BranchOperator(parentSchema, this);
        }

        /// <summary>
        /// If the input is wired, a new output takes the input's possible signal type, usage and
        /// unit, so it matches the existing outputs. With no input, or an unwired one, the new
        /// output stays open as DigitalOrAnalogue.
        /// </summary>
        public sealed override Connector AddOutputConnector()
        {
            var inputConnector = InputConnectors.FirstOrDefault();
            if (inputConnector == null || !inputConnector.IsConnected)
            {
                return AddOutputConnectorInternal(PossibleSignalType.DigitalOrAnalogue, ConnectorUsage.Implied, null);
            }
            else
            {
                return AddOutputConnectorInternal(inputConnector.PossibleSignalType, inputConnector.ConnectorUsage, inputConnector.Unit);
            }
        }

        public override bool RemoveOutputConnector(Connector connectorToRemove)
        {
            // Returns false for a null connector, for an input connector, or when only two outputs
            // remain. The removal only runs after all three checks pass.
            return connectorToRemove != null && OutputConnectors.Length > 2 && connectorToRemove.Direction == ConnectorDirection.Output && RemoveConnectorInternal(connectorToRemove);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);
            if (InputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found Branch operator that has illegal number of input connectors: {InputConnectors.Length}");
            }
            // There is no upper limit on outputs, unlike the 255-input cap on And and Or.
            if (OutputConnectors.Length < 2)
            {
                throw new InternalErrorException($"Found Branch operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            return !HasErrors;
        }
    }
}
