/*
 * The internal variables of the open project, kept in the language manager's internal variable
 * database, with the toolbox items (one get and one set signal per variable) that show them in the
 * toolbox. The toolbox items are registered in the signal manager so saved diagrams find them by
 * their signal names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Obvavia.InternalVariables;
using Obvavia.LanguageModel;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic
{
    public class InternalVariableManager
    {
        private readonly Project _project;

        public InternalVariableManager(Project project)
        {
            _project = project;
            InternalVariables = new ObservableCollection<CategoryBase>();
        }

        /// <summary>Raised with the added InternalVariable as sender.</summary>
        public event EventHandler InternalVariableAdded;

        /// <summary>The toolbox items of all internal variables (get and set signals).</summary>
        public ObservableCollection<CategoryBase> InternalVariables { get; }

        private IInternalVariableDatabase Database => _project.LanguageManager?.Database;

        /// <summary>Adds a variable with a new identifier; throws NotEnoughIdentifiersException when none is left.</summary>
        public void AddInternalVariable(InternalVariable internalVariable)
        {
            if (Database == null)
            {
                return;
            }

            Database.AddInternalVariable(internalVariable);
            AddToolBoxItems(internalVariable);
            _project.HasUnsavedChanges = true;
            InternalVariableAdded?.Invoke(internalVariable, EventArgs.Empty);
        }

        /// <summary>Removes the variable that the toolbox item (its get or set signal) belongs to.</summary>
        public void RemoveInternalVariable(ToolBoxItem toolBoxItem)
        {
            var internalVariable = (toolBoxItem?.BicItem as IInternalVariableGetSet)?.InternalVariable;
            if (internalVariable == null)
            {
                return;
            }

            foreach (var item in GetToolBoxItemsFromInternalVariable(internalVariable))
            {
                InternalVariables.Remove(item);
                if (item is ToolBoxItemInputOutput signal)
                {
                    _project.ItemManager?.SignalManager.Remove(signal);
                }
            }

            Database?.RemoveInternalVariable(internalVariable);
            _project.HasUnsavedChanges = true;
        }

        public List<ToolBoxItem> GetToolBoxItemsFromInternalVariable(InternalVariable internalVariable)
        {
            return InternalVariables.OfType<ToolBoxItem>()
                .Where(t => (t.BicItem as IInternalVariableGetSet)?.InternalVariable == internalVariable)
                .ToList();
        }

        public void UpdateInternalVariablePresentationName(InternalVariable internalVariable, string newPresentationName)
        {
            if (Database == null)
            {
                return;
            }

            string uniqueName = Database.CreateUniqueVersionOfPresentationName(internalVariable, newPresentationName);
            Database.UpdateInternalVariablePresentationName(internalVariable, uniqueName);
            _project.HasUnsavedChanges = true;
        }

        /// <summary>Adds the variables (for example those found in read diagrams) that the database does not hold yet.</summary>
        public void AddInternalVariables(IEnumerable<InternalVariable> internalVariables)
        {
            foreach (var internalVariable in internalVariables)
            {
                if (Database != null && !Database.InternalVariables.Contains(internalVariable))
                {
                    AddInternalVariable(internalVariable);
                }
            }
        }

        /// <summary>
        /// Adds the variables of merged diagrams with identifiers (and unique names) of this project; returns, per
        /// merged signal name, the signal name it got here.
        /// </summary>
        public IReadOnlyDictionary<string, string> MergeInternalVariables(IEnumerable<InternalVariable> internalVariables)
        {
            var newSignalNames = Database.MergeInternalVariableDatabase(internalVariables);
            foreach (var internalVariable in Database.InternalVariables.Where(v => newSignalNames.Values.Contains(v.SignalName)).ToList())
            {
                AddToolBoxItems(internalVariable);
                InternalVariableAdded?.Invoke(internalVariable, EventArgs.Empty);
            }

            return newSignalNames;
        }

        /// <summary>Rebuilds the toolbox items from the variables the database holds (after a configuration change or a decompiled program).</summary>
        public void Refresh()
        {
            foreach (var item in InternalVariables.OfType<ToolBoxItemInputOutput>().ToList())
            {
                _project.ItemManager?.SignalManager.Remove(item);
            }

            InternalVariables.Clear();
            if (Database == null)
            {
                return;
            }

            foreach (var internalVariable in Database.InternalVariables.ToList())
            {
                AddToolBoxItems(internalVariable);
                InternalVariableAdded?.Invoke(internalVariable, EventArgs.Empty);
            }
        }

        private void AddToolBoxItems(InternalVariable internalVariable)
        {
            var factory = new ToolBoxItemFactory(_project.LanguageManager);
            foreach (var variableItem in internalVariable.VariableItems)
            {
                ToolBoxItemInputOutput item = null;
                if (variableItem is IInput input)
                {
                    item = factory.CreateToolBoxItemInput(input, null);
                }
                else if (variableItem is IOutput output)
                {
                    item = factory.CreateToolBoxItemOutput(output, null);
                }

                if (item == null)
                {
                    continue;
                }

                item.UserDefinedName = internalVariable.PresentationName;
                _project.ItemManager?.SignalManager.Add(item);
                InternalVariables.Add(item);
            }
        }
    }
}
