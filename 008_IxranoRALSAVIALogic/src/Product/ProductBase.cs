/*
 * The control unit a project is made for: its product type and the configuration package of the
 * resource data that describes its I/O, operators, error codes and units.
 */
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Resource;

namespace Ixrano.RALSAVIA.Logic.Product
{
    public abstract class ProductBase
    {
        protected ProductBase(ProductType productType, string completeNumber, IConfigurationPackage configurationPackage)
        {
            ProductType = productType;
            CompleteNumber = completeNumber;
            ConfigurationPackage = configurationPackage;
        }

        public ProductType ProductType { get; }

        public string CompleteNumber { get; }

        public IConfigurationPackage ConfigurationPackage { get; }
    }
}
