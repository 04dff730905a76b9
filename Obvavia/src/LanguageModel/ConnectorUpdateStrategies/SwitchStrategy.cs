/*
 * Connector update strategies for a switch, in which Select connectors are left out of unit
 * handling. The input strategy reuses FirstConnectedUnitRules with Select inputs filtered out. The
 * output strategy passes only the non-Select inputs to
 * AggregateInputPropertiesToOutput.UpdateOutputs, together with its TUnitAggregateStrategy
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.Graph;

namespace Obvavia.LanguageModel.ConnectorUpdateStrategies
{
    internal class SwitchInputStrategy : FirstConnectedUnitRules
    {
        public override void Update(Connector connectorToUpdate, IEnumerable<Connector> inputConnectors, IEnumerable<Connector> outputConnectors)
        {
            // The Select connector keeps its own unit. Returning before the base call also keeps
            // it out of the first-connected tracking.
            if (connectorToUpdate.ConnectorUsage == ConnectorUsage.Select)
            {
                return;
            }

            base.Update(connectorToUpdate, inputConnectors, outputConnectors);
        }

        protected override IEnumerable<Connector> FilterInputs(IEnumerable<Connector> inputs)
        {
            // This filter keeps the Select input from ruling and from receiving the ruling unit.
            return inputs.Where(i => i.ConnectorUsage != ConnectorUsage.Select);
        }

        public override object Clone()
        {
            return new SwitchInputStrategy();
        }
    }

    internal class SwitchOutputStrategy<TUnitAggregateStrategy> : IOutputConnectorsUpdateStrategy, ICloneable
        where TUnitAggregateStrategy : IUnitAggregateStrategy, new()
    {
        public object Clone()
        {
            return new SwitchOutputStrategy<TUnitAggregateStrategy>();
        }

        public TUnitAggregateStrategy UnitAggregateStrategy { get; }

        public SwitchOutputStrategy()
        {
            UnitAggregateStrategy = new TUnitAggregateStrategy();
        }

        public void Update(IEnumerable<Connector> outputConnectors, IEnumerable<Connector> inputConnectors)
        {
            // The output's signal type comes from the first data input, and the Select input's
            // unit is left out of the aggregate.
            AggregateInputPropertiesToOutput<TUnitAggregateStrategy>.UpdateOutputs(
                outputConnectors, inputConnectors.Where(i => i.ConnectorUsage != ConnectorUsage.Select), UnitAggregateStrategy);
        }
    }
}
