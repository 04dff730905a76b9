/*
 * A product read from a connected vehicle; it keeps the identifier the control unit reported, so a
 * later write can check that the same unit is still connected.
 */
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Resource;

namespace Ixrano.RALSAVIA.Logic.Product
{
    public class OnlineProduct : ProductBase
    {
        public OnlineProduct(ProductType productType, string completeNumber, IConfigurationPackage configurationPackage, string productIdentifier)
            : base(productType, completeNumber, configurationPackage)
        {
            ProductIdentifier = productIdentifier;
        }

        public string ProductIdentifier { get; }
    }
}
