/*
 * All toolbox items of an open project: its signals, operators and predefined function objects.
 */
using System.Collections.Generic;
using System.Linq;
using Obvavia;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public class ItemManager
    {
        public ItemManager(ILanguageManager languageManager, IConfigurationPackage configurationPackage, IEnumerable<IFunctionObject> functionObjects = null)
        {
            var factory = new ToolBoxItemFactory(languageManager);
            SignalManager = new SignalManager(languageManager, configurationPackage, factory);
            OperatorManager = new OperatorManager(languageManager, configurationPackage, factory);
            FunctionObjects = (functionObjects ?? Enumerable.Empty<IFunctionObject>())
                .Select(fo => new ToolBoxItemIxranoDefinedFunctionObject(fo)).ToList();
        }

        public SignalManager SignalManager { get; }

        public OperatorManager OperatorManager { get; }

        public List<ToolBoxItemIxranoDefinedFunctionObject> FunctionObjects { get; }

        /// <summary>Every toolbox item: signals, operators and function objects.</summary>
        public IEnumerable<ToolBoxItem> AllItems =>
            SignalManager.Signals.Cast<ToolBoxItem>().Concat(OperatorManager.Operators).Concat(FunctionObjects);
    }
}
