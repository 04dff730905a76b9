/*
 * Base for every simulated schematic node. At construction it gathers from the workspace the
 * connectors whose ParentId is this node's id, split by direction and without bridge connectors,
 * and subclasses bind typed inputs and outputs from those arrays. Update calls the subclass's
 * UpdateSignals and, if that throws, writes an error signal to each output instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;

namespace Ralsavia.Model.Schematics.Simulation
{
    public abstract class Node : INode
	{
		internal abstract void UpdateSignals(SchemaState state, VisitOrder order);
		protected Node(Guid uniqueId, Guid? parentId, SimulationWorkspace ws)
		{
			UniqueId = uniqueId;
			ParentId = parentId;
			Workspace = ws;
			// GetConnectors reads Workspace and UniqueId, so both must be assigned first. The
			// array order follows the workspace's Schematics order, which subclasses rely on when
			// they take index 0.
			InputConnectors = GetConnectors(SignalDirection.Input).Where(x => x is not IBridgeConnector).ToArray();
			OutputConnectors = GetConnectors(SignalDirection.Output).Where(x => x is not IBridgeConnector).ToArray();
		}

		public Guid UniqueId { get; }
		public Guid? ParentId { get; }

		public Workspace Workspace { get; }
		public ISchematic Parent => Workspace.GetSchematic(ParentId);

		public IConnector[] InputConnectors { get; }
        public IConnector[] GetInputConnectors(ConnectorUsage usage) { return InputConnectors.Where(x => x.Usage == usage).ToArray(); }
		public IConnector[] OutputConnectors { get; }
        public IConnector[] GetOutputConnectors(ConnectorUsage usage) { return OutputConnectors.Where(x => x.Usage == usage).ToArray(); }

		internal void Update(SchemaState state, VisitOrder order)
		{
			try
			{
				UpdateSignals(state, order);
			}
			catch (Exception ex)
			{
				foreach (var output in OutputConnectors)
				{
					state.SetSignal(output.CreateSignal(ex));
				}
			}
		}

        public bool Equals(ISchematic other) { return other == this || UniqueId.Equals(other?.UniqueId); }
        public bool HasDigitalOutput => OutputConnectors.Any(o => o.SignalType == SignalType.Digital);
		/// <summary>
		/// The comparison and logic gates override this to return true.
		/// </summary>
		public virtual bool DigitalOutputIsPredictable() { return false; }
        protected IEnumerable<Connector> GetConnectors(SignalDirection direction)
             => from connector in Workspace.Schematics.OfType<Connector>()
                where connector.ParentId.Equals(UniqueId) && connector.Direction == direction
                select connector;
    }
}
