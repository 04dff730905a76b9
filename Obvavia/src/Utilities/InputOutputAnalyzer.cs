using System.Linq;
using Obvavia.Graph;
using Obvavia.LanguageModel;

namespace Obvavia.Utilities
{
    /// <summary>
    /// Tells the signal type of an input or output and what it supports.
    /// </summary>
    internal static class InputOutputAnalyzer
    {
        /// <summary>
        /// The signal type of an input is that of its output connector, of an output that of its
        /// (first) input connector.
        /// </summary>
        public static SignalType GetSignalType(InputOutput inputOutput)
        {
            var connector = inputOutput is Input ? inputOutput.OutputConnectors.FirstOrDefault() : inputOutput.InputConnectors.FirstOrDefault();
            return connector?.SignalType ?? SignalType.Unknown;
        }

        /// <summary>
        /// True if the input or output has both analogue PWM signal representations (frequency and duty cycle).
        /// </summary>
        public static bool HasAnaloguePwmSupport(InputOutput inputOutput)
        {
            var types = inputOutput.AllSignalRepresentations.Select(signalRepresentation => signalRepresentation.Type).ToList();
            return types.Contains(SignalRepresentationType.AnaloguePwmFrequency) && types.Contains(SignalRepresentationType.AnaloguePwmDutyCycle);
        }
    }
}
