using Ixrano.RALSAVIA.Infrastructure.Resource.Product;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.Product
{
    /// <inheritdoc />
    /// <summary>
    ///     Class containing fixed information about the agreement with
    ///     Ixrano about RALSAVIA-functionalities related to a product.
    /// </summary>
    /// <seealso cref="IProduct" />
    internal class Product : IProduct
    {
        public Product(IPLC productPlc)
        {
            _product = productPlc;
        }

        /// <summary>
        ///     Gets the name.
        /// </summary>
        public string Name => _product.GetAttribute("Name").ToString();

        /// <summary>
        ///     Gets the name presentation.
        /// </summary>
        public string NamePresentation => _product.GetAttribute("NamePresentation").ToString();

        /// <summary>
        ///     Gets the FPC execution.
        /// </summary>
        public string FpcExecution
        {
            get
            {
                var fpcExecution = string.Empty;

                if (_product.HasAttribute("VariantExecution"))
                {
                    fpcExecution = _product.GetAttribute("VariantExecution").ToString();
                }
                else if (_product.HasAttribute("DefaultExecution"))
                {
                    fpcExecution = _product.GetAttribute("DefaultExecution").ToString();
                }

                return fpcExecution;
            }
        }

        private readonly IPLC _product;
    }
}
