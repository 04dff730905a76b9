/*
 * Enumerates signal representations: digital, instrument, analogue and potentiometer, with PWM
 * frequency and duty-cycle variants of instrument and analogue.
 */
using Obvavia.LanguageModel.Inputs;
using Obvavia.LanguageModel.Outputs;

namespace Obvavia.LanguageModel
{
    public enum SignalRepresentationType
    {
        Digital,
        Instrument,
        InstrumentPwmFrequency,
        InstrumentPwmDutyCycle,
        Analogue,
        AnaloguePwmFrequency,
        AnaloguePwmDutyCycle,
        Potentiometer
    }
}
