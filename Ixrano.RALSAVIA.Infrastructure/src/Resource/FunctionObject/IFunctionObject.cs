using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject
{
    /// <summary>
    /// Represents a function obejct
    /// </summary>
    public interface IFunctionObject
    {
        /// <summary>
        /// Function object name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Presentation name for function object
        /// </summary>
        string NamePresentation { get; }

        /// <summary>
        /// Description of function object
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Unique id for identify function object
        /// </summary>
        ushort UniqueId { get; }

        /// <summary>
        /// Reference to function interface
        /// </summary>
        string FunctionInterfaceRef { get; }

        /// <summary>
        /// List of items of the function object
        /// </summary>
        List<IItem> Items { get; }

        /// <summary>
        /// List of input connectors of the function object
        /// </summary>
        List<IConnector> InputConnectors { get; }

        /// <summary>
        /// List of output connectors of the function object
        /// </summary>
        List<IConnector> OutputConnectors { get; }

        /// <summary>
        /// List of connections of the function object
        /// </summary>
        List<IConnection> Connections { get; }
    }
}
