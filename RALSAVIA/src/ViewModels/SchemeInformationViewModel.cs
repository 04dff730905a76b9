/*
 * Holds the fault search window and the scheme information view so that the list of schemes can be
 * redrawn on request. UpdateList refreshes and re-lays out the view's list box, and
 * SchemeInformationView must be assigned before it is called.
 */
using System.Windows.Controls;
using Ixrano.RALSAVIA.Application.FaultSearch;
using Ixrano.RALSAVIA.Application.View;
using Ixrano.Taldanex.MVVMFramework.ViewModel;

namespace Ixrano.RALSAVIA.Application.ViewModels
{
    public class SchemeInformationViewModel : ViewModelBase
    {
        internal SchemeInformationViewModel() { }

        public FaultSearchWindow FaultSearchWindow { get; set; }

        public SchemeInformationView SchemeInformationView { get; set; }

        public void UpdateSchemes(FaultSearchWindow faultSearchWindow)
        {
            FaultSearchWindow = faultSearchWindow;
        }

        public void UpdateList(int index)
        {
            SchemeInformationView.SchemesListBox.Items.Refresh();
            SchemeInformationView.SchemesListBox.UpdateLayout();
        }
    }
}
