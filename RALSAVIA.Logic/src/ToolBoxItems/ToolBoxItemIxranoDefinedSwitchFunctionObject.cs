/*
 * A predefined function object that is a switch of the vehicle: it carries the function interface
 * (FID, image) it is wired to.
 */
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public class ToolBoxItemIxranoDefinedSwitchFunctionObject : ToolBoxItemIxranoDefinedFunctionObject
    {
        public ToolBoxItemIxranoDefinedSwitchFunctionObject(IFunctionObject functionObject, IFunctionInterface functionInterface)
            : base(functionObject, ItemType.FUNCTION_OBJECT_IXRANO_DEFINED_SWITCH)
        {
            FunctionInterface = functionInterface;
        }

        public IFunctionInterface FunctionInterface { get; }
    }
}
