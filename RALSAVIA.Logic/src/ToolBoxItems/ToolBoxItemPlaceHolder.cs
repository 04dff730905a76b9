/*
 * A toolbox entry that keeps the place of a signal not chosen yet in a predefined scheme; the user
 * replaces it by dropping an unused signal on its block.
 */
using Obvavia.Graph;
using Ixrano.RALSAVIA.Infrastructure;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public class ToolBoxItemPlaceHolder : ToolBoxItem
    {
        public ToolBoxItemPlaceHolder(string name, ItemType itemType, IItem bicItem, int generatedId)
            : base(name, itemType, bicItem)
        {
            GeneratedId = generatedId;
        }

        public int GeneratedId { get; }
    }
}
