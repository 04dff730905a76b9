namespace Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity
{
    /// <summary>
    /// This interface specifies a signal unit
    /// Potentially different units for a physical quantity (ex. mm, cm)
    /// Different unit systems can define its own scale factors/ offsets   
    /// </summary>
    public interface IRalsaviaUnit
    {
        /// <summary>
        /// Identifier for uinit
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Name of signal unit
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Symbol for presenting
        /// </summary>
        string NamePresentation { get; }

        /// <summary>
        /// Physical quantity this signal unit belongs to
        /// </summary>
        IRalsaviaPhysicalQuantity PhysicalQuantity { get; }

        /// <summary>
        /// Unit system this unit belongs to
        /// </summary>
        IRalsaviaUnitSystem UnitSystem { get; }

        /// <summary>
        /// Normal form
        /// </summary>
        string Definition { get; }

        /// <summary>
        /// This is pulled out to simply handling when creating C code
        /// </summary>
        string ScommName { get; }

        /// <summary>
        /// This is part of converting to/from normal form
        /// </summary>
        int FactorNumerator { get; }

        /// <summary>
        /// This is part of converting to/from normal form
        /// </summary>
        int FactorDenominator { get; }

        /// <summary>
        /// This is part of converting to/from normal form
        /// </summary>
        int Offset { get; }
    }
}
