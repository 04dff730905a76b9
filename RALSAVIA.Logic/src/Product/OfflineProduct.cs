/*
 * A product chosen by complete number and product type without a vehicle.
 */
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Resource;

namespace Ixrano.RALSAVIA.Logic.Product
{
    public class OfflineProduct : ProductBase
    {
        public OfflineProduct(ProductType productType, string completeNumber, IConfigurationPackage configurationPackage)
            : base(productType, completeNumber, configurationPackage)
        {
        }
    }
}
