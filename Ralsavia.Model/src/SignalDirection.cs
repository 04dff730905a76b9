/*
 * Whether a connector's signal flows in or out.
 */
namespace Ralsavia.Model
{
	public enum SignalDirection 
	{
		Input = 0,
		Output = 1
	}
}
