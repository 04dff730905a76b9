/*
 * Stores per-user preferences between runs through ApplicationSettingsBase: the start-up dialog
 * and description panel flags, the folders last used for files, libraries and signal definitions,
 * the library root, and the main window's position, size and state. Each property reads and writes
 * the base class's indexer under its own name. A value that has never been saved comes from the
 * DefaultSettingValue text, converted to the property type. Changes stay in memory until Save on
 * the base class writes them.
 */
namespace Ixrano.RALSAVIA.Application.Properties
{
    using System.Configuration;
    using System.Windows;

    /// <summary>
    /// The user settings of the application, saved per user between runs.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized marks this one instance as synchronized, so the indexer locks around each
        /// access; Default always hands out that same instance.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ShowStartUpDialog { get => (bool)this["ShowStartUpDialog"]; set => this["ShowStartUpDialog"] = value; }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool DescriptionViewExpanded { get => (bool)this["DescriptionViewExpanded"]; set => this["DescriptionViewExpanded"] = value; }

        /// <summary>
        /// An empty default means no folder is remembered yet; the getter then returns an empty
        /// string, not null.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string LatestDirectoryPath { get => (string)this["LatestDirectoryPath"]; set => this["LatestDirectoryPath"] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LatestLibraryDirectoryPath { get => (string)this["LatestLibraryDirectoryPath"]; set => this["LatestLibraryDirectoryPath"] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LatestSignalDefinitionsDirectoryPath { get => (string)this["LatestSignalDefinitionsDirectoryPath"]; set => this["LatestSignalDefinitionsDirectoryPath"] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LibraryRootPath { get => (string)this["LibraryRootPath"]; set => this["LibraryRootPath"] = value; }

        /// <summary>
        /// The text defaults become doubles: position 100, 100 and size 1024 by 768 until the
        /// user's own values are saved.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("100")]
        public double Top { get => (double)this["Top"]; set => this["Top"] = value; }

        [UserScopedSetting, DefaultSettingValue("100")]
        public double Left { get => (double)this["Left"]; set => this["Left"] = value; }

        [UserScopedSetting, DefaultSettingValue("1024")]
        public double Width { get => (double)this["Width"]; set => this["Width"] = value; }

        [UserScopedSetting, DefaultSettingValue("768")]
        public double Height { get => (double)this["Height"]; set => this["Height"] = value; }

        [UserScopedSetting, DefaultSettingValue("Maximized")]
        public WindowState WindowState { get => (WindowState)this["WindowState"]; set => this["WindowState"] = value; }
    }
}
