/*
 * Declares a strategy that combines two units into one resulting unit.
 */
using Ixrano.Units;

namespace Obvavia.LanguageModel.ConnectorUpdateStrategies
{
    internal interface IUnitAggregateStrategy
    {
        Unit Aggregate(Unit u1, Unit u2);
    }
}
