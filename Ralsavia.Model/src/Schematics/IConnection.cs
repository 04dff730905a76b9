/*
 * Link from a source connector to a target connector, together with the nodes that own them.
 */
namespace Ralsavia.Model.Schematics
{
	public interface IConnection : ISchematic
	{
		IConnector Source { get; }
		IConnector Target { get; }
		INode SourceNode { get; }
		INode TargetNode { get; }
	}
}
