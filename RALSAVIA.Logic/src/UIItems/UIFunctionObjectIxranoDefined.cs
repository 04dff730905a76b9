/*
 * A canvas block for a predefined function object, built from a
 * ToolBoxItemIxranoDefinedFunctionObject. It adds no behaviour of its own and hands each of its
 * three ways of being built to UIFunctionObject.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    public class UIFunctionObjectIxranoDefined : UIFunctionObject
    {
        public UIFunctionObjectIxranoDefined(ToolBoxItemIxranoDefinedFunctionObject toolBoxItem, Obvavia.LanguageModel.IFunctionObject functionObject,
            DesignerCanvas parentDesignerCanvas, bool fromLanguageManager) : base(toolBoxItem, functionObject, parentDesignerCanvas)
        {
        }

        /// <summary>
        /// Rebuilds a block from a saved project item, passing the merge information unchanged to
        /// the base.
        /// </summary>
        public UIFunctionObjectIxranoDefined(ISFunctionObject deserializedFunctionObject, ToolBoxItemIxranoDefinedFunctionObject toolBoxItem,
            Obvavia.LanguageModel.IFunctionObject functionObject, DesignerCanvas parentDesignerCanvas, MergeInformation mergeInformation)
            : base(deserializedFunctionObject, toolBoxItem, functionObject, parentDesignerCanvas, mergeInformation)
        {
        }

        /// <summary>
        /// Copies an existing block onto the given canvas through the base copy constructor.
        /// </summary>
        public UIFunctionObjectIxranoDefined(UIFunctionObjectIxranoDefined uiFunctionObjectIxranoDefined, DesignerCanvas parentDesignerCanvas)
            : base(uiFunctionObjectIxranoDefined, parentDesignerCanvas)
        {
        }
    }
}
