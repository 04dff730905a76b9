/*
 * What a project is configured with: the language manager of the control unit's BIC language, the
 * product, and the toolbox items and signal configurations built from them.
 */
using Obvavia;
using Ixrano.RALSAVIA.Logic.Product;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic.Configuration
{
    public class ProjectConfiguration
    {
        public ProjectConfiguration(ILanguageManager languageManager, ProductBase productBase, ItemManager itemManager,
            EcuLanguageVersionSupport ecuLanguageVersionSupport = EcuLanguageVersionSupport.FullSupport)
        {
            EcuLanguageVersionSupport = ecuLanguageVersionSupport;
            LanguageManager = languageManager;
            ProductBase = productBase;
            ItemManager = itemManager;
            SignalConfigurationManager = new SignalConfigurationManager(languageManager, itemManager);
        }

        public ILanguageManager LanguageManager { get; }

        public ProductBase ProductBase { get; }

        public ItemManager ItemManager { get; }

        public SignalConfigurationManager SignalConfigurationManager { get; }

        /// <summary>How far this program supports the BIC language version of the control unit.</summary>
        public EcuLanguageVersionSupport EcuLanguageVersionSupport { get; }
    }
}
