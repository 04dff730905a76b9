/*
 * Records one wire of a schematic. The source and target nodes and connectors are fixed at
 * construction, while the parent schematic is looked up through the workspace on each access, and
 * the workspace itself comes from the source node.
 */
using System;
using Ralsavia.Model.Simulation;

namespace Ralsavia.Model.Schematics.Simulation
{
	public abstract class Connection : IConnection
	{
		public Connection(Guid uniqueId, Guid parentId, Node sourceNode, Connector source, Node targetNode, Connector target)
		{
			UniqueId = uniqueId;
			ParentId = parentId;
			SourceNode = sourceNode;
			Source = source;
			TargetNode = targetNode;
			Target = target;
		}

		public Guid UniqueId { get; }
		public Guid ParentId { get; }
		public ISchematic Parent => Workspace.GetSchematic(ParentId);
		public Workspace Workspace => SourceNode.Workspace;
		public IConnector Source { get; }
		public IConnector Target { get; }
		public INode TargetNode { get; }
		public INode SourceNode { get; }

		/// <summary>
		/// Matches by UniqueId only; a null other gives false, because the nullable Guid is
		/// compared as an object.
		/// </summary>
		public bool Equals(ISchematic other) => UniqueId.Equals(other?.UniqueId);
	}

	public class Connection<TSignal> : Connection where TSignal : ISignal
	{
		public Connection(Guid uniqueId, Guid parentId, Node sourceNode, Connector<TSignal> source, Node targetNode, Connector<TSignal> target) : base(uniqueId, parentId, sourceNode, source, targetNode, target) { }
		/// <summary>
		/// The typed constructor accepts only Connector&lt;TSignal&gt;, so these casts return the
		/// stored connectors.
		/// </summary>
		public new Connector<TSignal> Source => base.Source as Connector<TSignal>;
		public new Connector<TSignal> Target => base.Target as Connector<TSignal>;
	}
}
