/*
 * View model that exposes the project's internal variables and adds new ones. It keeps no list of
 * its own: the manager and its collection are read through the ProjectHandler on each access, so
 * they follow whichever project the handler currently holds. Adding creates a blank
 * InternalVariable. When the manager reports it has run out of identifiers, the view model raises
 * NoMoreSpaceForInternalVariables instead of letting the exception escape.
 */
namespace Ixrano.RALSAVIA.Application.ViewModels
{
    using System;
    using System.Windows.Input;

    using Ixrano.RALSAVIA.Logic;

    using Ixrano.Taldanex.MVVMFramework.Command;
    using Ixrano.Taldanex.MVVMFramework.ViewModel;

    using System.Collections.ObjectModel;

    using Obvavia.InternalVariables;
    using Obvavia.SignalConfig;

    using Ixrano.RALSAVIA.Logic.ToolBoxItems;
    using Ixrano.Taldanex.LogFramework;
    using Ixrano.RALSAVIA.PresentationFramework;


    public class InternalVariableViewModel : ViewModelBase
	{
	    public event EventHandler NoMoreSpaceForInternalVariables;
	    private readonly ProjectHandler _projectHandler;
	    private InternalVariableManager _internalVariableManager => _projectHandler.Project.InternalVariableManager;

        private ICommand _addVariableCommand;

        private CategoryBase _selectedCategoryBase;
	    public CategoryBase SelectedCategoryBase
	    {
	        get { return _selectedCategoryBase; }
	        set
	        {
	            // The flag on the previously selected category is cleared before the new one is
	            // marked, so this property flags at most one category; assigning null clears the
	            // selection.
	            if (_selectedCategoryBase != null)
	            {
	                _selectedCategoryBase.IsSelected = false;
	            }
	            _selectedCategoryBase = value;
	            if (_selectedCategoryBase != null)
	            {
	                _selectedCategoryBase.IsSelected = true;
	            }
	        }
        }

        internal InternalVariableViewModel(ProjectHandler projectHandler)
        {
            _projectHandler = projectHandler;
        }

        public ObservableCollection<CategoryBase> InternalVariables => _internalVariableManager.InternalVariables;    

        /// <summary>
        /// Created on first access and then reused; it is always executable and ignores its
        /// parameter.
        /// </summary>
        public ICommand AddVariableCommand => _addVariableCommand ?? (_addVariableCommand = new RelayCommand(param => AddVariable(), param => true));

		public void AddVariable()
		{
			var internalVariable = new InternalVariable();
			try
			{
                _internalVariableManager.AddInternalVariable(internalVariable);
            }
		    catch (NotEnoughIdentifiersException)
		    {
		        // Raised without a null check, so a subscriber is expected to be attached before
		        // this case can occur.
		        NoMoreSpaceForInternalVariables.Invoke(this, new EventArgs());
            }
		}
	}
}
