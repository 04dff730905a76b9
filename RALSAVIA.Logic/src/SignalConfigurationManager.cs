/*
 * Finds the signal configuration (CAN or connected-vehicle message) that defines a toolbox signal,
 * from the signal configuration database of the language manager, and keeps the two toolbox trees
 * (external CAN and connected vehicle; each an input and an output category holding one category
 * per signal configuration with its signals) in step with that database.
 */
using System.Collections.Generic;
using System.Linq;
using Obvavia;
using Obvavia.LanguageModel;
using Obvavia.SignalConfig;
using Ixrano.RALSAVIA.Logic.HelpClasses;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.SignalConfiguration;

namespace Ixrano.RALSAVIA.Logic
{
    using SignalConfiguration = Ixrano.SignalConfiguration.SignalConfiguration;

    public class SignalConfigurationManager
    {
        private readonly ILanguageManager _languageManager;
        private readonly ItemManager _itemManager;
        private readonly Dictionary<SignalConfiguration, HierArchicalCategory> _categories =
            new Dictionary<SignalConfiguration, HierArchicalCategory>();

        public SignalConfigurationManager(ILanguageManager languageManager, ItemManager itemManager = null)
        {
            _languageManager = languageManager;
            _itemManager = itemManager;
            ExternalCanTree = CreateTree("ExternalCanGroupHeader");
            ConnectedVehicleTree = CreateTree("ConnectedGroupHeader");
            Refresh();
        }

        /// <summary>Categories[0]: input CAN messages, Categories[1]: output CAN messages.</summary>
        public HierArchicalCategory ExternalCanTree { get; }

        /// <summary>Categories[0]: input connected-vehicle messages, Categories[1]: output ones.</summary>
        public HierArchicalCategory ConnectedVehicleTree { get; }

        private ISignalConfigurationDatabase Database => _languageManager?.Database;

        /// <summary>Adds the signal configurations of the imported database to the project's database and to the trees.</summary>
        public IReadOnlyDictionary<string, string> MergeWith(IReadOnlySignalConfigurationDatabase signalConfigurationDatabase)
        {
            if (Database == null || signalConfigurationDatabase == null)
            {
                return new Dictionary<string, string>();
            }

            var renamed = Database.MergeWith(signalConfigurationDatabase);
            Refresh();
            return renamed;
        }

        /// <summary>Removes the configuration from the database, its signals from the signal manager and its category from the tree.</summary>
        public void RemoveSignalConfiguration(SignalConfiguration signalConfiguration, HierArchicalCategory category)
        {
            if (signalConfiguration == null || Database == null)
            {
                return;
            }

            foreach (var item in GetToolBoxItems(signalConfiguration).OfType<ToolBoxItemInputOutput>())
            {
                _itemManager?.SignalManager.Remove(item);
            }

            Database.RemoveSignalConfiguration(signalConfiguration);
            category = category ?? GetCategoryFromSignalConfiguration(signalConfiguration);
            (category?.Parent as HierArchicalCategory)?.Categories.Remove(category);
            _categories.Remove(signalConfiguration);
        }

        public SignalConfiguration GetSignalConfigurationFromCategory(HierArchicalCategory category)
        {
            return _categories.FirstOrDefault(kv => kv.Value == category).Key;
        }

        public HierArchicalCategory GetCategoryFromSignalConfiguration(SignalConfiguration signalConfiguration)
        {
            return signalConfiguration != null && _categories.TryGetValue(signalConfiguration, out var category) ? category : null;
        }

        /// <summary>True when a signal of the configuration is placed in a scheme.</summary>
        public bool IsSignalConfigurationUsedInScheme(SignalConfiguration signalConfiguration)
        {
            return GetToolBoxItems(signalConfiguration).Any(item => item.UsedInSchemes.Count > 0);
        }

        /// <summary>The output signals of the configuration that defines the given output (the given one included).</summary>
        public IReadOnlyCollection<ToolBoxItem> GetAllSignalConfigOutputs(ToolBoxItem toolBoxItem)
        {
            return GetToolBoxItems(GetSignalConfigurationFromToolboxItem(toolBoxItem)).OfType<ToolBoxItemOutput>().ToList();
        }

        private IEnumerable<ToolBoxItem> GetToolBoxItems(SignalConfiguration signalConfiguration)
        {
            var category = GetCategoryFromSignalConfiguration(signalConfiguration);
            return category?.Categories.OfType<ToolBoxItem>() ?? Enumerable.Empty<ToolBoxItem>();
        }

        private static HierArchicalCategory CreateTree(string headerKey)
        {
            var tree = new HierArchicalCategory(Utility.GetText(headerKey));
            tree.Add(new HierArchicalCategory(Utility.GetText("Input")));
            tree.Add(new HierArchicalCategory(Utility.GetText("Output")));
            return tree;
        }

        /// <summary>Adds a category for every configuration of the database that has none yet and drops those whose configuration left it.</summary>
        public void Refresh()
        {
            var items = Database?.ItemsPerSignalConfiguration;
            if (items == null)
            {
                return;
            }

            foreach (var signalConfiguration in _categories.Keys.Where(k => !items.ContainsKey(k)).ToList())
            {
                foreach (var item in GetToolBoxItems(signalConfiguration).OfType<ToolBoxItemInputOutput>())
                {
                    _itemManager?.SignalManager.Remove(item);
                }

                (_categories[signalConfiguration].Parent as HierArchicalCategory)?.Categories.Remove(_categories[signalConfiguration]);
                _categories.Remove(signalConfiguration);
            }

            var factory = new ToolBoxItemFactory(_languageManager);
            foreach (var kv in items.Where(kv => !_categories.ContainsKey(kv.Key)))
            {
                var tree = kv.Key is CanSignalConfiguration ? ExternalCanTree : ConnectedVehicleTree;
                bool isInput = kv.Key is InputCanSignalConfiguration || kv.Key is InputConnectedSignalConfiguration;
                var category = new HierArchicalCategory(kv.Key.Name);
                foreach (var io in kv.Value)
                {
                    var item = _itemManager?.SignalManager.GetSignal(io.Name);
                    if (item == null)
                    {
                        item = io is IInput input ? factory.CreateToolBoxItemInput(input, null)
                            : io is IOutput output ? (ToolBoxItemInputOutput)factory.CreateToolBoxItemOutput(output, null) : null;
                        if (item == null)
                        {
                            continue;
                        }

                        _itemManager?.SignalManager.Add(item);
                    }

                    category.Add(item);
                }

                ((HierArchicalCategory)tree.Categories[isInput ? 0 : 1]).Add(category);
                _categories.Add(kv.Key, category);
            }
        }

        /// <summary>The configuration whose message defines the item's language item (matched by name), or null.</summary>
        public SignalConfiguration GetSignalConfigurationFromToolboxItem(ToolBoxItem toolBoxItem)
        {
            var items = _languageManager?.Database?.ItemsPerSignalConfiguration;
            if (items == null || toolBoxItem == null)
            {
                return null;
            }

            return items.FirstOrDefault(kv => kv.Value.Any(io => io.Name == toolBoxItem.Name)).Key;
        }

        /// <summary>The name of the item's signal configuration, or an empty string.</summary>
        public string GetSignalConfigurationName(ToolBoxItem toolBoxItem)
        {
            return GetSignalConfigurationFromToolboxItem(toolBoxItem)?.Name ?? string.Empty;
        }
    }
}
