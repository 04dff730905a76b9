using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.FunctionObject
{
     /// <summary>
    ///     Represents a Connection class.
    /// </summary>
    internal class Connection : IConnection
    {
        //It is supposed to use the same node for FO Input/Output connector references !!
        //Connector Refs are used for creation of IO custom FO ports, connection FO ports.
        internal Connection(IPLC plc)
        {
            SourceConnectorReference = plc.GetAttribute("SourceConnectorRef").ToString();
            TargetConnectorReference = plc.GetAttribute("TargetConnectorRef").ToString();
        }

        /// <summary>
        /// Gets the Source connector reference.
        /// </summary>
        public string SourceConnectorReference { get; }

        /// <summary>
        /// Gets the Target connector reference.
        /// </summary>
        public string TargetConnectorReference { get; }
    }
}
