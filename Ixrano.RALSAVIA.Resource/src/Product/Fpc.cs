using Ixrano.RALSAVIA.Infrastructure.Resource.Product;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.Product
{
    /// <inheritdoc cref="IFpc" />
    /// <summary>
    ///     Class containing FPC specification information.
    /// </summary>
    /// <seealso cref="Ixrano.RALSAVIA.Infrastructure.Resource.Product.IFpc" />
    internal class Fpc : IFpc
    {
        public Fpc(IPLC plc)
        {
            _plc = plc;
        }

        /// <summary>
        ///     Gets the FPC family.
        /// </summary>
        public ushort FpcFamily => (ushort)_plc.GetAttribute("FpcFamily").ToLong().GetValueOrDefault();

        /// <summary>
        ///     Gets the FPC execution.
        /// </summary>
        public string FpcExecution => _plc.GetAttribute("FpcExecution").ToString();

        private readonly IPLC _plc;
    }
}
