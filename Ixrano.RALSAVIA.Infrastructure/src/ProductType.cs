using System.Diagnostics.CodeAnalysis;

namespace Ixrano.RALSAVIA.Infrastructure
{
    /// <summary>
    /// The different Product types for a signal definition file.
    /// The bic project will only be able to be compiled for the specific product type
    /// If the product type is set to none, the bic project can be compiled for both
    /// TRUCK and BUS.
    /// </summary>
    public enum ProductType
    {
        Truck,
        Bus,
        None
    };
}
