using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject
{
    public interface IItem
    {
        /// <summary>
        /// Name of the item(BIC_IO or FUNCTION_OBJECT)
        /// </summary>
        string Name { get; }
        /// <summary>
        /// List of input connectors of the item
        /// </summary>
        List<IConnector> InputConnectors { get; }
        /// <summary>
        /// List of output connectors of the item
        /// </summary>
        List<IConnector> OutputConnectors { get; }
    }
}
