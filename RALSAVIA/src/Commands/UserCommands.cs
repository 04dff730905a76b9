/*
 * The routed commands of the editor: the menus and toolbars of LogicProgUserControl bind to them
 * and LogicProgUserControl and SignalConfigurationView register their handlers.
 */
namespace Ixrano.RALSAVIA.Application.Commands
{
    using System.Windows.Input;

    /// <summary>
    /// Each field holds the one shared RoutedUICommand instance for an editor action. WPF matches a
    /// CommandBinding to a command source by instance, so bindings, menu items and toolbar buttons
    /// must all use these fields; a new RoutedUICommand with the same name would not reach the
    /// handlers. The static fields are created together the first time UserCommands is touched, and
    /// their order does not matter because none refers to another.
    /// </summary>
    public static class UserCommands
    {
        /// <summary>
        /// The first argument is the Text a menu item shows when it sets no header of its own, the
        /// second is the Name and the third the owner type. ActualSize, for example, shows "Actual
        /// Size" and has the name "ActualSize". No input gestures are passed, so each command
        /// starts with an empty InputGestures collection and no keyboard shortcut.
        /// </summary>
        public static readonly RoutedUICommand ActualSize = new RoutedUICommand("Actual Size", "ActualSize", typeof(UserCommands));
        public static readonly RoutedUICommand AddExpansionNode = new RoutedUICommand("Add Expansion Node", "AddExpansionNode", typeof(UserCommands));
        public static readonly RoutedUICommand AddText = new RoutedUICommand("Add Text", "AddText", typeof(UserCommands));
        public static readonly RoutedUICommand AutoResizeSchema = new RoutedUICommand("Auto Resize Schema", "AutoResizeSchema", typeof(UserCommands));
        public static readonly RoutedUICommand CloseProject = new RoutedUICommand("Close Project", "CloseProject", typeof(UserCommands));
        public static readonly RoutedUICommand CollapseCategory = new RoutedUICommand("Collapse Category", "CollapseCategory", typeof(UserCommands));
        /// <summary>
        /// Copy, Cut and Paste here are separate from ApplicationCommands.Copy, Cut and Paste. Text
        /// boxes therefore do not handle them, and the standard Ctrl+C, Ctrl+X and Ctrl+V gestures
        /// are not attached to them.
        /// </summary>
        public static readonly RoutedUICommand Copy = new RoutedUICommand("Copy", "Copy", typeof(UserCommands));
        public static readonly RoutedUICommand Cut = new RoutedUICommand("Cut", "Cut", typeof(UserCommands));
        /// <summary>
        /// When no CommandBinding along the route answers CanExecute for a command, WPF reports it
        /// as not executable and disables the bound menu items and buttons. Each of these delete
        /// commands is therefore enabled only where a handler for that exact command is registered.
        /// </summary>
        public static readonly RoutedUICommand DeleteAllConnections = new RoutedUICommand("Delete All Connections", "DeleteAllConnections", typeof(UserCommands));
        public static readonly RoutedUICommand DeleteAllItems = new RoutedUICommand("Delete All Items", "DeleteAllItems", typeof(UserCommands));
        public static readonly RoutedUICommand DeleteConnection = new RoutedUICommand("Delete Connection", "DeleteConnection", typeof(UserCommands));
        public static readonly RoutedUICommand DeleteSchema = new RoutedUICommand("Delete Schema", "DeleteSchema", typeof(UserCommands));
        public static readonly RoutedUICommand DeleteSelectedItem = new RoutedUICommand("Delete Selected Item", "DeleteSelectedItem", typeof(UserCommands));
        public static readonly RoutedUICommand Diagnose = new RoutedUICommand("Diagnose", "Diagnose", typeof(UserCommands));
        public static readonly RoutedUICommand EditSettings = new RoutedUICommand("Edit Settings", "EditSettings", typeof(UserCommands));
        public static readonly RoutedUICommand ExpandCategory = new RoutedUICommand("Expand Category", "ExpandCategory", typeof(UserCommands));
        /// <summary>
        /// Like Copy, Find and the Print command below are not ApplicationCommands.Find or Print,
        /// so they carry no built-in gesture and need their own handlers.
        /// </summary>
        public static readonly RoutedUICommand Find = new RoutedUICommand("Find", "Find", typeof(UserCommands));
        public static readonly RoutedUICommand Flash = new RoutedUICommand("Flash", "Flash", typeof(UserCommands));
        public static readonly RoutedUICommand GenerateString = new RoutedUICommand("Generate String", "GenerateString", typeof(UserCommands));
        public static readonly RoutedUICommand GenerateStringAndBicFids = new RoutedUICommand("Generate String And Bic Fids", "GenerateStringAndBicFids", typeof(UserCommands));
        public static readonly RoutedUICommand HideAliases = new RoutedUICommand("Hide Aliases", "HideAliases", typeof(UserCommands));
        public static readonly RoutedUICommand ImportBICForSWS = new RoutedUICommand("Import BICFor SWS", "ImportBICForSWS", typeof(UserCommands));
        public static readonly RoutedUICommand ImportSignalConfigurations = new RoutedUICommand("Import Signal Configurations", "ImportSignalConfigurations", typeof(UserCommands));
        public static readonly RoutedUICommand LockUnlockSchema = new RoutedUICommand("Lock Unlock Schema", "LockUnlockSchema", typeof(UserCommands));
        public static readonly RoutedUICommand MergeProject = new RoutedUICommand("Merge Project", "MergeProject", typeof(UserCommands));
        public static readonly RoutedUICommand MergeProjectWithFunction = new RoutedUICommand("Merge Project With Function", "MergeProjectWithFunction", typeof(UserCommands));
        public static readonly RoutedUICommand NewProject = new RoutedUICommand("New Project", "NewProject", typeof(UserCommands));
        public static readonly RoutedUICommand OpenProject = new RoutedUICommand("Open Project", "OpenProject", typeof(UserCommands));
        public static readonly RoutedUICommand Paste = new RoutedUICommand("Paste", "Paste", typeof(UserCommands));
        public static readonly RoutedUICommand Print = new RoutedUICommand("Print", "Print", typeof(UserCommands));
        public static readonly RoutedUICommand ReadBci = new RoutedUICommand("Read Bci", "ReadBci", typeof(UserCommands));
        public static readonly RoutedUICommand ReadString = new RoutedUICommand("Read String", "ReadString", typeof(UserCommands));
        public static readonly RoutedUICommand RecentFiles = new RoutedUICommand("Recent Files", "RecentFiles", typeof(UserCommands));
        public static readonly RoutedUICommand ReleaseNotes = new RoutedUICommand("Release Notes", "ReleaseNotes", typeof(UserCommands));
        public static readonly RoutedUICommand RemoveSignalConfiguration = new RoutedUICommand("Remove Signal Configuration", "RemoveSignalConfiguration", typeof(UserCommands));
        public static readonly RoutedUICommand SaveAsZbic = new RoutedUICommand("Save As Zbic", "SaveAsZbic", typeof(UserCommands));
        public static readonly RoutedUICommand SaveFunction = new RoutedUICommand("Save Function", "SaveFunction", typeof(UserCommands));
        public static readonly RoutedUICommand SaveSignalDefinitions = new RoutedUICommand("Save Signal Definitions", "SaveSignalDefinitions", typeof(UserCommands));
        public static readonly RoutedUICommand Simulate = new RoutedUICommand("Simulate", "Simulate", typeof(UserCommands));
        public static readonly RoutedUICommand TruthTable = new RoutedUICommand("Truth Table", "TruthTable", typeof(UserCommands));
        public static readonly RoutedUICommand UserManual = new RoutedUICommand("User Manual", "UserManual", typeof(UserCommands));
        public static readonly RoutedUICommand ZoomIn = new RoutedUICommand("Zoom In", "ZoomIn", typeof(UserCommands));
        public static readonly RoutedUICommand ZoomOut = new RoutedUICommand("Zoom Out", "ZoomOut", typeof(UserCommands));
    }
}
