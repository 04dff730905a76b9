/*
 * Reads vehicle-generation attributes directly from its node on each property access and caches
 * nothing.
 */
using Ixrano.RALSAVIA.Infrastructure.Resource.Product;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.Product
{
    internal class VehicleGeneration : IVehicleGeneration
    {
        private readonly IPLC _vehicleGenerationPlc;

        public VehicleGeneration(IPLC vehicleGenerationPlc)
        {
            _vehicleGenerationPlc = vehicleGenerationPlc;
        }

        public string Name => _vehicleGenerationPlc.GetAttribute("Name").ToString();
        /// <summary>
        /// Unlike the physical-quantity types, this property has no fallback to Name.
        /// </summary>
        public string NamePresentation => _vehicleGenerationPlc.GetAttribute("NamePresentation").ToString();
        public string IntroductionTimeList => _vehicleGenerationPlc.GetAttribute("IntroductionTimeList").ToString();
        public string Product => _vehicleGenerationPlc.GetAttribute("Product").ToString();
    }
}
