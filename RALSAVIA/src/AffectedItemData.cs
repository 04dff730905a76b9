/*
 * Pairs one UI item with the scheme record that owns it. The display name is copied from the
 * item's toolbox entry once, at construction, so a null item or toolbox item throws here.
 */
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Application
{
    public class AffectedItemData
    {
        #region Constructors

        public AffectedItemData(UIItem uiItem, AffectedSchemeData parent)
        {
            // Later changes to the toolbox text are not reflected in Name.
            Name = uiItem.ToolBoxItem.PresentationText;
            UIItem = uiItem;
            Parent = parent;
        }

        #endregion

        #region Properties

        public AffectedSchemeData Parent { get; private set; }

        public string Name { get; private set; }
          
        public UIItem UIItem { get; private set; }

        #endregion
    }
}
