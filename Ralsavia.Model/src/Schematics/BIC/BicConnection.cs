/*
 * Wraps a graph connection as a schematic connection. Only the identity is read straight from the
 * wrapped object. The parent, both end connectors and their owning nodes are found by passing the
 * graph object's UniqueId to the Workspace, so each property returns whatever wrapper the
 * workspace holds at the time of the call.
 */
using System;
using Obvavia.Graph;

#nullable enable
namespace Ralsavia.Model.Schematics.BIC
{
    public class BicConnection : BicSchematic, Schematics.IConnection
    {
        internal BicConnection(Obvavia.Graph.IConnection connection, Workspace ws) : base(ws)
        {
            this.BicInterface = connection;
        }

        internal Obvavia.Graph.IConnection BicInterface { get; }

        public override Guid UniqueId => this.BicInterface.UniqueId;

        public override ISchematic? Parent => this.Workspace.GetSchematic(this.BicInterface.Parent?.UniqueId);

        public IConnector? Source => this.Workspace.GetSchematic<IConnector>(this.BicInterface.Source?.UniqueId);

        public IConnector? Target => this.Workspace.GetSchematic<IConnector>(this.BicInterface.Destination?.UniqueId);

        /// <summary>
        /// The node at each end is found through the end connector's parent, not through the
        /// connection's own parent.
        /// </summary>
        public INode? SourceNode => this.Workspace.GetSchematic<INode>(this.BicInterface.Source?.Parent.UniqueId);

        public INode? TargetNode => this.Workspace.GetSchematic<INode>(this.BicInterface.Destination?.Parent.UniqueId);
    }
}
