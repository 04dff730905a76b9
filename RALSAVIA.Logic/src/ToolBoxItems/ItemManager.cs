/*
 * All toolbox items of an open project: its signals, operators and predefined function objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public class ItemManager
    {
        /// <param name="getFunctionInterface">Finds a function interface by name; a function object
        /// whose interface it finds becomes a switch function object with that interface.</param>
        public ItemManager(ILanguageManager languageManager, IConfigurationPackage configurationPackage, IEnumerable<IFunctionObject> functionObjects = null,
            Func<string, IFunctionInterface> getFunctionInterface = null)
        {
            var factory = new ToolBoxItemFactory(languageManager);
            SignalManager = new SignalManager(languageManager, configurationPackage, factory);
            OperatorManager = new OperatorManager(languageManager, configurationPackage, factory);
            FunctionObjects = (functionObjects ?? Enumerable.Empty<IFunctionObject>())
                .Select(fo => (fo.FunctionInterfaceRef == null ? null : getFunctionInterface?.Invoke(fo.FunctionInterfaceRef)) is IFunctionInterface fi
                    ? new ToolBoxItemIxranoDefinedSwitchFunctionObject(fo, fi)
                    : new ToolBoxItemIxranoDefinedFunctionObject(fo)).ToList();
        }

        public SignalManager SignalManager { get; }

        public OperatorManager OperatorManager { get; }

        public List<ToolBoxItemIxranoDefinedFunctionObject> FunctionObjects { get; }

        /// <summary>Every toolbox item: signals, operators and function objects.</summary>
        public IEnumerable<ToolBoxItem> AllItems =>
            SignalManager.Signals.Cast<ToolBoxItem>().Concat(OperatorManager.Operators).Concat(FunctionObjects);
    }
}
