using System;

namespace Obvavia.Graph
{
    /// <summary>
    /// Indicates the type of a connector's connection.
    /// </summary>
    [Serializable]
    public enum ConnectorType
    {
        /// <summary>
        /// The connection is to another item in the same schema.
        /// </summary>
        ItemExternal,

        /// <summary>
        /// The connection is to a pin in the right-most column of the schema, or a pin internal to the schema
        /// like with up-time meters communicating between each other.
        /// </summary>
        SchemaInternal
    }
}
