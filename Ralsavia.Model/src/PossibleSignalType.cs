namespace Ralsavia.Model
{
    /// <summary>
    /// An enumeration representing the possible signal type
    /// </summary>
    public enum PossibleSignalType
    {
        /// <summary>
        /// Allows any type of signal type.
        /// </summary>
        Any = 0,
        
        /// <summary>
        /// Allows only digital signals.
        /// </summary>
        Digital = 1,
        
        /// <summary>
        /// Instruments
        /// </summary>
        Instrument = 2,
        
        /// <summary>
        /// Analogue.
        /// </summary>
        Analogue = 3,
        
        /// <summary>
        /// Digital or Instrument
        /// </summary>
        DigitalOrInstrument = 4,
        
        /// <summary>
        /// Digital or Analogue
        /// </summary>
        DigitalOrAnalogue = 5,

		/// <summary>
		/// Potentiometer
		/// </summary>
		Potentiometer = 6
	}
}
