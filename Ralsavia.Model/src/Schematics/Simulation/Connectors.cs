/*
 * Bridge connectors for analog and digital signals. Each keeps only the id of its opposite
 * connector and resolves it through the workspace on every access of OppositeConnector. Node
 * leaves out any IBridgeConnector when it builds its InputConnectors and OutputConnectors, so
 * these never appear among a gate's indexed inputs or outputs.
 */
using System;
using Ralsavia.Model.Simulation;
using Ixrano.Units;

namespace Ralsavia.Model.Schematics.Simulation
{
	public class AnalogBridgeConnector : AnalogConnector, IBridgeConnector
	{
		private readonly Guid _oppositeId;
		public AnalogBridgeConnector(Guid id, Guid parentId, Guid oppositeId, ConnectorUsage usage, SignalDirection direction, PossibleSignalType types, Unit unit, SimulationWorkspace ws) : base(id, parentId, usage, direction, types, unit, ws) { _oppositeId = oppositeId; }
		public IConnector OppositeConnector => Workspace.GetSchematic<IConnector>(_oppositeId);
	}
	public class DigitalBridgeConnector : DigitalConnector, IBridgeConnector
	{
		private readonly Guid _oppositeId;
		public DigitalBridgeConnector(Guid id, Guid parentId, Guid oppositeId, ConnectorUsage usage, SignalDirection direction, PossibleSignalType types, SimulationWorkspace ws) : base(id, parentId, usage, direction, types, ws) { _oppositeId = oppositeId; }
		public IConnector OppositeConnector => Workspace.GetSchematic<IConnector>(_oppositeId);
	}
}
