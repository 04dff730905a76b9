/*
 * Lays out the inner canvas of every expanded function block of a canvas, so its items keep out of
 * each other's way.
 */
using System.Linq;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic.ItemPlacementAlgorithms
{
    public class ExpandFunctionObjectPlacementAlgorithm : IItemPlacementAlgorithm
    {
        public void PlaceItems(DesignerCanvas designerCanvas)
        {
            if (designerCanvas == null)
            {
                return;
            }

            foreach (var functionObject in designerCanvas.GetUIItemsShallow().OfType<UIFunctionObject>().Where(f => f.IsExpanded && f.DesignerCanvas != null))
            {
                functionObject.DesignerCanvas.TraverseGraphAndPlaceItems();
                PlaceItems(functionObject.DesignerCanvas);
            }
        }
    }
}
