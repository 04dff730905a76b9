using Obvavia.LanguageModel;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Resource.IO;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public class ToolBoxItemOutput : ToolBoxItemInputOutput
    {
        public ToolBoxItemOutput(string name, ItemType itemType, IOutput bicItem, IRalsaviaIo ralsaviaIo = null)
            : base(name, itemType, bicItem, ralsaviaIo)
        {
        }

        /// <summary>True when the output may be placed in more than one scheme.</summary>
        public bool IsMultipleUsesAllowed => (BicItem as IOutput)?.MultipleUseAllowed ?? false;

        /// <summary>True when the output can also be driven as an analogue PWM signal (frequency and duty cycle).</summary>
        public bool HasPWMSupport => (BicItem as IOutput)?.HasAnaloguePwmSupport() ?? false;
    }
}
