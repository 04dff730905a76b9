using System.Collections.ObjectModel;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.Operators;
using Ixrano.Taldanex.MVVMFramework.ViewModel;

namespace Ixrano.RALSAVIA.Application.ViewModels.Operator
{
    public  class OperatorViewModel : ViewModelBase
    {
        public OperatorViewModel(ProjectHandler projectHandler)
        {
            ProjectHandler = projectHandler;
            AddAvailableOperators();
        }

        private void AddAvailableOperators()
        {
            OperatorItems = new ObservableCollection<OperatorItemViewModel>();
            DigitalOperatorItems = new ObservableCollection<OperatorItemViewModel>();
            AnalogOperatorItems = new ObservableCollection<OperatorItemViewModel>();
            ValueItems = new ObservableCollection<OperatorItemViewModel>();

            var availableOperators = this.ProjectHandler.Project.ItemManager.OperatorManager.GetAvailableOperatorsInBicLanguageVersion();

            foreach (var toolBoxItem in availableOperators)
            {
                var operatorWithProject = this.ProjectHandler.Project.ItemManager.OperatorManager.GetAvailableOperators();
                var op = new OperatorItemViewModel(toolBoxItem, this.ProjectHandler.Project)
                {
                    IsAvailableInConfiguration = false
                };
                foreach (var item in operatorWithProject)
                {
                    if (item.Name == op.Enterprise.Name)
                    {
                        op.IsAvailableInConfiguration = true;
                        break;
                    }
                }
                
                OperatorItems.Add(op);

                switch (toolBoxItem.ItemType)
                {
                    case ItemType.Or:
                    case ItemType.Inversion:
                    case ItemType.Edge:
                    case ItemType.StartAndHold:
                    case ItemType.Timer:
                    case ItemType.Delay:
                    case ItemType.TimeEdge:
                    case ItemType.SignalLatch:
                    case ItemType.EdgeCount:
                    case ItemType.Persistence:
                    case ItemType.TimeOut:
                    case ItemType.Interruption:
                    case ItemType.ValidSignal:
                    case ItemType.EcuReset:
                        DigitalOperatorItems.Add(op);
                        break;
                    case ItemType.Signal:
                    case ItemType.Parameter:
                        DigitalOperatorItems.Add(op);
                        AnalogOperatorItems.Add(op);
                        ValueItems.Add(op);
                        break;
                    case ItemType.RangeCompare:
                    case ItemType.PartialRangeCompare:
                    case ItemType.EqualCompare:
                    case ItemType.VectorEqualCompare:
                    case ItemType.Addition:
                    case ItemType.Multiplication:
                    case ItemType.Subtraction:
                    case ItemType.Division:
                    case ItemType.Greater:
                    case ItemType.GreaterOrEqual:
                    case ItemType.Smaller:
                    case ItemType.SmallerOrEqual:
                    case ItemType.Limit:
                    case ItemType.LookUpTable:
                        AnalogOperatorItems.Add(op);
                        break;
                }
            }
        }

        public ObservableCollection<OperatorItemViewModel> OperatorItems { get; private set; }

        public ObservableCollection<OperatorItemViewModel> DigitalOperatorItems { get; private set; }

        public ObservableCollection<OperatorItemViewModel> AnalogOperatorItems { get; private set; }

        public ObservableCollection<OperatorItemViewModel> ValueItems { get; private set; }
        private ProjectHandler ProjectHandler { get; }
    }
}
