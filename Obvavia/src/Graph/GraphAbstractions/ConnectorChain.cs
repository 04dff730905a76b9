using System.Collections.Generic;

namespace Obvavia.Graph.GraphAbstractions
{
    /// <summary>
    /// The connectors that one signal passes, from its source endpoint through the connectors of function
    /// objects to its destination endpoint (see ConnectorChainDepicter).
    /// </summary>
    internal class ConnectorChain
    {
        public ConnectorChain(List<Connector> chainOfConnectors)
        {
            ChainOfConnectors = chainOfConnectors.ToArray();
        }

        public Connector[] ChainOfConnectors { get; }

        public Connector FirstConnectorInChain => ChainOfConnectors.Length > 0 ? ChainOfConnectors[0] : null;

        public Connector LastConnectorInChain => ChainOfConnectors.Length > 0 ? ChainOfConnectors[ChainOfConnectors.Length - 1] : null;

        /// <summary>
        /// True if the chain starts at an item's connector, not at an unconnected function object connector.
        /// </summary>
        public bool HasSourceItem => FirstConnectorInChain != null && FirstConnectorInChain.OppositeConnector == null;

        /// <summary>
        /// True if the chain ends at an item's connector, not at an unconnected function object connector.
        /// </summary>
        public bool HasDestinationItem => LastConnectorInChain != null && LastConnectorInChain.OppositeConnector == null;
    }
}
