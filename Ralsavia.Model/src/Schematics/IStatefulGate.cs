/*
 * Gate carrying a StateId and the Unit of its value.
 */
using Ixrano.Units;

namespace Ralsavia.Model.Schematics
{
	public interface IStatefulGate : IGate
	{
		StateId StateId { get; }
		Unit Unit { get; }
	}
}
