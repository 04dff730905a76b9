/*
 * Immutable directed link from a source connector to a target connector; both references are
 * stored unchecked.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model
{
    public class Connection : ISConnection
    {
        public Connection(ISConnector source, ISConnector target)
        {
            Source = source;
            Target = target;
        }

        public ISConnector Source { get; }
        public ISConnector Target { get; }
    }
}
