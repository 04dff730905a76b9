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
    }
}
