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
    }
}
