/*
 * A vehicle generation of the resource data with its product and introduction times resolved
 * through the resource manager.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using ResourceProduct = Ixrano.RALSAVIA.Infrastructure.Resource.Product;

namespace Ixrano.RALSAVIA.Logic.Product
{
    /// <summary>
    /// Built from a generation of the resource data: the product name and the introduction time
    /// list are only references there, and both are resolved through the resource manager here,
    /// once, when the object is made.
    /// </summary>
    public class VehicleGeneration : Infrastructure.Logic.Product.IVehicleGeneration
    {
        public VehicleGeneration(ResourceProduct.IVehicleGeneration vehicleGeneration, IResourceManager resourceManager)
        {
            Name = vehicleGeneration.Name;
            NamePresentation = vehicleGeneration.NamePresentation;
            Product = resourceManager.GetProduct(vehicleGeneration.Product);
            // When the resource manager returns no introduction times, an empty list is used
            // instead, so IntroductionTimes is never null; ToList also gives this object its own
            // list.
            IntroductionTimes = resourceManager.GetIntroductionTimes(vehicleGeneration.IntroductionTimeList)?.ToList()
                                ?? new List<ResourceProduct.IIntroductionTime>();
        }

        public string Name { get; }

        public string NamePresentation { get; }

        public List<ResourceProduct.IIntroductionTime> IntroductionTimes { get; }

        public ResourceProduct.IProduct Product { get; }
    }
}
