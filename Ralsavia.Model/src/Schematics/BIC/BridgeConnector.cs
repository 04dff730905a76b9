/*
 * A connector that can name an opposite connector. The opposite is resolved to its wrapper through
 * the Workspace by its UniqueId on each read.
 */
#nullable enable
namespace Ralsavia.Model.Schematics.BIC
{
    public class BridgeConnector : BicConnector, Schematics.IBridgeConnector
    {
        internal BridgeConnector(Obvavia.Graph.IConnector connector, Workspace ws) : base(connector, ws)
        {
        }

        public Schematics.IConnector? OppositeConnector => this.Workspace.GetSchematic<IConnector>(this.BicInterface.OppositeConnector?.UniqueId);
    }
}
