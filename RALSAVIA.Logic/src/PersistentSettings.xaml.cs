/*
 * Lets the user mark one operator as persistent through a single check box that both shows and
 * sets its IsPersistent flag. Checking and unchecking run the same handler. It writes the flag
 * only when the operator implements IPersistent, then marks the project unsaved, revalidates it
 * and reports an update of the operator to the canvas.
 */
using System.Windows.Controls;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.Logic.Interface;
using System.Windows;

namespace Ixrano.RALSAVIA.Logic
{
    /// <summary>
    /// Interaction logic for PersistentSettings.xaml
    /// </summary>
    public partial class PersistentSettings : UserControl
    {
        public PersistentSettings(Project project, DesignerCanvas parent, UIOperator item)
        {
            InitializeComponent();
            DataContext = this;
            ParentCanvas = parent;
            Item = item;
            Project = project;

            // Runs after Item, Project and ParentCanvas are set, because setting IsChecked to true
            // raises Checked, and that handler uses all three.
            InitializeRadioButtonsValue();

        }

        private void InitializeRadioButtonsValue()
        {
            if (Item is IPersistent persistent)
            {
                CheckBox.IsChecked = persistent.IsPersistent;
            }
        }

        public Project Project { get; }
        public DesignerCanvas ParentCanvas { get; }
        public UIOperator Item { get; }

        private void SubmitPersistentState(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if(Item is IPersistent persistent)
            {
                persistent.IsPersistent = checkBox.IsChecked.Value;
            }

            OnConnectorCountChanged();
        }


        // Code for trigger che evaluation of item if connectors number has changed
        private void OnConnectorCountChanged()
        {
            Project.HasUnsavedChanges = true;
            Project.ValidateProject();
            ParentCanvas.SchemaChanged(Operation.Update, Item);
        }
    }
}
