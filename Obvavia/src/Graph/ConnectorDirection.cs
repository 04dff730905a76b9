using System;

namespace Obvavia.Graph
{
    /// <summary>
    /// Indicates the direction of a connector's connection.
    /// </summary>
    [Serializable]
    public enum ConnectorDirection
    {
        /// <summary>
        /// The connector is an input connector.
        /// </summary>
        Input,

        /// <summary>
        /// The connector is an output connector.
        /// </summary>
        Output
    }
}
