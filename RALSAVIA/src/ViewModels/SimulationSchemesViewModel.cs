/*
 * Lists the project's schemes with their statuses for simulation. When one is selected, its canvas
 * becomes the simulate window's canvas with simulation mode switched on.
 */
using System.Collections.ObjectModel;
using Ixrano.RALSAVIA.Logic;
using Ixrano.Taldanex.MVVMFramework.ViewModel;

namespace Ixrano.RALSAVIA.Application.ViewModels
{
    public class SimulationSchemesViewModel : ViewModelBase
    {
        private ObservableCollection<SchemeAndStatus> _schemesAndStatuses;
        
        private readonly SimulateWindow _window;
        private SchemeAndStatus _selected;


        
        public DesignerCanvas DesignerCanvas{ get; set;}

        internal SimulationSchemesViewModel(SimulateWindow window)
        {
            _window = window;
        }

        public ObservableCollection<SchemeAndStatus> SchemeAndStatuses
        {
            get => _schemesAndStatuses;
            private set
            {
                _schemesAndStatuses = value;
                OnPropertyChanged(() => SchemeAndStatuses);
            }
        }

        public SchemeAndStatus SelectedItem
        {
            get => _selected;
            set
            {
                // Clearing the selection with null leaves the window showing the last selected
                // canvas.
                if (value != null)
                {
                    // The window's canvas is replaced first, so the SimulationMode flag below is
                    // set on the newly selected scheme's canvas.
                    this._window.DesignerCanvas = value.DesignerCanvas;
                    this._window.DesignerCanvas.SimulationMode = true;
                }

                _selected = value;
                OnPropertyChanged(()=> SelectedItem);
            }
        }

        public void UpdateSchemes(Project project)
        {
            // A null project is ignored, and the list shown before stays in place.
            if (project == null)
            {
                return;
            }

            SchemeAndStatuses = project.SchemesAndStatuses;
        }
    }
}
