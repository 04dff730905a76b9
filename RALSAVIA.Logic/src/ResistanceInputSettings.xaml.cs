/*
 * Lets the user switch a resistance input between its low and high range through a two-entry combo
 * box. The constructor preselects the entry that matches the input's current range. Each selection
 * change applies the chosen range to the UIInput, marks the project changed, revalidates it and
 * reports an update to the canvas.
 */
using System.Windows;
using System.Windows.Input;
using Obvavia.LanguageModel.Inputs;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic
{
    /// <summary>
    /// Interaction logic for ResistanceInputSettings.xaml
    /// </summary>
    public partial class ResistanceInputSettings
    {
        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="item">The item to change settings for</param>
        /// <param name="designerCanvas"></param>
        public ResistanceInputSettings(UIInput item, DesignerCanvas designerCanvas)
        {
            InitializeComponent();
            // Item and DesignerCanvas are set before InitSettings because preselecting an entry
            // raises SelectionChanged, and its handler uses both.
            this.Item = item;
            this.DesignerCanvas = designerCanvas;
            InitSettings(item);
        }

        public UIInput Item { get; private set; }

        public DesignerCanvas DesignerCanvas { get; private set; }

        private void InitSettings(UIInput input)
        {
            // A language item that is not an IResistanceInputPin gives null, which matches no
            // case, so nothing is preselected.
            switch ((input.LanguageItem as IResistanceInputPin)?.ResistanceRange)
            {
                case ResistanceRange.Low:
                    _lowSideItem.IsSelected = true;
                    break;
                case ResistanceRange.High:
                    _highSideItem.IsSelected = true;
                    break;
            }
        }

        private void ResistanceComboBoxOnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (_highSideItem.IsSelected)
            {
                Item.SwitchResistanceRange(Infrastructure.ResistanceRange.High);
            }
            else if (_lowSideItem.IsSelected)
            {
                Item.SwitchResistanceRange(Infrastructure.ResistanceRange.Low);
            }
            // Runs for every selection change, even when neither entry ends up selected.
            Project.Instance.HasUnsavedChanges = true;
            Project.Instance.ValidateProject();
            this.DesignerCanvas.SchemaChanged(Interface.Operation.Update, Item);
        }

        private void ComboBoxOnMouseMove(object sender, MouseEventArgs e)
        {
            // Marking MouseMove handled stops it from bubbling to parent elements.
            e.Handled = true;
        }
    }
}
