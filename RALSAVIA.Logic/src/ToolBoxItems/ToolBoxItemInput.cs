/*
 * A toolbox input signal that adds the activation of a digital input pin, read from its language
 * item, and a reset of the activation-forbidden flag.
 */
using Obvavia.LanguageModel;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Resource.IO;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public class ToolBoxItemInput : ToolBoxItemInputOutput
    {
        public ToolBoxItemInput(string name, ItemType itemType, IInput bicItem, IRalsaviaIo ralsaviaIo = null)
            : base(name, itemType, bicItem, ralsaviaIo)
        {
        }

        /// <summary>How a digital input pin is activated; NotApplicable for other inputs.</summary>
        public SwitchActivation SwitchActivation
        {
            get
            {
                // Items that are not digital input pins give null here, which matches no case and
                // ends as NotApplicable. The library's activation values are copied to the
                // same-named infrastructure enum.
                switch ((BicItem as Obvavia.LanguageModel.Inputs.IDigitalInputPin)?.SwitchActivation)
                {
                    case Obvavia.LanguageModel.Inputs.SwitchActivation.ActiveHigh:
                        return SwitchActivation.ActiveHigh;
                    case Obvavia.LanguageModel.Inputs.SwitchActivation.ActiveLow:
                        return SwitchActivation.ActiveLow;
                    default:
                        return SwitchActivation.NotApplicable;
                }
            }
        }

        /// <summary>Clears the activation-forbidden flag that the live simulation set from the control unit.</summary>
        public void ResetIo()
        {
            // Only this flag is cleared. Other state of the item stays as it is.
            IsIOActivationForbidden = false;
        }
    }
}
