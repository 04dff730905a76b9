/*
 * Connects the project's signal configuration manager to the signal configuration views. It
 * exposes the external CAN and connected vehicle trees, each with a flag saying whether the
 * project's language manager supports it. It also imports JSON signal files into the project and
 * removes categories that no scheme uses. A file import here and a SignalDefinitionsMerged event
 * from the project both end in VisualizeImportedSignals, which expands the tree nodes of the
 * merged signals and marks them as imported.
 */
using System;
using System.Linq;
using Obvavia.SignalConfig;
using Ixrano.SignalConfiguration;
using Ixrano.RALSAVIA.Application.Properties;
using Ixrano.RALSAVIA.Infrastructure.Configuration;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.PresentationFramework;
using Ixrano.Taldanex.MVVMFramework.ViewModel;

namespace Ixrano.RALSAVIA.Application.ViewModels
{    
    public class SignalConfigurationViewModel : ViewModelBase
    {
        private readonly ProjectHandler _projectHandler;

        private SignalConfigurationManager SignalConfigurationManager
        {
            // Read through the handler on every access, unlike CurrentProject and the event
            // subscriptions, which stay tied to the project present at construction.
            get { return _projectHandler.Project.SignalConfigurationManager; }
        }

        /// <summary>
        /// As a field initializer it runs once per instance, before the constructor body, so the
        /// RDMode setting is read then and passed to the parser as the skip-checksum flag.
        /// </summary>
        private readonly bool _skipChecksumOfSignalConfiguration =
            ConfigurationManager.Configuration.RDMode;

        internal SignalConfigurationViewModel(ProjectHandler projectHandler)
        {
            _projectHandler = projectHandler;
            _projectHandler.Project.ProjectChanged += OnProjectChanged;
            CurrentProject = _projectHandler.Project;
            _projectHandler.Project.SignalDefinitionsMerged += (sender, e) => OnSignalDefinitionsMerged(sender);
        }

        ~SignalConfigurationViewModel()
        {
            _projectHandler.Project.ProjectChanged -= OnProjectChanged;
        }

        private void OnProjectChanged(object sender, EventArgs eventArgs)
        {
            // The visibility flags are computed rather than stored, so after a project change both
            // are announced for bindings to read again.
            OnPropertyChanged(nameof(ConnectedVehicleTreeVisible));
            OnPropertyChanged(nameof(ExternalCanTreeVisible));
        }

        public Project CurrentProject { get; }

        public bool ConnectedVehicleTreeVisible
        {
            get
            { 
                // Any missing link in the chain yields false, which hides the tree instead of
                // throwing.
                return _projectHandler.Project?.ProjectConfiguration?.LanguageManager?.IsConnectedBodyworkSupported ?? false; 
            }
        }

        public bool ExternalCanTreeVisible
        {
            get
            { 
                return _projectHandler.Project?.ProjectConfiguration?.LanguageManager?.IsDynamicExternCanSupported ?? false; 
            }
        }

        public HierArchicalCategory ExternalCanTree
        {
            get { return SignalConfigurationManager.ExternalCanTree; }
        }

        public HierArchicalCategory ConnectedVehicleTree
        {
            get { return SignalConfigurationManager.ConnectedVehicleTree; }
        }

        public void AddSignalConfigurationProjectFromFile(string filePath)
        {
            // Parse the signal file and merge it into the project
            IReadOnlySignalConfigurationDatabase signalConfigurationDatabase = 
                SignalConfigurationJsonParser.ParseJsonFile(filePath, _skipChecksumOfSignalConfiguration);

            // If parsing throws, nothing below runs, so the project is neither merged nor marked
            // unsaved.
            SignalConfigurationManager.MergeWith(signalConfigurationDatabase);
            _projectHandler.Project.HasUnsavedChanges = true;
            VisualizeImportedSignals(signalConfigurationDatabase);
        }

        public void DeleteSignalConfigCategory(HierArchicalCategory category)
        {
            if (category == null)
            {
                return;
            }

            var signalConfigurationToRemove = SignalConfigurationManager.GetSignalConfigurationFromCategory(category);
            
            // A configuration still used in a scheme is kept, and the user only gets an
            // information message.
            if (SignalConfigurationManager.IsSignalConfigurationUsedInScheme(signalConfigurationToRemove))
            {
                string caption = UIResources.Get<string>("RALSAVIA", "Ralsavia");
                ExtendedMessageBox.SafeShow(UIResources.Get<string>("RALSAVIA", "SignalConfigurationCannotBeRemovedText"),
                    caption, ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Information);
            }
            else
            {
                SignalConfigurationManager.RemoveSignalConfiguration(signalConfigurationToRemove, category);
            }
        }
        
        private void OnSignalDefinitionsMerged(object sender)
        {
            // This is an extra check to verify the way the method was called is as expected.
            if (sender is IReadOnlySignalConfigurationDatabase signalConfigurationDatabase)
            {
                VisualizeImportedSignals(signalConfigurationDatabase);
            }
        }
        
        private void VisualizeImportedSignals(IReadOnlySignalConfigurationDatabase signalConfigurationDatabase)
        {
            // The flag is assigned, not only set, so a database without CAN signals collapses the
            // external CAN tree even if it was open. Example: a file with one
            // InputCanSignalConfiguration expands ExternalCanTree and collapses
            // ConnectedVehicleTree.
            ExternalCanTree.IsExpanded = signalConfigurationDatabase.SignalConfigurations.Any(signal => signal is InputCanSignalConfiguration) ||
                                         signalConfigurationDatabase.SignalConfigurations.Any(signal => signal is OutputCanSignalConfiguration);
            
            ConnectedVehicleTree.IsExpanded = signalConfigurationDatabase.SignalConfigurations.Any(signal => signal is InputConnectedSignalConfiguration) || 
                                              signalConfigurationDatabase.SignalConfigurations.Any(signal => signal is OutputConnectedSignalConfiguration);

            // Categories[0] is treated as the input branch and Categories[1] as the output branch.
            // With fewer than two categories, or while the tree is hidden, no branch is touched,
            // and branches are only ever opened here, never closed.
            if (ExternalCanTree.Categories.Count >= 2 && ExternalCanTreeVisible)
            {
                 if (signalConfigurationDatabase.SignalConfigurations.Any(signal => signal is InputCanSignalConfiguration))
                 {
                     ExternalCanTree.Categories[0].IsExpanded = true;
                 }

                 if (signalConfigurationDatabase.SignalConfigurations.Any(signal => signal is OutputCanSignalConfiguration))
                 {
                     ExternalCanTree.Categories[1].IsExpanded = true;
                 }
            }

            if (ConnectedVehicleTree.Categories.Count >= 2 && ConnectedVehicleTreeVisible)
            {
                if (signalConfigurationDatabase.SignalConfigurations.Any(signal => signal is InputConnectedSignalConfiguration))
                {
                    ConnectedVehicleTree.Categories[0].IsExpanded = true;
                }

                if (signalConfigurationDatabase.SignalConfigurations.Any(signal => signal is OutputConnectedSignalConfiguration))
                {
                    ConnectedVehicleTree.Categories[1].IsExpanded = true;
                }
            }
            
            // Each merged signal whose category the manager can find is flagged as imported;
            // signals without a category are skipped.
            foreach (var signalConfiguration in signalConfigurationDatabase.SignalConfigurations)
            {
                var category = SignalConfigurationManager.GetCategoryFromSignalConfiguration(signalConfiguration);
                if (category != null)
                {
                    category.Imported = true;
                }
            }
        }
    }
}
