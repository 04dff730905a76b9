/*
 * The signals of the toolbox: one input or output item per input and output of the language
 * manager's database, joined to the resource description of the same SCOMM id when the
 * configuration package holds one. Looked up by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.RALSAVIA.Infrastructure.Resource.IO;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public class SignalManager
    {
        private readonly Dictionary<string, ToolBoxItemInputOutput> _signals =
            new Dictionary<string, ToolBoxItemInputOutput>(StringComparer.OrdinalIgnoreCase);

        public SignalManager(ILanguageManager languageManager, IConfigurationPackage configurationPackage, ToolBoxItemFactory factory)
        {
            foreach (var input in languageManager.Database.GetAllInputs())
            {
                Add(factory.CreateToolBoxItemInput(input, FindIo(configurationPackage, input.Name)));
            }

            foreach (var output in languageManager.Database.GetAllOutputs())
            {
                Add(factory.CreateToolBoxItemOutput(output, FindIo(configurationPackage, output.Name)));
            }
        }

        public IEnumerable<ToolBoxItemInputOutput> Signals => _signals.Values;

        public IEnumerable<ToolBoxItemInput> Inputs => _signals.Values.OfType<ToolBoxItemInput>();

        public IEnumerable<ToolBoxItemOutput> Outputs => _signals.Values.OfType<ToolBoxItemOutput>();

        private static IRalsaviaIo FindIo(IConfigurationPackage configurationPackage, string scommId)
        {
            return configurationPackage?.GetRalsaviaIoFromScommId(scommId)?.FirstOrDefault();
        }

        /// <summary>The first item of a name is kept; a later one of the same name is ignored.</summary>
        public void Add(ToolBoxItemInputOutput item)
        {
            if (!_signals.ContainsKey(item.Name))
            {
                _signals.Add(item.Name, item);
            }
        }

        public void Remove(ToolBoxItemInputOutput item)
        {
            _signals.Remove(item.Name);
        }

        /// <summary>The signal with this ID (its name), or null.</summary>
        public ToolBoxItemInputOutput GetSignal(string id)
        {
            return id != null && _signals.TryGetValue(id, out var item) ? item : null;
        }

        public ToolBoxItemInputOutput GetSignalFromLanguageManagerIoName(string ioName)
        {
            return GetSignal(ioName);
        }
    }
}
