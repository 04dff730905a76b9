/*
 * Gate that supplies a fixed Measure value.
 */
using Ixrano.Units;

namespace Ralsavia.Model.Schematics
{
	public interface IConstant : IGate
	{
		Measure Value { get; }
	}
}
