// Stand-in for the OS culture store behind System.Globalization.CultureAndRegionInfoBuilder (sysglobl,
// .NET Framework on Windows only): Register/Unregister write and remove one XML file per culture in a store
// folder (CULTURE_STORE_DIR, else <CommonApplicationData>/Globalization). Only the members Program.cs calls.
using System.IO;
using System.Xml.Linq;

namespace System.Globalization
{
    /// <summary>
    /// This stub defines only None; the framework enum also has Neutral and Replacement.
    /// </summary>
    public enum CultureAndRegionModifiers { None = 0 }

    public sealed class CultureAndRegionInfoBuilder
    {
        private readonly string cultureName;
        private string regionName;

        /// <summary>
        /// The flags are ignored here; the framework uses them to build neutral or replacement
        /// cultures.
        /// </summary>
        public CultureAndRegionInfoBuilder(string cultureName, CultureAndRegionModifiers flags)
        {
            if (string.IsNullOrEmpty(cultureName)) throw new ArgumentNullException(nameof(cultureName));
            this.cultureName = cultureName;
        }

        public CultureInfo Parent { get; set; }
        public string ThreeLetterWindowsLanguageName { get; set; }
        public string CultureEnglishName { get; set; }
        public string CultureNativeName { get; set; }
        public NumberFormatInfo NumberFormat { get; private set; } = new NumberFormatInfo();

        public void LoadDataFromCultureInfo(CultureInfo culture)
        {
            ThreeLetterWindowsLanguageName = culture.ThreeLetterWindowsLanguageName;
            CultureEnglishName = culture.EnglishName;
            CultureNativeName = culture.NativeName;
            NumberFormat = (NumberFormatInfo)culture.NumberFormat.Clone();
        }

        public void LoadDataFromRegionInfo(RegionInfo region) => regionName = region.Name;

        /// <summary>
        /// Unlike the framework, which needs administrator rights, this stub checks no rights and
        /// saves a plain XML file.
        /// </summary>
        public void Register()
        {
            string file = StoreFile(cultureName);
            if (File.Exists(file)) throw new InvalidOperationException("Culture " + cultureName + " is already registered.");
            if (Parent == null || regionName == null || CultureEnglishName == null)
                throw new InvalidOperationException("Culture " + cultureName + " is incompletely defined.");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            new XElement("Culture", new XAttribute("Name", cultureName), new XElement("Parent", Parent.Name),
                new XElement("Region", regionName), new XElement("EnglishName", CultureEnglishName),
                new XElement("NativeName", CultureNativeName), new XElement("ThreeLetterWindowsLanguageName", ThreeLetterWindowsLanguageName),
                new XElement("DigitSubstitution", NumberFormat.DigitSubstitution)).Save(file);
        }

        public static void Unregister(string cultureName)
        {
            string file = StoreFile(cultureName);
            if (!File.Exists(file)) throw new ArgumentException("Culture " + cultureName + " is not registered.", nameof(cultureName));
            File.Delete(file);
        }

        private static string StoreFile(string cultureName)
        {
            string dir = Environment.GetEnvironmentVariable("CULTURE_STORE_DIR");
            if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Globalization");
            return Path.Combine(dir, cultureName.ToLowerInvariant() + ".xml");
        }
    }
}
