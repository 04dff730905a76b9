using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;
using Ixrano.Taldanex.Infrastructure;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Resource.FunctionObject
{
    /// <inheritdoc />
    /// <summary>
    ///     Represents an Item.
    /// </summary>
    internal class Item : IItem
    {
        /// <summary>
        ///     Initializes the properties with values from the structure tree.
        /// </summary>
        internal Item(IPLC plc)
        {
            Name = plc.GetAttribute("Name").ToString();
            InputConnectors = new List<IConnector>();
            OutputConnectors = new List<IConnector>();

            foreach (var connectorPlc in plc.Children)
            {
                if (connectorPlc.Type.Equals("InputConnector"))
                {
                    InputConnectors.Add(new Connector(connectorPlc));
                }
                else if (connectorPlc.Type.Equals("OutputConnector"))
                {
                    OutputConnectors.Add(new Connector(connectorPlc));
                }
            }
        }

        /// <summary>
        ///     Gets the name of the item.
        /// </summary>
        public string Name { get; }

        /// <summary>
        ///     Gets the input connectors.
        /// </summary>
        public List<IConnector> InputConnectors { get; }

        /// <summary>
        ///     Gets the output connectors.
        /// </summary>
        public List<IConnector> OutputConnectors { get; }
    }
}
