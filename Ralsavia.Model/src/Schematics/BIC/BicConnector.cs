/*
 * Wraps a graph connector as a schematic connector. Each enum property is converted from the graph
 * library's enum on every read, and the unit is cast to the units library type. The parent and the
 * attached connection are looked up in the Workspace rather than stored.
 */
using System;
using Obvavia.Graph;

#nullable enable
namespace Ralsavia.Model.Schematics.BIC
{
    public class BicConnector : BicSchematic, Schematics.IConnector
    {
        internal BicConnector(Obvavia.Graph.IConnector connector, Workspace ws) : base(ws)
        {
            this.BicInterface = connector;
        }

        internal Obvavia.Graph.IConnector BicInterface { get; }
        public override Guid UniqueId => this.BicInterface.UniqueId;

        public override ISchematic? Parent => this.Workspace.GetSchematic(this.BicInterface.Parent?.UniqueId);

        public SignalDirection Direction => this.BicInterface.Direction.ConvertTo<SignalDirection>();

        public SignalType SignalType => this.BicInterface.SignalType.ConvertTo<SignalType>();

        public ConnectorUsage Usage => this.BicInterface.ConnectorUsage.ConvertTo<ConnectorUsage>();

        public PossibleSignalType PossibleSignalType => this.BicInterface.PossibleSignalType.ConvertTo<PossibleSignalType>();

        public Ixrano.Units.Unit? Unit => (Ixrano.Units.Unit?)this.BicInterface.Unit;

        /// <summary>
        /// Resolved by asking the workspace with this wrapper itself, not with the graph
        /// connector's UniqueId.
        /// </summary>
        public IConnection? Connection => this.Workspace.GetConnection(this);
    }
}
