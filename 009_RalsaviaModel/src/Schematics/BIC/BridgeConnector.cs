#nullable enable
namespace Ralsavia.Model.Schematics.BIC
{
    public class BridgeConnector : BicConnector, Model.IBridgeConnector
    {
        internal BridgeConnector(Obvavia.Graph.IConnector connector, Workspace ws) : base(connector, ws)
        {
        }

        public Model.IConnector? OppositeConnector => this.Workspace.GetSchematic<IConnector>(this.BicInterface.OppositeConnector?.UniqueId);
    }
}
