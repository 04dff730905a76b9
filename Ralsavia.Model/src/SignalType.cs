/*
 * Signal kinds, whose values differ from PossibleSignalType: Instrument is 3 here but 2 there.
 */
namespace Ralsavia.Model
{
	public enum SignalType 
	{
		Digital = 0,
		Analogue = 1,
		Unknown = 2,
		Instrument = 3,
		Potentiometer = 4
    }
}
