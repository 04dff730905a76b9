/*
 * Builds the operator palette once, at construction, from the operators of the project's language
 * version. Each operator is marked usable when the configuration's available operators contain one
 * with the same name. Every operator goes into OperatorItems and, by item type, into digital,
 * analog or value lists. Types that are not listed in the switch appear only in OperatorItems.
 * Nothing in the class rebuilds the lists after construction.
 */
using System.Collections.ObjectModel;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic;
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

            // The language version decides what is shown; the configuration's list only decides
            // what is available.
            var availableOperators = this.ProjectHandler.Project.ItemManager.OperatorManager.GetAvailableOperatorsInBicLanguageVersion();

            foreach (var toolBoxItem in availableOperators)
            {
                // The available list is fetched again for each operator, and matching uses exact,
                // case-sensitive name equality.
                var operatorWithProject = this.ProjectHandler.Project.ItemManager.OperatorManager.GetAvailableOperators();
                var op = new OperatorItemViewModel(toolBoxItem, this.ProjectHandler.Project)
                {
                    IsAvailableInConfiguration = false
                };
                // Example: if the language offers AND and TIMER but the configuration lists only
                // AND, both are shown and only AND can be added to the canvas.
                foreach (var item in operatorWithProject)
                {
                    if (item.Name == op.Enterprise.Name)
                    {
                        op.IsAvailableInConfiguration = true;
                        break;
                    }
                }
                
                OperatorItems.Add(op);

                // The same view model instance goes into each list it belongs to, so its
                // availability is the same everywhere.
                switch (toolBoxItem.ItemType)
                {
                    case ItemType.AND:
                    case ItemType.OR:
                    case ItemType.NOT:
                    case ItemType.TOGGLE:
                    case ItemType.SETRESET:
                    case ItemType.TIMER:
                    case ItemType.ONDELAYTIMER:
                    case ItemType.OFFDELAYTIMER:
                    case ItemType.PULSEGENERATOR:
                    case ItemType.SETRESETWITHPERSISTENT:
                    case ItemType.TOGGLEWITHPERSISTENT:
                    case ItemType.BOOLEANSWITCH:
                    case ItemType.DIGITALSWITCH:
                    case ItemType.PUSHBUTTON:
                    case ItemType.PUSHBUTTONWITHPERSISTENT:
                        DigitalOperatorItems.Add(op);
                        break;
                    // Constants and branches are the only types placed in the digital, analog and
                    // value lists at once.
                    case ItemType.CONSTANT:
                    case ItemType.BRANCH:
                        DigitalOperatorItems.Add(op);
                        AnalogOperatorItems.Add(op);
                        ValueItems.Add(op);
                        break;
                    case ItemType.COMPARE:
                    case ItemType.EQUALTO:
                    case ItemType.NOTEQUALTO:
                    case ItemType.ADD:
                    case ItemType.MULTIPLY:
                    case ItemType.SUBTRACT:
                    case ItemType.DIVIDE:
                    case ItemType.GREATERTHAN:
                    case ItemType.GREATERTHANOREQUALTO:
                    case ItemType.LESSTHAN:
                    case ItemType.LESSTHANOREQUALTO:
                    case ItemType.ANALOGUESWITCH:
                    case ItemType.STEPWISELINEARCONVERSION:
                    case ItemType.UNITSCALING:
                    case ItemType.CONVERSION:
                    case ItemType.SAMPLEANDHOLDWITHPERSISTENT:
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
