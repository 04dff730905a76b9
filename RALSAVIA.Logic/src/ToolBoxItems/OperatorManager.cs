/*
 * The operators of the toolbox: one item per operator of the language manager's database, with the
 * presentation texts of the resource operator list when it names them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia;
using Ixrano.RALSAVIA.Infrastructure.Resource;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public class OperatorManager
    {
        private readonly ILanguageManager _languageManager;
        private readonly Dictionary<string, ToolBoxItem> _operators = new Dictionary<string, ToolBoxItem>(StringComparer.OrdinalIgnoreCase);

        public OperatorManager(ILanguageManager languageManager, IConfigurationPackage configurationPackage, ToolBoxItemFactory factory)
        {
            _languageManager = languageManager;
            foreach (var op in languageManager.Database.GetAllOperators())
            {
                var item = factory.CreateToolBoxItemOperator(op);
                var resourceOperator = configurationPackage?.Operators?.FirstOrDefault(o => string.Equals(o.Name, op.Name, StringComparison.OrdinalIgnoreCase));
                if (resourceOperator != null)
                {
                    item.OriginalPresentationText = resourceOperator.NamePresentation ?? op.Name;
                    item.Description = resourceOperator.Description;
                    item.GroupDescription = resourceOperator.GroupDescription;
                }

                _operators[op.Name] = item;
            }
        }

        public IEnumerable<ToolBoxItem> Operators => _operators.Values;

        public ToolBoxItem GetOperator(string name)
        {
            return name != null && _operators.TryGetValue(name, out var item) ? item : null;
        }

        /// <summary>The operators the control unit offers.</summary>
        public List<ToolBoxItem> GetAvailableOperators()
        {
            return _languageManager.Database.GetAvailableOperators().Select(o => GetOperator(o.Name)).Where(o => o != null).ToList();
        }

        /// <summary>The operators the BIC language version of the control unit offers.</summary>
        public List<ToolBoxItem> GetAvailableOperatorsInBicLanguageVersion()
        {
            return _languageManager.Database.GetAvailableOperatorsInBicLanguageVersion().Select(o => GetOperator(o.Name)).Where(o => o != null).ToList();
        }
    }
}
