/*
 * Wraps an expansion unit for display and builds a child view model from the unit's executions,
 * name and FPC. Selection changes in that child reach the unit only when CommitChanges runs.
 */
using System;
using System.Linq;
using Ixrano.RALSAVIA.Logic.ExpansionUnits;

namespace Ixrano.RALSAVIA.Application.ViewModels.ExpansionUnit
{
    public class ExpansionUnitViewModel
    {
        internal ExpansionUnitViewModel(Logic.ExpansionUnits.ExpansionUnit expansionUnit)
        {

            this.Enterprise = expansionUnit;
            this.ExpansionUnitExecutionsViewModel = new ExpansionUnitExecutionsViewModel(expansionUnit.ExpansionUnitExecutions, expansionUnit.Name, expansionUnit.FPC);
        }
        private Logic.ExpansionUnits.ExpansionUnit Enterprise { get; }


        public String NamePresentation => this.Enterprise.NamePresentation;

        public String Name => this.Enterprise.Name;

        public ExpansionUnitExecutionsViewModel ExpansionUnitExecutionsViewModel { get; }

        public void CommitChanges()
        {
            // FirstOrDefault takes the earliest selected execution in list order, so list order
            // decides which one wins if several are selected. With none selected, the result is
            // null.
            var highestPrioSelection = this.ExpansionUnitExecutionsViewModel.ExpansionUnitExecutions.FirstOrDefault((e) => e.IsSelected == true);
            // A null selection clears the unit's configured execution instead of leaving the old
            // one.
            this.Enterprise.ConfiguredExpansionUnitExecution = highestPrioSelection?.Enterprise;
        }
    }
}
