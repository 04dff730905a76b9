/*
 * Builds the configuration of a project: the resource data of the control unit (by complete
 * number), the language manager of its BIC language version, the toolbox items, the toolbox trees
 * and the expansion units of the product. Online the language manager is made from what the
 * control unit reported (version, signals, operators) and the expansion units start from the
 * unit's current reconfigurations; offline from the resource data alone. A language version the
 * program cannot handle throws EcuLanguageVersionNotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia;
using Obvavia.Database;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.RALSAVIA.Infrastructure.Resource.Tree;
using Ixrano.RALSAVIA.Logic.ExpansionUnits;
using Ixrano.RALSAVIA.Logic.Product;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.RALSAVIA.Logic.Configuration
{
    /// <summary>
    /// Both entry points follow the same steps: build a ConfigurationPackage, create a language
    /// manager, check its support, create a product, then call Create. The online path also reads
    /// the expansion unit state from the control unit.
    /// </summary>
    public class ProjectConfigurationCreator
    {
        public ProjectConfiguration CreateOnlineConfiguration(InformationFromProduct informationFromProduct, IResourceManager resourceManager,
            IDiagnosticCommunicationDispatcher diagnosticCommunicationDispatcher)
        {
            // Throws ArgumentException when the reported complete number or its protocol is
            // unknown to the resource data.
            var package = new ConfigurationPackage(resourceManager, informationFromProduct.SummaryRow);
            // When the control unit reported no version, the protocol's language version is used
            // instead.
            string ecuVersion = string.IsNullOrEmpty(informationFromProduct.MasterSoftwareVersion)
                ? package.EcuProtocol.LanguageVersion
                : informationFromProduct.MasterSoftwareVersion;
            var languageManager = new LanguageManagerFactory().CreateInstance(package.EcuProtocol.SystemExecution, ecuVersion,
                informationFromProduct.IdRow ?? string.Empty, informationFromProduct.Options ?? string.Empty);

            // Only InformationReadFromProductAndIxrano carries a BIC program. For any other
            // InformationFromProduct the cast gives null, and only the database status counts. An
            // unsupported version throws here, before any tree is built.
            var support = GetSupport(languageManager, (informationFromProduct as InformationReadFromProductAndIxrano)?.BicProgram);
            var product = new OnlineProduct(informationFromProduct.ProductType, informationFromProduct.SummaryRow, package, informationFromProduct.SerialNumber);
            var configuration = Create(languageManager, product, package, resourceManager, support);

            // ConfigureExpansionUnitsFromVehicle needs the expansion units that Create adds to the
            // product. Without a dispatcher, the units keep the state Create gave them.
            if (diagnosticCommunicationDispatcher != null)
            {
                ConfigureExpansionUnitsFromVehicle(product, diagnosticCommunicationDispatcher);
            }

            return configuration;
        }

        public ProjectConfiguration CreateOfflineConfiguration(string completeNumber, ProductType productType, IResourceManager resourceManager)
        {
            var package = new ConfigurationPackage(resourceManager, completeNumber);
            // The offline language manager uses the protocol's language version and no reported
            // signals or operators.
            var languageManager = new LanguageManagerFactory().CreateOfflineInstance(package.EcuProtocol.SystemExecution, package.EcuProtocol.LanguageVersion);
            var support = GetSupport(languageManager, null);
            var product = new OfflineProduct(productType, completeNumber, package);
            return Create(languageManager, product, package, resourceManager, support);
        }

        private static EcuLanguageVersionSupport GetSupport(ILanguageManager languageManager, IBicProgram bicProgram)
        {
            var status = languageManager.Database.EcuLanguageVersionStatus;
            // The program check runs only when the database offers some support. A program result
            // other than FullSupport replaces the status. Example: a database at FullSupport with
            // a program at UnsupportedFeatures gives UnsupportedFeatures, while a database at
            // UnsupportedFeatures with a program at FullSupport stays UnsupportedFeatures.
            if (bicProgram != null && status != VersionStatus.NoSupport)
            {
                var programStatus = languageManager.Database.CheckBicProgramCompatibility(bicProgram);
                if (programStatus != VersionStatus.FullSupport)
                {
                    status = programStatus;
                }
            }

            switch (status)
            {
                case VersionStatus.FullSupport:
                    return EcuLanguageVersionSupport.FullSupport;
                case VersionStatus.UnsupportedFeatures:
                    return EcuLanguageVersionSupport.UnsupportedFeatures;
                // NoSupport, and any other status, throws instead of returning.
                default:
                    throw new EcuLanguageVersionNotSupportedException(
                        "The ECU language version " + languageManager.Database.EcuLanguageVersion + " is not supported.");
            }
        }

        private static ProjectConfiguration Create(ILanguageManager languageManager, ProductBase product, ConfigurationPackage package,
            IResourceManager resourceManager, EcuLanguageVersionSupport support)
        {
            var itemManager = new ItemManager(languageManager, package, resourceManager.GetFunctionObjects(), resourceManager.GetFunctionInterface);

            // BuildTree returns null for a null specification, so a tree missing from the resource
            // data leaves the product tree null.
            product.MasterHardwareTree = BuildTree(package.MasterTreeSpecification, itemManager);
            product.SignalTree = BuildTree(package.SignalTreeSpecification, itemManager);
            product.SwitchTree = BuildTree(package.SwitchTreeSpecification, itemManager);

            // Without an expansion unit protocol or its unit list, no expansion units are added.
            if (package.ExpansionUnitProtocol?.ExpansionUnits != null)
            {
                foreach (var expansionUnit in package.ExpansionUnitProtocol.ExpansionUnits)
                {
                    // Each ExpansionUnit gets a delegate that builds an execution's tree. An empty
                    // reference gives null, and an unknown one also gives null, through GetTree
                    // and BuildTree.
                    product.ExpansionUnits.Add(new ExpansionUnit(expansionUnit,
                        execution => string.IsNullOrEmpty(execution.TreeNodeSpecificationReference)
                            ? null
                            : BuildTree(GetTree(resourceManager, execution.TreeNodeSpecificationReference), itemManager)));
                }
            }

            return new ProjectConfiguration(languageManager, product, itemManager, support);
        }

        /// <summary>
        /// Configures each expansion unit with the execution whose reconfiguration the control unit
        /// currently holds; an execution whose value is outside the unit's allowed range cannot be
        /// rebuilt to.
        /// </summary>
        private static void ConfigureExpansionUnitsFromVehicle(ProductBase product, IDiagnosticCommunicationDispatcher dispatcher)
        {
            List<IReconfigData> reconfigurations;
            try
            {
                // A false return or a null list leaves every expansion unit as it was.
                if (!dispatcher.GetAvailableReconfigurations(out reconfigurations) || reconfigurations == null)
                {
                    return;
                }
            }
            catch (Exception e)
            {
                // A failed read is logged as a warning and swallowed, so the configuration is
                // still returned.
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Could not read the reconfigurations of the ECU: " + e.Message);
                return;
            }

            foreach (var expansionUnit in product.ExpansionUnits)
            {
                foreach (var execution in expansionUnit.ExpansionUnitExecutions)
                {
                    // Only the first reconfiguration with the execution's id is used; executions
                    // without a match are skipped.
                    var reconfiguration = reconfigurations.FirstOrDefault(r => r.ReconfigId == execution.Reconfig?.ReconfigID);
                    if (reconfiguration == null)
                    {
                        continue;
                    }

                    // IsRebuildPossible changes only when ranges are reported. Example: ranges {1,
                    // 2} and an execution value of 3 give false; with no ranges the flag keeps its
                    // value.
                    if (reconfiguration.Ranges != null && reconfiguration.Ranges.Count > 0)
                    {
                        execution.IsRebuildPossible = reconfiguration.Ranges.Contains(execution.Reconfig.ReconfigValue);
                    }

                    if (reconfiguration.ReconfigValue == execution.Reconfig.ReconfigValue)
                    {
                        // The assignment overwrites, so if several executions match the current
                        // value, the last one in order wins.
                        expansionUnit.ConfiguredExpansionUnitExecution = execution;
                    }
                }
            }
        }

        /// <summary>
        /// There is no empty-name check here; Create checks the reference before calling.
        /// </summary>
        private static ITreeNode GetTree(IResourceManager resourceManager, string name)
        {
            try
            {
                return resourceManager.GetTreeNodeStructure(name);
            }
            catch (NullReferenceException)
            {
                return null;
            }
        }

        /// <summary>
        /// The toolbox tree of a tree specification: one category per node, holding the toolbox
        /// items of the RALSAVIA IOs and function objects the node names. Null without a specification.
        /// </summary>
        public static HierArchicalCategory BuildTree(ITreeNode treeNode, ItemManager itemManager)
        {
            if (treeNode == null)
            {
                return null;
            }

            // NamePresentation is preferred; Name is used when it is null or empty.
            var category = new HierArchicalCategory(string.IsNullOrEmpty(treeNode.NamePresentation) ? treeNode.Name : treeNode.NamePresentation);
            // Null Children or Contents count as empty. Child categories are added before the
            // node's items.
            foreach (var child in treeNode.Children ?? new List<ITreeNode>())
            {
                category.Add(BuildTree(child, itemManager));
            }

            foreach (var content in treeNode.Contents ?? new List<INodeContent>())
            {
                ToolBoxItem item = null;
                if (content is IIoNodeContent ioContent)
                {
                    // IO content takes the first signal whose RALSAVIA IO name matches the
                    // reference, ignoring case.
                    item = itemManager.SignalManager.Signals.FirstOrDefault(s =>
                        string.Equals(s.RalsaviaIo?.Name, ioContent.RalsaviaIoRef, StringComparison.OrdinalIgnoreCase));
                }
                else if (content is IFunctionObjectNodeContent functionObjectContent)
                {
                    item = itemManager.FunctionObjects.FirstOrDefault(f =>
                        string.Equals(f.FunctionObject.Name, functionObjectContent.FunctionObjectReference, StringComparison.OrdinalIgnoreCase));
                }

                // Content of another kind, or a reference with no matching item, adds nothing.
                if (item != null)
                {
                    category.Add(item);
                }
            }

            return category;
        }
    }
}
