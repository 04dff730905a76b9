/*
 * Lays out a fault-search canvas by shifting every top-level item except inputs 50 units to the
 * right. It then passes the canvas to the expand-function-object algorithm, if one is set.
 */
using System.Linq;
using System.Windows.Controls;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.UIItems; 

namespace Ixrano.RALSAVIA.Logic.ItemPlacementAlgorithms
{
    /// <summary>
    /// Represent a <see cref="IItemPlacementAlgorithm"/> 
    /// specialised for items placed under <see cref="FaultSearchCanvas"/>
    /// </summary>
    public class FaultSearchPlacementAlgorithm : IItemPlacementAlgorithm
    {
        public FaultSearchPlacementAlgorithm()
        {
            this.ExpandFunctionObjectAlgorithm = new ExpandFunctionObjectPlacementAlgorithm();
        }

        public IItemPlacementAlgorithm ExpandFunctionObjectAlgorithm { get; set; }

        #region Methods
        public void PlaceItems(DesignerCanvas designerCanvas)
        {
            if (designerCanvas == null)
            {
                return;
            }

            // Only shallow items move, and each call shifts them again, so running this twice
            // moves them 100 units from where they started.
            foreach (var item in designerCanvas.GetUIItemsShallow().Where(i => !(i is UIInput)))
            {
                item.Left = item.Left + 50;
                Canvas.SetLeft(item, item.Left);
            }

            // The property may be set to null to skip the expand step.
            ExpandFunctionObjectAlgorithm?.PlaceItems(designerCanvas);
        }
        #endregion
    }
}
