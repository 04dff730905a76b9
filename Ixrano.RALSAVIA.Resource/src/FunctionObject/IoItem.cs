using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.FunctionObject
{
    /// <inheritdoc />
    /// <summary>
    ///     Represents an IO item.
    /// </summary>
    internal class IoItem : Item, IIoItem
    {
        /// <summary>
        ///     Initializes the properties with values from the structure tree.
        /// </summary>
        internal IoItem(IPLC plc) :
            base(plc)
        {
            RalsaviaIoRef = plc.GetAttribute("BICTIO").ToString();
        }

        /// <summary>
        ///     Gets the signal reference.
        /// </summary>
        public string RalsaviaIoRef { get; }
    }
}
