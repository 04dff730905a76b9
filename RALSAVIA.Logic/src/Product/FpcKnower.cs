/*
 * Knows the FPC (function product code) execution of each product type, as the resource data's
 * product of that name gives it, and the product type of an execution.
 */
using System;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.RALSAVIA.Infrastructure.Resource.Product;
using Ixrano.RALSAVIA.Resource;

namespace Ixrano.RALSAVIA.Logic.Product
{
    public class FpcKnower
    {
        private readonly IResourceManager _resourceManager;

        public FpcKnower() : this(ResourceFactory.ResourceManager)
        {
        }

        public FpcKnower(IResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
        }

        /// <summary>The product of the resource data named after the product type (null if none).</summary>
        public Infrastructure.Resource.Product.IProduct GetFpcForProductType(ProductType productType)
        {
            return _resourceManager.GetProduct(productType.ToString());
        }

        /// <summary>The product type whose product has this FPC execution (ignoring case), else ProductType.None.</summary>
        public ProductType GetProductTypeForExecution(string fpcExecution)
        {
            foreach (ProductType productType in Enum.GetValues(typeof(ProductType)))
            {
                var product = productType == ProductType.None ? null : GetFpcForProductType(productType);
                if (product != null && string.Equals(product.FpcExecution, fpcExecution, StringComparison.OrdinalIgnoreCase))
                {
                    return productType;
                }
            }

            return ProductType.None;
        }
    }
}
