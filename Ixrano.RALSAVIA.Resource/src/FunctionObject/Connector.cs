using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.FunctionObject
{
    /// <summary>
    ///     Represents a Connector class.
    /// </summary>
    internal class Connector : IConnector
    {
        // It is supposed to use the same node for 2 interface types (hence such a strange check in if operator) !!
        // A function object interface is supposed to have only Input or Output connectors !!

        /// <summary>
        ///     Intializes a new instance of the <see cref="Connector"/> class.
        /// </summary>
        /// <param name="plc">Structure tree.</param>
        internal Connector(IPLC plc)
        {
            Name = plc.GetAttribute("Name").ToString();
            if (plc.HasAttribute("NamePresentation"))
            {
                NamePresentation = plc.GetAttribute("NamePresentation").ToString();
            }
        }

        /// <summary>
        ///     Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        ///     Gets the name presentation.
        /// </summary>
        public string NamePresentation { get; }
    }
}
