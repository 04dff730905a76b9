/*
 * Declares an output pin with a settable electrical characteristic, a read-only supported set, and
 * two transforms.
 */
using Obvavia.Graph;

namespace Obvavia.LanguageModel.Outputs
{
    public interface IOutputPin : IOutput
    {
        ElectricalCharacteristic ElectricalCharacteristic { get; set; }
        ElectricalCharacteristic[] SupportedElectricalCharacteristics { get; }

        void TransformToAnaloguePwmOutputPin();
        void TransformToGenericOutputPin();
        /// <summary>
        /// Each transform has its own flag to query.
        /// </summary>
        bool IsTransformedToAnaloguePwmOutputPin { get; }
        bool IsTransformedToGenericOutputPin { get; }
    }
}
