/*
 * Wraps a graph connector for the design workspace; the internal constructor passes both arguments
 * straight to the base class.
 */
using Ralsavia.Model.Design;
using Ralsavia.Model.Schematics.BIC;

using ObvaviaGraph = Obvavia.Graph;

namespace Ralsavia.Model.Schematics.Design
{
    public class Connector : BicConnector
    {
        internal Connector(ObvaviaGraph.IConnector connector, DesignWorkspace ws) :
            base(connector, ws)
        {
        }
    }
}
