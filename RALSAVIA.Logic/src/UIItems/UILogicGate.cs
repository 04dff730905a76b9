/*
 * A block that adds nothing to UIOperator. Its three constructors build it new from a toolbox
 * item, from a saved operator, or as a copy of another UILogicGate.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    public class UILogicGate : UIOperator
    {
        public UILogicGate(ToolBoxItem toolBoxItem) : base(toolBoxItem)
        {
        }

        public UILogicGate(ISOperator deserializedOperator, ToolBoxItem toolBoxItem) : base(deserializedOperator, toolBoxItem)
        {
        }

        public UILogicGate(UILogicGate item) : base(item)
        {
        }
    }
}
