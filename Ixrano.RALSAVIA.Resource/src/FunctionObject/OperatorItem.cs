using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.FunctionObject
{
    /// <inheritdoc />
    /// <summary>
    ///     Represents an Operator item.
    /// </summary>
    internal class OperatorItem : Item, IOperatorItem
    {
        /// <summary>
        ///     Initializes the properties with values from the structure tree.
        /// </summary>
        internal OperatorItem(IPLC plc) :
            base(plc)
        {
            OperatorRef = plc.GetAttribute("OperatorReference").ToString();
        }

        /// <summary>
        ///     Gets the operator reference.
        /// </summary>
        public string OperatorRef { get; }
    }
}
