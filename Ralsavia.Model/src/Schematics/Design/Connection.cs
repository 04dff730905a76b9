/*
 * Wraps a graph connection for the design workspace and exposes the language errors of its
 * BicInterface, so callers can check HasErrors before reading Errors.
 */
using Ralsavia.Model.Design;
using Ralsavia.Model.Schematics.BIC;

using ObvaviaGraph = Obvavia.Graph;

namespace Ralsavia.Model.Schematics.Design
{
    public class Connection : BicConnection
    {
        internal Connection(ObvaviaGraph.IConnection connection, DesignWorkspace ws) :
            base(connection, ws)
        {
        }

        public bool HasErrors => BicInterface.HasErrors;
        public Obvavia.Errors.IBicLanguageError[] Errors => BicInterface.Errors;
    }
}
