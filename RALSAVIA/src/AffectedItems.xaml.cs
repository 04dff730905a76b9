/*
 * Confirmation dialog that lists the UI items affected by a change, grouped by the scheme canvas
 * they sit on, and reports the user's choice through DialogResult: true for continue, false for
 * cancel. The constructor groups the items into AffectedSchemeData entries exposed by Items for
 * the XAML bindings. Pressing the mouse on a listed entry switches to that item's scheme,
 * refreshes the current canvas and makes the item signal itself.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixrano.RALSAVIA.Application
{
    using System;
    using System.Windows;

    using Logic;
    using Logic.UIItems;

    /// <summary>
    /// Interaction logic for AffectedItems.xaml
    /// </summary>
    public partial class AffectedItems
    {

        /// <summary>
        /// uiItems is enumerated once, and items whose Parent is not a DesignerCanvas are left out,
        /// so the dialog can show fewer items than it was given.
        /// </summary>
        public AffectedItems(IEnumerable<UIItem> uiItems)
        {
            InitializeComponent();
            this.DataContext = this;
            this.Items = new List<AffectedSchemeData>();

            // Collects items per canvas: with A and B on canvas X and C on canvas Y this ends as X
            // holding A and B and Y holding C, and each canvas becomes one AffectedSchemeData.
            var schemeAffectedItemList = new Dictionary<DesignerCanvas, List<UIItem>>();
            foreach (var uiItem in uiItems)
            {
                DesignerCanvas parentCanvas = uiItem.Parent as DesignerCanvas;
                if (parentCanvas != null)
                {
                    if (!schemeAffectedItemList.ContainsKey(parentCanvas))
                    {
                        schemeAffectedItemList.Add(parentCanvas, new List<UIItem>());
                    }
                    schemeAffectedItemList[parentCanvas].Add(uiItem);
                }
            }

            foreach (var affected in schemeAffectedItemList)
            {
                AffectedSchemeData affectedSchemeData = new AffectedSchemeData(affected.Key);
                foreach (var item in affected.Value)
                {
                    affectedSchemeData.AffectedItems.Add(new AffectedItemData(item, affectedSchemeData));
                }
                this.Items.Add(affectedSchemeData);
            }


            // With no active window the dialog has no owner and centres on the screen; any failure
            // while looking one up also leaves it unowned.
            try
            {
                Window owner = Utils.ActiveWindow();

                if (owner != null)
                {
                    this.Owner = owner;
                }
                else
                {
                    this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    this.Owner = null;
                }
            }
            catch (Exception)
            {
                this.Owner = null;
            }
        }


        public List<AffectedSchemeData> Items { get; private set; }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void ContinueButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void VisualizeItem(AffectedItemData affectedItemData)
        {
            if (affectedItemData != null)
            {
                Utils.ChangeScheme(affectedItemData.Parent.SchemeName);
                Logic.HelpClasses.Utility.Refresh(Logic.Project.Instance.CurrentCanvas);
                affectedItemData.UIItem.TriggerNotificationOnAffectedItem();
            }
        }

        void ListBoxPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var source = sender as FrameworkElement;
            if (source != null)
            {
                VisualizeItem(source.DataContext as AffectedItemData);
            }

        }

    }
}
