/*
 * A toolbox entry for a predefined function object of the resource data; dropping it creates a
 * function block whose inner scheme the resource function object describes.
 */
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public class ToolBoxItemIxranoDefinedFunctionObject : ToolBoxItem
    {
        public ToolBoxItemIxranoDefinedFunctionObject(IFunctionObject functionObject, ItemType itemType = ItemType.FUNCTION_OBJECT_IXRANO_DEFINED)
            : base(functionObject.Name, itemType, null)
        {
            FunctionObject = functionObject;
            OriginalPresentationText = functionObject.NamePresentation ?? functionObject.Name;
            Description = functionObject.Description;
        }

        public IFunctionObject FunctionObject { get; }
    }
}
