/*
 * The open project: its configuration (language manager, product, toolbox items), its schemes with
 * their canvases, the current canvas and the project-wide state (name, path, unsaved changes,
 * sync with the vehicle). There is one project per process, reached through Instance; closing a
 * project clears it instead of making a new one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Obvavia;
using Obvavia.Errors;
using Obvavia.LanguageModel;
using Ixrano.Units;
using Ixrano.Units.Interface;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.RALSAVIA.Logic.Configuration;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.Logic.UIItems.PlaceHolders;
using Ixrano.RALSAVIA.Resource;

namespace Ixrano.RALSAVIA.Logic
{
    public partial class Project
    {
        private static readonly Lazy<Project> _instance = new Lazy<Project>(() => new Project());

        private bool _hasUnsavedChanges;
        private DesignerCanvas _currentCanvas;

        private Project()
        {
            SchemesAndStatuses = new ObservableCollection<SchemeAndStatus>();
            ToolBoxItemStatusManager = new ToolBoxItemStatusManager(this);
            IsInSyncWithVehicle = IsInSyncWithVehicle.Offline;
        }

        public static Project Instance => _instance.Value;

        /// <summary>Raised when the unsaved-changes flag, the current canvas or the scheme list changes.</summary>
        public event EventHandler ProjectChanged;

        /// <summary>Asks the user whether the listed blocks may be changed; a false answer cancels the replacement.</summary>
        public event Func<List<UIItem>, bool> OnReplaceItems;

        /// <summary>Asks the editor to show the scheme with the given name.</summary>
        public event Action<string> ChangeSchemeEvent;

        public event Action<string> ChangeSimulationSchemeEvent;

        public event Action<string> ChangeDiagnoseSchemeEvent;

        #region Configuration

        public ProjectConfiguration ProjectConfiguration { get; private set; }

        public ILanguageManager LanguageManager => ProjectConfiguration?.LanguageManager;

        public Product.ProductBase Product => ProjectConfiguration?.ProductBase;

        public ItemManager ItemManager => ProjectConfiguration?.ItemManager;

        public SignalConfigurationManager SignalConfigurationManager => ProjectConfiguration?.SignalConfigurationManager;

        /// <summary>The unit system the unit manager holds.</summary>
        public UnitSystem UnitSystem => UnitManager.UnitSystem;

        public ToolBoxItemStatusManager ToolBoxItemStatusManager { get; }

        public void SetProjectConfiguration(ProjectConfiguration projectConfiguration)
        {
            ProjectConfiguration = projectConfiguration;
            InternalVariableManager.Refresh();
        }

        #endregion

        #region State

        public string ProjectName { get; set; }

        public string ProjectFilePath { get; set; }

        public bool ProjectExists { get; set; }

        public bool IsProjectReadOnly { get; set; }

        public bool IsLoadedFromVehicle { get; set; }

        public IsInSyncWithVehicle IsInSyncWithVehicle { get; set; }

        /// <summary>Identifier of the BIC program last compiled from or read into this project.</summary>
        public string UniqueIdentifierForCompiledProject { get; set; }

        public bool HasUnsavedChanges
        {
            get { return _hasUnsavedChanges; }
            set
            {
                _hasUnsavedChanges = value;
                OnProjectChanged();
            }
        }

        /// <summary>True when no scheme holds any block.</summary>
        public bool IsEmpty => SchemesAndStatuses.All(s => !s.DesignerCanvas.HasItems);

        #endregion

        #region Schemes

        public ObservableCollection<SchemeAndStatus> SchemesAndStatuses { get; }

        public DesignerCanvas CurrentCanvas
        {
            get { return _currentCanvas; }
            set
            {
                _currentCanvas = value;
                OnProjectChanged();
            }
        }

        public ISchema CurrentSchema => CurrentCanvas?.Schema;

        public bool ContainsSchema(string schemeName)
        {
            return SchemesAndStatuses.Any(s => s.DesignerCanvas.SchemaName == schemeName);
        }

        public DesignerCanvas GetDesignerCanvas(string schemeName)
        {
            return SchemesAndStatuses.FirstOrDefault(s => s.DesignerCanvas.SchemaName == schemeName)?.DesignerCanvas;
        }

        /// <summary>Adds a scheme: the canvas gets a new schema of the language manager unless it has one.</summary>
        public void AddSchema(string schemeName, DesignerCanvas canvas)
        {
            if (canvas.Schema == null && LanguageManager != null)
            {
                canvas.Schema = LanguageManager.Bic.CreateAndAddSchema();
            }

            canvas.SchemaName = schemeName;
            if (string.IsNullOrEmpty(canvas.SchemaNameAlias))
            {
                canvas.SchemaNameAlias = schemeName;
            }

            var schemeAndStatus = new SchemeAndStatus(canvas)
            {
                SchemeName = canvas.SchemaName,
                SchemeNameAlias = canvas.SchemaNameAlias,
                HasErrors = canvas.HasErrors
            };
            canvas.BicSchemaStatusMappingIndex = SchemesAndStatuses.Count;
            SchemesAndStatuses.Add(schemeAndStatus);
            HasUnsavedChanges = true;
        }

        /// <summary>Removes a scheme with its schema and its records in the toolbox items.</summary>
        public void DeleteSchema(string schemeName)
        {
            var schemeAndStatus = SchemesAndStatuses.FirstOrDefault(s => s.DesignerCanvas.SchemaName == schemeName);
            if (schemeAndStatus == null)
            {
                return;
            }

            var canvas = schemeAndStatus.DesignerCanvas;
            foreach (var item in canvas.GetAllUIItems())
            {
                item.ToolBoxItem?.RemoveUsedInScheme(schemeName);
            }

            if (canvas.Schema != null)
            {
                LanguageManager?.Bic.RemoveSchema(canvas.Schema);
            }

            SchemesAndStatuses.Remove(schemeAndStatus);
            for (int i = 0; i < SchemesAndStatuses.Count; i++)
            {
                SchemesAndStatuses[i].DesignerCanvas.BicSchemaStatusMappingIndex = i;
            }

            if (CurrentCanvas == canvas)
            {
                CurrentCanvas = SchemesAndStatuses.FirstOrDefault()?.DesignerCanvas;
            }

            HasUnsavedChanges = true;
            ValidateProject();
        }

        public bool DoesSchemeNameAliasAlreadyExist(string schemeNameAlias)
        {
            return SchemesAndStatuses.Any(s => string.Equals(s.DesignerCanvas.SchemaNameAlias, schemeNameAlias, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Copies the canvas's alias to its scheme entry.</summary>
        public void UpdateSchemeNameAlias(DesignerCanvas canvas)
        {
            var schemeAndStatus = SchemesAndStatuses.FirstOrDefault(s => s.DesignerCanvas == canvas);
            if (schemeAndStatus != null)
            {
                schemeAndStatus.SchemeNameAlias = canvas.SchemaNameAlias;
            }

            canvas.RaiseSchemaChanged();
        }

        /// <summary>Closes the content: schemes, current canvas, name and path; the configuration stays until replaced.</summary>
        public void Clear()
        {
            foreach (var name in SchemesAndStatuses.Select(s => s.DesignerCanvas.SchemaName).ToList())
            {
                var canvas = GetDesignerCanvas(name);
                foreach (var item in canvas.GetAllUIItems())
                {
                    item.ToolBoxItem?.RemoveUsedInScheme(name);
                }
            }

            SchemesAndStatuses.Clear();
            LanguageManager?.Bic.ClearAll();
            _currentCanvas = null;
            ProjectName = null;
            ProjectFilePath = null;
            UniqueIdentifierForCompiledProject = null;
            IsLoadedFromVehicle = false;
            IsProjectReadOnly = false;
            IsInSyncWithVehicle = IsInSyncWithVehicle.Offline;
            _hasUnsavedChanges = false;
            OnProjectChanged();
        }

        #endregion

        #region Validation

        /// <summary>
        /// Lets the language manager verify the whole BIC, then refreshes the error marks of every
        /// block and wire and the error flags of the scheme list.
        /// </summary>
        public bool ValidateProject()
        {
            LanguageManager?.VerifyBic();

            foreach (var schemeAndStatus in SchemesAndStatuses)
            {
                var canvas = schemeAndStatus.DesignerCanvas;
                foreach (var item in canvas.GetAllUIItems())
                {
                    item.RefreshValidationStatus();
                }

                foreach (var connection in canvas.GetAllConnections())
                {
                    connection.RefreshValidationStatus();
                }

                schemeAndStatus.HasErrors = canvas.HasErrors;
            }

            return !(LanguageManager?.Bic?.HasErrors ?? false) && SchemesAndStatuses.All(s => !s.HasErrors);
        }

        /// <summary>
        /// The error code of the configuration for a language error, or null: a common language or
        /// program error is looked up in the general list, an ECU-specific one in the specific list.
        /// </summary>
        public IErrorCode GetErrorCode(IBicLanguageError error)
        {
            if (error == null)
            {
                return null;
            }

            string identifier = error.ErrorCode.ToString();
            bool common = error.LanguageErrorType == LanguageErrorType.CommonBicLanguage || error.LanguageErrorType == LanguageErrorType.CommonBicProgram;
            var package = Product?.ConfigurationPackage;
            IEnumerable<IErrorCode> codes = package != null
                ? (common ? package.GeneralErrorCodes : package.SpecificErrorCodes) ?? new List<IErrorCode>()
                : common ? ResourceFactory.ResourceManager.GetErrorCodes("GeneralErrorCodes") : new List<IErrorCode>();
            return codes.FirstOrDefault(c => c.Identifier == identifier);
        }

        private List<IErrorCode> GetErrorCodes(IEnumerable<IBicLanguageError> errors)
        {
            return errors.Select(GetErrorCode).Where(c => c != null).ToList();
        }

        /// <summary>The errors of the BIC program as a whole, then those of each block and wire of every scheme.</summary>
        public List<ErrorData> GetProjectErrors()
        {
            var result = new List<ErrorData>();
            if (LanguageManager?.Bic != null && LanguageManager.Bic.HasErrors)
            {
                result.Add(new BicProgramErrorData(GetErrorCodes(LanguageManager.Bic.Errors)));
            }

            foreach (var schemeAndStatus in SchemesAndStatuses)
            {
                var canvas = schemeAndStatus.DesignerCanvas;
                var affected = canvas.GetAllUIItems().OfType<IErrorData>().Concat(canvas.GetAllConnections());
                foreach (var errorItem in affected)
                {
                    var errors = errorItem.GetErrors();
                    if (errors != null && errors.Count > 0)
                    {
                        result.Add(new ItemErrorData(errorItem, GetErrorCodes(errors), canvas.SchemaName, canvas.SchemaNameAlias));
                    }
                }
            }

            return result;
        }

        #endregion

        #region Toolbox items

        /// <summary>
        /// Puts the dropped signal in the place of a placeholder on every scheme: each placeholder
        /// block is swapped for a block of the signal, which takes over its position and its wire.
        /// The user is asked first (OnReplaceItems) and may cancel.
        /// </summary>
        public void ReplaceToolBoxItem(ToolBoxItemPlaceHolder placeHolder, ToolBoxItem droppedItem)
        {
            if (placeHolder == null || droppedItem == null)
            {
                return;
            }

            var affected = SchemesAndStatuses.SelectMany(s => s.DesignerCanvas.GetAllUIItems())
                .Where(i => i.ToolBoxItem == placeHolder).ToList();
            if (affected.Count == 0)
            {
                return;
            }

            if (OnReplaceItems != null && !OnReplaceItems(affected))
            {
                return;
            }

            foreach (var placeholderItem in affected)
            {
                var canvas = placeholderItem.ParentDesignerCanvas;
                if (canvas?.Schema == null)
                {
                    continue;
                }

                // The far ends of the placeholder's wires, in pin order.
                var inputEnds = placeholderItem.InputConnectors.Select(c => new List<Connector> { canvas.ConnectionManager.GetConnection(c)?.Source }).ToList();
                var wires = canvas.ConnectionManager.GetConnections(placeholderItem);
                var outputEnds = placeholderItem.OutputConnectors.Select(c => wires.Where(w => w.Source == c).Select(w => w.Target).ToList()).ToList();
                var position = new Point(placeholderItem.Left, placeholderItem.Top);

                var newItem = new UIItemFactory(LanguageManager, ItemManager).CreateUIItem(droppedItem, canvas);
                if (newItem == null)
                {
                    continue;
                }

                if (newItem.LanguageItem == null && droppedItem.BicItem != null)
                {
                    newItem.SaveUniqueLanguageManagerItem(canvas.Schema.CreateAndAddItem(droppedItem.BicItem));
                }

                placeholderItem.Destroy();
                canvas.Children.Remove(placeholderItem);
                placeHolder.RemoveUsedInScheme(canvas.SchemaName);

                canvas.Children.Add(newItem);
                newItem.SetPosition(position);
                droppedItem.AddUsedInScheme(canvas.SchemaName, canvas.SchemaNameAlias);

                Reconnect(canvas, inputEnds, newItem.InputConnectors, true);
                Reconnect(canvas, outputEnds, newItem.OutputConnectors, false);
                canvas.SchemaChanged(Operation.Add, newItem);
                canvas.GenerateSchemeNameAlias();
            }

            ToolBoxItemStatusManager.UpdateStatus(placeHolder);
            ToolBoxItemStatusManager.UpdateStatus(droppedItem);
            ValidateProject();
            HasUnsavedChanges = true;
        }

        private static void Reconnect(DesignerCanvas canvas, List<List<Connector>> farEnds, IList<Connector> newConnectors, bool farEndIsSource)
        {
            for (int i = 0; i < farEnds.Count && i < newConnectors.Count; i++)
            {
                foreach (var farEnd in farEnds[i])
                {
                    if (farEnd?.InterfaceConnector == null || newConnectors[i].InterfaceConnector == null)
                    {
                        continue;
                    }

                    var source = farEndIsSource ? farEnd : newConnectors[i];
                    var target = farEndIsSource ? newConnectors[i] : farEnd;
                    if (canvas.Schema.Connect(source.InterfaceConnector, target.InterfaceConnector) != null)
                    {
                        var connection = new Connection(source, target);
                        canvas.ConnectionManager.AddConnection(connection);
                        canvas.Children.Add(connection);
                    }
                }
            }
        }

        #endregion

        public SchemaSimulator CreateSimulator()
        {
            return new SchemaSimulator(LanguageManager, UnitSystem);
        }

        private void OnProjectChanged()
        {
            ProjectChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
