namespace Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity
{
    /// <summary>
    /// This interface specifies a physical quantity
    /// A value within a physical quantity belongs to a certain dimension
    /// </summary>
    public interface IRalsaviaPhysicalQuantity
    {
        /// <summary>
        /// Identifier for physical quantity
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Physical quantity
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Symbol for presenting
        /// </summary>
        string NamePresentation { get; }

        /// <summary>
        /// Physical quantity list this physical quantity belongs to
        /// </summary>
        IRalsaviaPhysicalQuantityList PhysicalQuantityList { get; }

        /// <summary>
        /// This is part of the normal form for signal unit
        /// </summary>
        int LengthExponent { get; }

        /// <summary>
        /// This is part of the normal form for signal unit
        /// </summary>
        int TimeExponent { get; }

        /// <summary>
        /// This is part of the normal form for signal unit
        /// </summary>
        int MassExponent { get; }
        
        /// <summary>
        /// This is part of the normal form for signal unit
        /// </summary>
        int AmountOfSubstanceExponent { get; }
        
        /// <summary>
        /// This is part of the normal form for signal unit
        /// </summary>
        int ElectricCurrentExponent { get; }
        
        /// <summary>
        /// This is part of the normal form for signal unit
        /// </summary>
        int LuminousIntensityExponent { get; }
        
        /// <summary>
        /// This is part of the normal form for signal unit
        /// </summary>
        int PlaneAngleExponent { get; }
        
        /// <summary>
        /// This is part of the normal form for signal unit
        /// </summary>
        int SolidAngleExponent { get; }
        
        /// <summary>
        /// This is part of the normal form for signal unit
        /// </summary>
        int TemperatureExponent { get; }
    }
}
