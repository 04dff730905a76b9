using System.Collections.Generic;
using Ixrano.RALSAVIA.Infrastructure.Resource.Product;

namespace Ixrano.RALSAVIA.Infrastructure.Logic.Product
{
    /// <summary>
    /// Represents a vehicle generation
    /// </summary>
    public interface IVehicleGeneration
    {
        /// <summary>
        /// Name of the vehicle generation
        /// </summary>
        string Name { get; }
        
        /// <summary>
        /// Name presentation of the vehicle generation
        /// </summary>
        string NamePresentation { get; }

        /// <summary>
        /// Introduction times for the vehicle generation
        /// </summary>
        List<IIntroductionTime> IntroductionTimes { get; }

        /// <summary>
        /// Product of the vehicle generation
        /// </summary>
        IProduct Product { get; }
    }
}
