/*
 * An expansion unit the product may be fitted with: its executions from the resource data, led by
 * the execution "without" (not fitted), and the execution configured for the project. Changing the
 * configured execution marks which execution is used and raises ConfiguredExpansionUnitExecutionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits;

namespace Ixrano.RALSAVIA.Logic.ExpansionUnits
{
    public class ExpansionUnit : INotifyPropertyChanged
    {
        /// <summary>Value of the unit's reconfiguration identifier that means "not fitted".</summary>
        public const string NotFittedReconfigValue = "0";

        private ExpansionUnitExecution _configuredExpansionUnitExecution;

        public ExpansionUnit(IExpansionUnit expansionUnit, Func<IExpansionUnitExecution, ToolBoxItems.CategoryBase> categoryStructureOf)
        {
            Name = expansionUnit.Name;
            NamePresentation = expansionUnit.NamePresentation;
            FPC = expansionUnit.FPC;

            var executions = (expansionUnit.Executions ?? new List<IExpansionUnitExecution>())
                .Select(e => new ExpansionUnitExecution(e, FPC, categoryStructureOf?.Invoke(e)))
                .ToList();
            string reconfigId = executions.Select(e => e.Reconfig?.ReconfigID).FirstOrDefault(id => !string.IsNullOrEmpty(id)) ?? Name;
            var without = new ExpansionUnitExecution(Name + "Without", "Without " + NamePresentation, FPC,
                new ExpansionUnitReconfig(reconfigId, NotFittedReconfigValue));

            ExpansionUnitExecutions = new List<ExpansionUnitExecution> { without };
            ExpansionUnitExecutions.AddRange(executions);
            ConfiguredExpansionUnitExecution = without;
        }

        public event EventHandler ConfiguredExpansionUnitExecutionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; }

        public string NamePresentation { get; }

        public string FPC { get; }

        public List<ExpansionUnitExecution> ExpansionUnitExecutions { get; }

        /// <summary>The execution the project is configured with; null counts as "without".</summary>
        public ExpansionUnitExecution ConfiguredExpansionUnitExecution
        {
            get { return _configuredExpansionUnitExecution; }
            set
            {
                var execution = value ?? ExpansionUnitExecutions.FirstOrDefault(e => e.IsExecutionWithout);
                if (execution == _configuredExpansionUnitExecution)
                {
                    return;
                }

                _configuredExpansionUnitExecution = execution;
                foreach (var expansionUnitExecution in ExpansionUnitExecutions)
                {
                    expansionUnitExecution.IsUsed = expansionUnitExecution == execution;
                }

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ConfiguredExpansionUnitExecution)));
                ConfiguredExpansionUnitExecutionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Configures the execution with the given FPC variant (none or unknown: "without").</summary>
        public void ConfigureFpcVariant(string fpcVariant)
        {
            ConfiguredExpansionUnitExecution = string.IsNullOrEmpty(fpcVariant)
                ? null
                : ExpansionUnitExecutions.FirstOrDefault(e => !e.IsExecutionWithout && e.FPCVariant == fpcVariant);
        }
    }
}
