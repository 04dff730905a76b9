using System;
using Obvavia.Graph;
using Ixrano.Units;

namespace Obvavia.LanguageModel.ConnectorUpdateStrategies
{
    internal class AggregateInputPropertiesToOutput<TUnitAggregateStrategy> 
        : IOutputConnectorsUpdateStrategy, ICloneable
        where TUnitAggregateStrategy : IUnitAggregateStrategy, new()
    {
        public object Clone()
        {
            return new AggregateInputPropertiesToOutput<TUnitAggregateStrategy>();
        }

        public TUnitAggregateStrategy UnitAggregateStrategy { get; }

        public AggregateInputPropertiesToOutput()
        {
            UnitAggregateStrategy = new TUnitAggregateStrategy();
        }
    }
}
