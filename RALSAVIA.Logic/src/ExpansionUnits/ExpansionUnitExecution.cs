/*
 * One execution (FPC variant) of an expansion unit: its names and description from the resource
 * data, the reconfiguration that selects it in the control unit, and the toolbox tree of the
 * signals it adds. IsUsed tells whether it is the execution configured for the project; the
 * execution "without" stands for the unit not being fitted.
 */
using System.ComponentModel;
using Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic.ExpansionUnits
{
    public class ExpansionUnitExecution : INotifyPropertyChanged
    {
        private bool _isUsed;

        public ExpansionUnitExecution(IExpansionUnitExecution execution, string fpc, CategoryBase categoryStructure)
        {
            Name = execution.Name;
            NamePresentation = execution.NamePresentation;
            Description = execution.Description;
            FPCVariant = execution.FPCVariant ?? string.Empty;
            Reconfig = execution.Reconfig;
            Fpc = fpc;
            CategoryStructure = categoryStructure;
            IsRebuildPossible = true;
        }

        /// <summary>The execution that means the unit is not fitted: no variant and no signals; its reconfiguration clears the unit's value.</summary>
        public ExpansionUnitExecution(string name, string namePresentation, string fpc, IReconfig reconfig)
        {
            Name = name;
            NamePresentation = namePresentation;
            Description = string.Empty;
            FPCVariant = string.Empty;
            Reconfig = reconfig;
            Fpc = fpc;
            IsExecutionWithout = true;
            IsRebuildPossible = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; }

        public string NamePresentation { get; }

        public string Description { get; }

        public string Fpc { get; set; }

        public string FPCVariant { get; }

        public IReconfig Reconfig { get; }

        /// <summary>The toolbox tree of the signals this execution adds, or null.</summary>
        public CategoryBase CategoryStructure { get; }

        public bool IsExecutionWithout { get; }

        public bool IsRebuildPossible { get; set; }

        public bool IsUsed
        {
            get { return _isUsed; }
            set
            {
                if (_isUsed == value)
                {
                    return;
                }

                _isUsed = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsUsed)));
            }
        }

        public override string ToString() => NamePresentation;
    }
}
