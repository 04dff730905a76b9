namespace Ixrano.RALSAVIA.Infrastructure.Resource.Product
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
        /// Name of properly defined introduction time list
        /// </summary>
        string IntroductionTimeList { get; }

        /// <summary>
        /// Name of properly defined product
        /// </summary>
        string Product { get; }
    }
}
