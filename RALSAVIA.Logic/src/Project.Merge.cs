/*
 * Merging into the open project: another project file, a logic diagram file or a signal
 * definitions file. Schemes keep their names unless the project has them already; then they get
 * the first free numbered name and the rename is reported as a conflict. Signal aliases are taken
 * where the signal has none; a different alias already set is kept and reported. Internal
 * variables of the merged schemes are added with new identifiers of this project (names made unique)
 * and their get/set blocks are bound to them by the new signal names; when too few identifiers are
 * free the merge is refused. Signal definitions (.bicsd) are the serialized signal configurations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Obvavia.SignalConfig;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Serialize;
using Ixrano.Taldanex.LogFramework;
using SLogicDiagram = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.LogicDiagram;

namespace Ixrano.RALSAVIA.Logic
{
    public partial class Project
    {
        /// <summary>
        /// Created on first use by the InternalVariableManager property; it reads the language
        /// manager's database anew on each call.
        /// </summary>
        private InternalVariableManager _internalVariableManager;
        private RecentFilesHandler _recentFilesHandler;

        /// <summary>Raised after signal definitions were merged, with the merged signal configuration database as sender.</summary>
        public event EventHandler SignalDefinitionsMerged;

        /// <summary>Asks the editor to show the tab of the configurable signals after a merge.</summary>
        public event Action SignalDefinitionsMergedTabEvent;

        public InternalVariableManager InternalVariableManager => _internalVariableManager ?? (_internalVariableManager = new InternalVariableManager(this));

        public RecentFilesHandler RecentFilesHandler => _recentFilesHandler ?? (_recentFilesHandler = new RecentFilesHandler());

        /// <summary>
        /// Reads the file, checks its product type, then merges its schemes, signal aliases and
        /// signal configurations; mergeErrorDatas is assigned on every path, and a file that cannot
        /// be read is logged and changes nothing.
        /// </summary>
        public MergeResult MergeProject(string filePath, out List<MergeErrorData> mergeErrorDatas)
        {
            mergeErrorDatas = new List<MergeErrorData>();
            ISProject importedProject;
            try
            {
                importedProject = ReadProjectFile(filePath);
            }
            catch (Exception e)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Could not read the project to merge '" + filePath + "': " + e.Message);
                return MergeResult.Failed;
            }

            // The product type is checked before anything is merged, so a refused file leaves the
            // project as it was.
            var productTypeResult = CheckProductType(importedProject.ProductType);
            if (productTypeResult != MergeResult.Success)
            {
                return productTypeResult;
            }

            return MergeContent(importedProject.LogicDiagrams, importedProject.Signals, importedProject.SignalConfigurations, mergeErrorDatas);
        }

        /// <summary>
        /// Merges one logic diagram with its signal configurations; an envelope carries no signal
        /// list, so no aliases are merged.
        /// </summary>
        public MergeResult MergeLogicDiagram(string filePath, out List<MergeErrorData> mergeErrorDatas)
        {
            mergeErrorDatas = new List<MergeErrorData>();
            Infrastructure.Serialize.LogicDiagramEnvelope.Model.Interface.ISLogicDiagramEnvelope envelope;
            try
            {
                envelope = SerializationFactory.CreateLogicDiagramEnvelopeParser().DeserializeLogicDiagramEnvelope(XElement.Load(filePath));
            }
            catch (Exception e)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Could not read the logic diagram to merge '" + filePath + "': " + e.Message);
                return MergeResult.Failed;
            }

            var productTypeResult = CheckProductType(envelope.ProductType);
            if (productTypeResult != MergeResult.Success)
            {
                return productTypeResult;
            }

            // An envelope without a diagram gives an empty list, so only its signal configurations
            // are merged.
            var logicDiagrams = envelope.LogicDiagram == null ? new List<ISLogicDiagram>() : new List<ISLogicDiagram> { envelope.LogicDiagram };
            return MergeContent(logicDiagrams, null, envelope.SignalConfigurations, mergeErrorDatas);
        }

        /// <summary>
        /// Parses the JSON file in the configured RD mode, merges it into the signal configurations
        /// and revalidates the project; SignalDefinitionsMerged is raised with the parsed database
        /// as sender before the tab event.
        /// </summary>
        public MergeResult MergeSignalDefinitions(string filePath, out List<MergeErrorData> mergeErrorDatas)
        {
            mergeErrorDatas = new List<MergeErrorData>();
            // Without a language manager there is no signal configuration database to merge into.
            if (LanguageManager == null)
            {
                return MergeResult.Failed;
            }

            try
            {
                var merged = SignalConfigurationJsonParser.ParseJsonFile(filePath, Ixrano.RALSAVIA.Infrastructure.Configuration.ConfigurationManager.Configuration.RDMode);
                SignalConfigurationManager.MergeWith(merged);
                ValidateProject();
                HasUnsavedChanges = true;
                SignalDefinitionsMerged?.Invoke(merged, EventArgs.Empty);
                SignalDefinitionsMergedTabEvent?.Invoke();
                return MergeResult.Success;
            }
            catch (Exception e)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Could not merge the signal definitions '" + filePath + "': " + e.Message);
                return MergeResult.Failed;
            }
        }

        /// <summary>Writes the signal configurations of the project to a signal definitions file.</summary>
        public bool SaveSignalDefinitions(string filePath)
        {
            if (LanguageManager == null)
            {
                return false;
            }

            try
            {
                // The cast is inside the try, so a database that is not an
                // ISignalConfigurationDatabase ends in the catch and false.
                File.WriteAllText(filePath, new SignalConfigurationJsonSerializer().Serialize(((ISignalConfigurationDatabase)LanguageManager.Database).AsReadonly()));
                return true;
            }
            catch (Exception e)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Could not save the signal definitions to '" + filePath + "': " + e.Message);
                return false;
            }
        }

        /// <summary>A bus file into a non-bus project (or the reverse) is refused; an unknown type on either side is accepted.</summary>
        private MergeResult CheckProductType(ProductType importedProductType)
        {
            // A project without a product counts as ProductType.None and so accepts any file.
            var productType = Product?.ProductType ?? ProductType.None;
            if (importedProductType == ProductType.None || productType == ProductType.None || importedProductType == productType)
            {
                return MergeResult.Success;
            }

            // For example, a Bus file into a Truck project gives ExportProjectProductTypeDiffers,
            // and a Truck file into a Bus project gives ImportProjectProductTypeDiffers.
            return importedProductType == ProductType.Bus ? MergeResult.ExportProjectProductTypeDiffers : MergeResult.ImportProjectProductTypeDiffers;
        }

        /// <summary>
        /// Returns the incoming database, not the merged one, so the caller can raise
        /// SignalDefinitionsMerged with it as sender.
        /// </summary>
        private IReadOnlySignalConfigurationDatabase MergeSignalConfigurations(byte[] serializedSignalConfigurations)
        {
            var incoming = LanguageManager.DeserializeSignalConfigurations(serializedSignalConfigurations);
            SignalConfigurationManager.MergeWith(incoming);
            return incoming;
        }

        /// <summary>
        /// The order matters: the identifier check comes before any change, and internal variables
        /// are merged before the schemes, because the schemes rebind their get/set blocks through
        /// the new signal names in mergeInformation.
        /// </summary>
        private MergeResult MergeContent(List<ISLogicDiagram> logicDiagrams, List<ISSignal> signals, string signalConfigurations, List<MergeErrorData> mergeErrorDatas)
        {
            if (LanguageManager == null)
            {
                return MergeResult.Failed;
            }

            logicDiagrams = logicDiagrams ?? new List<ISLogicDiagram>();
            var internalVariables = new InternalVariableExtractor().ExtractInternalVariables(logicDiagrams);
            // Each extracted internal variable needs one free digital identifier; for example, 5
            // variables with 3 free identifiers return ResourceOutOfBounds with nothing merged.
            if (internalVariables.Count > LanguageManager.Database.GetSizeOfAvailableDigitalIdentifierSpace())
            {
                return MergeResult.ResourceOutOfBounds;
            }

            try
            {
                if (!string.IsNullOrEmpty(signalConfigurations))
                {
                    // The configurations arrive as Base64 text; text that is not valid Base64
                    // throws FormatException, which the catch below turns into Failed.
                    var merged = MergeSignalConfigurations(Convert.FromBase64String(signalConfigurations));
                    SignalDefinitionsMerged?.Invoke(merged, EventArgs.Empty);
                }

                // Returns, per merged signal name, the signal name the variable got here, and adds
                // its toolbox items as it goes.
                var mergeInformation = new MergeInformation(InternalVariableManager.MergeInternalVariables(internalVariables));

                foreach (var signal in signals ?? new List<ISSignal>())
                {
                    MergeSignalAlias(signal, mergeErrorDatas);
                }

                foreach (var logicDiagram in logicDiagrams)
                {
                    MergeScheme(logicDiagram, mergeErrorDatas, mergeInformation);
                }
            }
            catch (Exception e)
            {
                // Whatever was merged before the exception stays in the project; it is still
                // validated so its state reflects those parts.
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Merge failed: " + e.Message);
                ValidateProject();
                return MergeResult.Failed;
            }

            ValidateProject();
            HasUnsavedChanges = true;
            return MergeResult.Success;
        }

        /// <summary>
        /// An empty alias is ignored. An unknown signal is reported. A signal without an alias
        /// takes the merged one. An equal alias passes silently, and a different alias already set
        /// is kept and reported.
        /// </summary>
        private void MergeSignalAlias(ISSignal signal, List<MergeErrorData> mergeErrorDatas)
        {
            if (string.IsNullOrEmpty(signal.Alias))
            {
                return;
            }

            var toolBoxItem = ItemManager?.SignalManager.GetSignal(signal.Name);
            if (toolBoxItem == null)
            {
                mergeErrorDatas.Add(new MergeErrorData(signal.Name, "The signal does not exist in this control unit; its alias '" + signal.Alias + "' was not taken."));
            }
            else if (string.IsNullOrEmpty(toolBoxItem.UserDefinedName))
            {
                toolBoxItem.UserDefinedName = signal.Alias;
            }
            else if (toolBoxItem.UserDefinedName != signal.Alias)
            {
                mergeErrorDatas.Add(new MergeErrorData(signal.Name, "The alias '" + toolBoxItem.UserDefinedName + "' was kept; the merged alias '" + signal.Alias + "' was not taken."));
            }
        }

        /// <summary>
        /// Name and alias are made free separately by counting up a suffix; for example, with
        /// "Lights" and "Lights (1)" taken, the scheme becomes "Lights (2)". An empty alias falls
        /// back to the name.
        /// </summary>
        private void MergeScheme(ISLogicDiagram logicDiagram, List<MergeErrorData> mergeErrorDatas, MergeInformation mergeInformation)
        {
            string name = logicDiagram.Name;
            string alias = string.IsNullOrEmpty(logicDiagram.Alias) ? logicDiagram.Name : logicDiagram.Alias;
            string newName = name;
            for (int number = 1; ContainsSchema(newName); number++)
            {
                newName = name + " (" + number + ")";
            }

            string newAlias = alias;
            for (int number = 1; DoesSchemeNameAliasAlreadyExist(newAlias); number++)
            {
                newAlias = alias + " (" + number + ")";
            }

            // A change of either the name or the alias is reported; the diagram is then rebuilt
            // with the free name and alias and its content unchanged.
            if (newName != name || newAlias != alias)
            {
                mergeErrorDatas.Add(new MergeErrorData(alias, "A scheme of that name exists already; the merged scheme was named '" + newAlias + "'."));
                logicDiagram = new SLogicDiagram(newName, newAlias, logicDiagram.NameChangeAllowed, logicDiagram.Locked, logicDiagram.Description,
                    logicDiagram.Items, logicDiagram.Connections, logicDiagram.CustomCanvasTexts);
            }

            // The canvas is registered under its free name before it is filled, and
            // mergeInformation lets the loaded internal variable blocks find their renamed
            // signals.
            var canvas = new DesignerCanvas
            {
                AllowDrop = true,
                SchemaName = newName,
                SchemaNameAlias = newAlias
            };
            AddSchema(newName, canvas);
            canvas.CreateSchemeFromXml(logicDiagram, null, null, mergeInformation);
            canvas.RaiseSchemaChanged();
        }
    }
}
