/*
 * A block that adds nothing to UIOperator. Its three constructors build it from a toolbox item,
 * from a saved operator, or as a copy of another UINOT.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    public class UINOT : UIOperator
    {
        public UINOT(ToolBoxItem toolBoxItem) : base(toolBoxItem)
        {
        }

        public UINOT(ISOperator deserializedOperator, ToolBoxItem toolBoxItem) : base(deserializedOperator, toolBoxItem)
        {
        }

        public UINOT(UINOT item) : base(item)
        {
        }
    }
}
