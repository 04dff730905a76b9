/*
 * Binary unit combiners that UpdateOutputs folds left over the input units. For units a, b and c,
 * SingleUnit gives a, MultiplyUnits gives (a*b)*c, and DivideUnits gives (a/b)/c.
 */
namespace Obvavia.LanguageModel.ConnectorUpdateStrategies
{
    internal class SingleUnit : IUnitAggregateStrategy
    {
        public Ixrano.Units.Unit Aggregate(Ixrano.Units.Unit u1, Ixrano.Units.Unit u2)
        {
            return u1;
        }
    }

    internal class MultiplyUnits : IUnitAggregateStrategy
    {
        public Ixrano.Units.Unit Aggregate(Ixrano.Units.Unit u1, Ixrano.Units.Unit u2)
        {
            return u1 * u2;
        }
    }

    internal class DivideUnits : IUnitAggregateStrategy
    {
        public Ixrano.Units.Unit Aggregate(Ixrano.Units.Unit u1, Ixrano.Units.Unit u2)
        {
            return u1 / u2;

        }
    }
}
