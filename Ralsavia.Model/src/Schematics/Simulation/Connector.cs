/*
 * Connector endpoints on schematic nodes. Each one records its owning node's id, its usage, its
 * direction and its allowed signal types, and resolves its parent and its connection through the
 * simulation workspace on every access rather than caching them. The analog and digital subclasses
 * add an indexer that reads or writes the connector's value in a SchemaState, so gates can write
 * Output[state] = value.
 */
using System;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ixrano.Units;
using SimulationWorkspace = Ralsavia.Model.Simulation.SimulationWorkspace;

namespace Ralsavia.Model.Schematics.Simulation
{
	public abstract class Connector : IConnector
	{
		protected readonly SimulationWorkspace _ws;

		public abstract SignalType SignalType { get; }
		public abstract Unit Unit { get; }
		protected Connector(Guid id, Guid parentId, ConnectorUsage usage, SignalDirection direction, PossibleSignalType types, SimulationWorkspace ws)
		{
			UniqueId = id;
			ParentId = parentId;
			Usage = usage;
			Direction = direction;
			PossibleSignalType = types;
			_ws = ws;
		}

		public Guid UniqueId { get; }
		public Guid ParentId { get; }
		public Workspace Workspace => _ws;
		public ISchematic Parent => _ws.GetSchematic(ParentId);
		public ConnectorUsage Usage { get; }
		public SignalDirection Direction { get; }
		public PossibleSignalType PossibleSignalType { get; }
		/// <summary>
		/// Looked up each time, so it reflects the workspace's current wiring; what it returns for
		/// an unwired connector depends on the workspace.
		/// </summary>
		public IConnection Connection => Workspace.GetConnection(this);

		public bool Equals(ISchematic other) => UniqueId.Equals(other?.UniqueId);
	}

	public abstract class Connector<TSignal> : Connector where TSignal : ISignal
	{
		protected Connector(Guid id, Guid parentId, ConnectorUsage usage, SignalDirection direction, PossibleSignalType types, SimulationWorkspace ws) : base(id, parentId, usage, direction, types, ws)
		{
		}
	}

	public class AnalogConnector : Connector<AnalogSignal>
	{
		public AnalogConnector(Guid id, Guid parentId, ConnectorUsage usage, SignalDirection direction, PossibleSignalType types, Unit unit, SimulationWorkspace ws) : base(id, parentId, usage, direction, types, ws) { Unit = unit; }

		public Measure this[SchemaState state] { get => state.GetSignal(this); set => state.SetSignal(this, value); }

		public override Unit Unit { get; }

		/// <summary>
		/// A fixed analog kind maps straight to its SignalType. For any other PossibleSignalType
		/// the type is borrowed across the wire: an input takes its connection's source type and an
		/// output takes its target's, so this branch needs the connector to be connected.
		/// </summary>
		public override SignalType SignalType
			=> PossibleSignalType switch
			{
				PossibleSignalType.Analogue      => SignalType.Analogue,
				PossibleSignalType.Instrument    => SignalType.Instrument,
				PossibleSignalType.Potentiometer => SignalType.Potentiometer,
				_                                => Direction == SignalDirection.Input ? Connection.Source.SignalType : Connection.Target.SignalType
			};
	}

	public class DigitalConnector : Connector<DigitalSignal>
	{
		public DigitalConnector(Guid id, Guid parentId, ConnectorUsage usage, SignalDirection direction, PossibleSignalType types, SimulationWorkspace ws) : base(id, parentId, usage, direction, types, ws) { }

		public bool this[SchemaState state] { get => state.GetSignal(this); set => state.SetSignal(this, value); }

		/// <summary>
		/// Digital signals carry no unit.
		/// </summary>
		public override Unit Unit => null;
		public override SignalType SignalType => SignalType.Digital;
	}
}
