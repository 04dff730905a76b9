/*
 * Base wrapper for graph nodes. It stores the wrapped item and maps the item's input and output
 * connectors to the Workspace's connector wrappers by UniqueId, keeping the graph's connector
 * order.
 */
using Obvavia.Graph;
using System;
using System.Linq;

#nullable enable
namespace Ralsavia.Model.Schematics.BIC
{
    public abstract class BicNode : BicSchematic, Schematics.INode
    {
        internal BicNode(IItem item, Workspace ws) : base(ws)
        {
            this.BicInterface = item;
        }

        internal IItem BicInterface { get; }
        public override Guid UniqueId => this.BicInterface.UniqueId;

        public override ISchematic? Parent => this.Workspace.GetSchematic(this.BicInterface.Parent?.UniqueId);

        /// <summary>
        /// A new array is built on every read, so code that loops over it repeatedly should hold on
        /// to one result.
        /// </summary>
        public IConnector[] InputConnectors => this.BicInterface.InputConnectors.Select(x => this.Workspace.GetSchematic<IConnector>(x.UniqueId)!).ToArray();

        /// <summary>
        /// The same mapping, filtered to connectors whose Usage matches; it returns an empty array
        /// when none do.
        /// </summary>
        public IConnector[] GetInputConnectors(ConnectorUsage usage) => this.BicInterface.InputConnectors.Select(x => this.Workspace.GetSchematic<IConnector>(x.UniqueId)!).Where(x => x.Usage == usage).ToArray();
        public IConnector[] OutputConnectors => this.BicInterface.OutputConnectors.Select(x => this.Workspace.GetSchematic<IConnector>(x.UniqueId)!).ToArray();

        public IConnector[] GetOutputConnectors(ConnectorUsage usage) => this.BicInterface.OutputConnectors.Select(x => this.Workspace.GetSchematic<IConnector>(x.UniqueId)!).Where(x => x.Usage == usage).ToArray();
    }
}
