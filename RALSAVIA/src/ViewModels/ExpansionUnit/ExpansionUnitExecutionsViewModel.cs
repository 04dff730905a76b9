/*
 * Builds one selectable wrapper per expansion unit execution and tracks which one is chosen. The
 * constructor picks the initial choice and records it as OriginalSelection. From then on the
 * SelectedExpansionUnitExecution setter deselects every other wrapper and sets IsDirty from a
 * comparison with that recorded choice.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrano.RALSAVIA.Logic.ExpansionUnits;
using Ixrano.Taldanex.MVVMFramework.ViewModel;

namespace Ixrano.RALSAVIA.Application.ViewModels.ExpansionUnit
{
    public class ExpansionUnitExecutionsViewModel : ViewModelBase
    {
        private ExpansionUnitExecutionViewModel _selectedExpansionUnitExecution;
        private bool _isDirty;

        internal ExpansionUnitExecutionsViewModel(IEnumerable<ExpansionUnitExecution> expansionUnitExecutions, string name,
            string fpc)
        {
            ExpansionUnitExecutions = new List<ExpansionUnitExecutionViewModel>();
            Name = name;
            foreach (var expansionUnitExecution in expansionUnitExecutions)
            {
                // The same fpc value is written onto every model before it is wrapped, so building
                // this view model changes the models.
                expansionUnitExecution.Fpc = fpc;
                var expansionUnitExecutionViewModel = new ExpansionUnitExecutionViewModel(expansionUnitExecution);
                ExpansionUnitExecutions.Add(expansionUnitExecutionViewModel);

                if (expansionUnitExecutionViewModel.IsSelected)
                {
                    // If several models are already used, each later one replaces the earlier
                    // choice and deselects it. The last used execution in the sequence therefore
                    // ends up selected.
                    SelectedExpansionUnitExecution = expansionUnitExecutionViewModel;
                }
            }

            // This is the fallback when no model is used: the first execution-without entry is
            // chosen, or null if there is none, and null makes the setter deselect every wrapper.
            if (SelectedExpansionUnitExecution == null)
            {
                SelectedExpansionUnitExecution =
                    ExpansionUnitExecutions.FirstOrDefault(p => p.IsExecutionWithOut);
            }

            OriginalSelection = SelectedExpansionUnitExecution;
        }

        public string Name { get; }

        public List<ExpansionUnitExecutionViewModel> ExpansionUnitExecutions { get; }

        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                _isDirty = value;
                OnPropertyChanged("IsDirty");
            }
        }

        public ExpansionUnitExecutionViewModel SelectedExpansionUnitExecution
        {
            get => _selectedExpansionUnitExecution;
            set
            {
                _selectedExpansionUnitExecution = value;
                if (_selectedExpansionUnitExecution != null)
                {
                    _selectedExpansionUnitExecution.IsSelected = true;
                }

                foreach (var expansionUnitExecution in
                    ExpansionUnitExecutions.Where(p => p != value))
                {
                   expansionUnitExecution.IsSelected = false; 
                }

                // During the constructor OriginalSelection is still null, so the initial
                // assignment leaves IsDirty false. With no original choice IsDirty can never
                // become true, and picking the original again clears it.
                if (OriginalSelection != null && OriginalSelection != SelectedExpansionUnitExecution)
                {
                    IsDirty = true;
                }
                else
                {
                    IsDirty = false;
                }
            }
        }

        private ExpansionUnitExecutionViewModel OriginalSelection { get; }
    }
}
