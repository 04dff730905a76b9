/*
 * An empty abstract base shared by LinearFormula, BooleanTable and TextTable.
 */
namespace Ixrano.Message
{
	public abstract class ComputationalMethod
	{ }
}
