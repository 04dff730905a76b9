/*
 * Code-behind for the simulation scheme list that keeps the list box selection in step with the
 * project's current scheme. When the project singleton raises its scheme-change event, the
 * matching designer canvas is looked up, and the list item with the same scheme name becomes
 * selected.
 */
using System.Linq;
using System.Windows.Controls;
using Ixrano.RALSAVIA.Logic;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.RALSAVIA.Application.View
{
    /// <summary>
    /// Interaction logic for SimulationSchemesView.xaml
    /// </summary>
    public partial class SimulationSchemesView : UserControl
    {
        public SimulationSchemesView()
        {
            this.InitializeComponent();
            Project.Instance.ChangeSimulationSchemeEvent += LoadCanvasBySchemeName;
        }

        private void LoadCanvasBySchemeName(string schemeName)
        {
            // A null name leaves the current selection untouched.
            if (schemeName == null) return;
            DesignerCanvas designerCanvas = Project.Instance.GetDesignerCanvas(schemeName);
            if (designerCanvas == null)
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("LoadCanvasBySchemeName(): _canvas is null");
                return;
            }
            LoadCanvas(designerCanvas);
        }

        private void LoadCanvas(DesignerCanvas designerCanvas)
        {
            if (designerCanvas == null)
            {
                return;
            }
            // Cast expects every list item to be a SchemeAndStatus. Only the first match is
            // selected; if none matches, the selection stays as it was.
            foreach (var schemeAndStatus in SchemesListBox.Items.Cast<SchemeAndStatus>().Where(s => s.SchemeName == designerCanvas.SchemaName))
            {
                SchemesListBox.SelectedItem = schemeAndStatus;
                break;
            }
        }
    }
}
