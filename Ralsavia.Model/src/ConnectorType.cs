/*
 * Distinguishes internal from external connectors by the fixed values 0 and 1.
 */
namespace Ralsavia.Model
{
	public enum ConnectorType
	{
		Internal = 0,
		External = 1
	}
}
