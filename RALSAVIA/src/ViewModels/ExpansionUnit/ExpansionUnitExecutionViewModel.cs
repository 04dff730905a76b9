/*
 * Wraps one ExpansionUnitExecution for binding. The constructor copies the model's used,
 * execution-without and rebuild flags, then listens to the model so that later IsUsed changes flow
 * into IsSelected. IsSelected in turn drives IsVisible, while IsExpanded is independent view
 * state. Name, NamePresentation and CategoryStructure read through to the model on every get.
 */
using System.ComponentModel;
using Ixrano.RALSAVIA.Logic.ExpansionUnits;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.Taldanex.MVVMFramework.ViewModel;

namespace Ixrano.RALSAVIA.Application.ViewModels.ExpansionUnit
{
    public class ExpansionUnitExecutionViewModel : ViewModelBase
    {
        private bool _isSelected;
        private bool _isVisible;
        private bool _isExpanded;

        internal ExpansionUnitExecutionViewModel(ExpansionUnitExecution expansionUnitExecution)
        {
            Enterprise = expansionUnitExecution;
            // This copy is made before the handler is attached, so it is the one sync not caused
            // by a model event; it still goes through the setter and so also sets IsVisible.
            IsSelected = Enterprise.IsUsed;
            IsExecutionWithOut = Enterprise.IsExecutionWithout;
            IsRebuildPossible = Enterprise.IsRebuildPossible;
            Enterprise.PropertyChanged += OnEnterpriseOnPropertyChanged;
        }

        private void OnEnterpriseOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only IsUsed is mirrored: changes to any other model property, including the rebuild
            // flag copied in the constructor, are not picked up later.
            if (propertyChangedEventArgs.PropertyName == "IsUsed")
            {
                IsSelected = Enterprise.IsUsed;
            }
        }

        public ExpansionUnitExecution Enterprise { get; set; }

        public string Name
        {
            get
            {
                return Enterprise.Name;
            }
        }

        public string NamePresentation
        {
            get
            {
                return Enterprise.NamePresentation;
            }
        }
        
        public bool IsExecutionWithOut { get; }

        public CategoryBase CategoryStructure
        {
            get { return Enterprise.CategoryStructure; }
        }

        public bool IsRebuildPossible { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;

                // Visibility needs both selection and a category structure, so a selected
                // execution with a null CategoryStructure stays hidden. Every set of IsSelected
                // recomputes IsVisible, which overwrites any value assigned to IsVisible directly.
                if (_isSelected && Enterprise.CategoryStructure != null)
                {
                    IsVisible = true;
                }
                else
                {
                    IsVisible = false;
                }

                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }
    }
}
