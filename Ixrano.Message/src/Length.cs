/*
 * An empty abstract base for a parameter's length description, from which MinMaxLength derives.
 */
namespace Ixrano.Message
{
	public abstract class Length
	{ }
}
