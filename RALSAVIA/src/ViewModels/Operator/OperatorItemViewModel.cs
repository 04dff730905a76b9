/*
 * Wraps one toolbox operator for the operator palette and offers two commands. One raises OnSelect
 * with the wrapped item. The other adds the item to the project's current canvas, but only when
 * IsAvailableInConfiguration is set.
 */
using System;
using System.Windows.Input;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.Taldanex.MVVMFramework.Command;
using Ixrano.Taldanex.MVVMFramework.ViewModel;

namespace Ixrano.RALSAVIA.Application.ViewModels.Operator
{
    public class OperatorItemViewModel : ViewModelBase
    {
        private ICommand _updateDescriptionCommand;
        private ICommand _addOperatorToSchemeCommand;

        public event SelectedItem OnSelect;

        public OperatorItemViewModel(ToolBoxItem toolBoxItem, Project project)
        {
            Enterprise = toolBoxItem;
            Project = project;
        }

        /// <summary>
        /// Set by OperatorViewModel after matching names against the configuration's operators;
        /// while it is false, AddOperatorToScheme does nothing.
        /// </summary>
        public Boolean IsAvailableInConfiguration { get; set; }

        public ToolBoxItem Enterprise { get; }

        #region Commands

        public ICommand UpdateDescriptionCommand => _updateDescriptionCommand ??
                                                    (_updateDescriptionCommand =
                                                       new RelayCommand(UpdateDescription, param => true));

        public ICommand AddOperatorToSchemeCommand => _addOperatorToSchemeCommand ??
                                                      (_addOperatorToSchemeCommand =
                                                         new RelayCommand(AddOperatorToScheme, param => true));

        #endregion

        #region Private Methods

        private Project Project { get; }

        private void UpdateDescription(Object parameter)
        {
            // The command parameter is ignored, and nothing happens when no handler is attached.
            OnSelect?.Invoke(Enterprise);
        }

        private void AddOperatorToScheme(Object parameter)
        {
            if (IsAvailableInConfiguration)
            {
                // Uses whatever canvas is current when the command runs, not the one that was
                // current at construction.
                Project.CurrentCanvas.AddItem(Enterprise);
            }
        }

        #endregion
    }
}
