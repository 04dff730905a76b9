/*
 * A node's pin: its usage, direction, actual and allowed signal types, unit and the connection
 * attached to it.
 */
using Ixrano.Units;

namespace Ralsavia.Model.Schematics {
	public interface IConnector : ISchematic {
		ConnectorUsage Usage { get; }
		SignalDirection Direction { get; }
		SignalType SignalType { get; }
		PossibleSignalType PossibleSignalType { get; }
		Unit Unit { get; }
		IConnection Connection { get; }
	}
}
