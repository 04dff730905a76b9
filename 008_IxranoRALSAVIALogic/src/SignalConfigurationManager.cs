/*
 * Finds the signal configuration (CAN or connected-vehicle message) that defines a toolbox signal,
 * from the signal configuration database of the language manager.
 */
using System.Linq;
using Obvavia;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic
{
    using SignalConfiguration = Ixrano.SignalConfiguration.SignalConfiguration;

    public class SignalConfigurationManager
    {
        private readonly ILanguageManager _languageManager;

        public SignalConfigurationManager(ILanguageManager languageManager)
        {
            _languageManager = languageManager;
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
