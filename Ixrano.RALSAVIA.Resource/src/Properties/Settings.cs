/*
 * Holds the default unit system. It is loaded once per process, through the Lazy instance, from an
 * XML file in the user's application-data folder, and Save writes it back there. The built-in
 * default applies when the file or its element is absent.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Ixrano.RALSAVIA.Resource.Properties
{
    /// <summary>
    /// User settings of the resource component, kept in a small XML file in the user's application-data
    /// folder so that they persist between runs.
    /// </summary>
    internal sealed class Settings
    {
        private const string DefaultUnitSystemDefault = "RALSAVIA-SI";

        private static readonly Lazy<Settings> DefaultInstance = new Lazy<Settings>(() => new Settings());

        internal Settings()
        {
            DefaultUnitSystem = DefaultUnitSystemDefault;
            if (File.Exists(FilePath))
            {
                // A file whose root lacks a DefaultUnitSystem element keeps the built-in default,
                // and a file that is not valid XML makes XDocument.Load throw.
                DefaultUnitSystem = (string)XDocument.Load(FilePath).Root.Element(nameof(DefaultUnitSystem)) ?? DefaultUnitSystemDefault;
            }
        }

        public static Settings Default => DefaultInstance.Value;

        public string DefaultUnitSystem { get; set; }

        internal static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create),
            "Ixrano", "RALSAVIA", "Ixrano.RALSAVIA.Resource.settings.xml");

        public void Save()
        {
            // The folder is created first because the file may never have been written.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            new XDocument(new XElement("Settings", new XElement(nameof(DefaultUnitSystem), DefaultUnitSystem))).Save(FilePath);
        }
    }
}
