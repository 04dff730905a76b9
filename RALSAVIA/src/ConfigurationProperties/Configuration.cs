/*
 * Gives typed access to the application's appSettings entries through an injected reader/writer.
 * Every property reads its key again on each access, with no caching, and only Language and
 * Increment can be written. The version string, release type and default skin are derived from the
 * raw text, with fallbacks when a value is absent or cannot be parsed.
 */
using System;
using System.Configuration;
using Ixrano.RALSAVIA.Infrastructure.Configuration;

namespace Ixrano.RALSAVIA.Application.ConfigurationProperties
{
    /// <summary>
    /// Include all configuration for RALSAVIA.
    /// </summary>
    internal class Configuration : IConfiguration
    {
        private readonly IConfigurationReaderWriter _configurationReaderWriter;
        public Configuration(IConfigurationReaderWriter configurationReaderWriter)
        {
            _configurationReaderWriter = configurationReaderWriter;
        }

        public string Language
        {
            get => GetValueOfKey("RALSAVIALanguage");
            set => SetValueOfKey("RALSAVIALanguage", value);
        }

        /// <summary>
        /// Five parts joined by dots, plus the extension. For example, parts 1, 2, 3, 4 and 5 with
        /// a Release type and no release name give 1.2.3.4.5.
        /// </summary>
        public string Version => MajorVersion + "." + MinorVersion + "." + Revision + "." + Build + "." + Increment + GetVersionExtension();

        /// <summary>
        /// A type other than Release adds a space and the type name, and a non-empty ReleaseName
        /// adds the name in square brackets. For example, type Unknown with name X gives " Unknown
        /// [X]".
        /// </summary>
        internal string GetVersionExtension()
        {
            var extension = string.Empty;
            if (ReleaseType != ReleaseType.Release)
            {
                extension = extension + ' ' + ReleaseType;
            }
            if (ReleaseName != string.Empty)
            {
                extension = extension + " [" + ReleaseName + ']';
            }
            return extension;
        }

        public string LogFilePath => GetValueOfKey("LogFilePath");

        public string MessageLogFile => GetValueOfKey("MessageLogFile");

        public string Skin => GetValueOfKey("Skin");

        public string CopyrightText => GetValueOfKey("CopyrightText");

        public string MajorVersion => GetValueOfKey("MajorVersion");

        public string MinorVersion => GetValueOfKey("MinorVersion");

        public string Revision => GetValueOfKey("Revision");

        public string Build => GetValueOfKey("Build");

        public string Increment
        {
            get => GetValueOfKey("Increment");
            set => SetValueOfKey("Increment", value);
        }

        public ReleaseType ReleaseType
        {
            get
            {
                try
                {
                    // Empty or non-numeric text makes int.Parse throw, and a number outside the
                    // enum fails IsDefined; both cases give Unknown.
                    var releaseType = int.Parse(GetValueOfKey("ReleaseType"));
                    return !Enum.IsDefined(typeof(ReleaseType), releaseType) ? ReleaseType.Unknown : (ReleaseType)releaseType;
                }
                catch (Exception)
                {
                    return ReleaseType.Unknown;
                }
            }
        }
        public string ReleaseName => GetValueOfKey("ReleaseName");

        /// <summary>
        /// True only for the text true in any letter case; anything else, including an empty value,
        /// is false.
        /// </summary>
        public bool DeveloperMode => GetValueOfKey("DeveloperMode").Equals("true", StringComparison.OrdinalIgnoreCase);

        public bool RDMode => GetValueOfKey("RDMode").Equals("true", StringComparison.OrdinalIgnoreCase);

        public Skins DefaultSkin => SetSkin();

        private string GetValueOfKey(string key)
        {
            return _configurationReaderWriter.GetValueOfKey(key);
        }

        private void SetValueOfKey(string key, string value)
        {
            _configurationReaderWriter.SetValueOfKey(key, value);
        }

        /// <summary>
        /// Reads the Skin key and changes nothing. Enum.IsDefined on a string needs the exact name,
        /// so only an exactly matching name is parsed. An empty, unknown or differently cased value
        /// gives Ixrano.
        /// </summary>
        public Skins SetSkin()
        {
            Skins returnSkins = Skins.Ixrano;
            string curSkin = GetValueOfKey("Skin");

            if (curSkin != null)
            {
                if (!Enum.IsDefined(typeof(Skins), curSkin))
                {
                    return returnSkins;
                }
                else
                {
                    return (Skins)Enum.Parse(typeof(Skins), curSkin, true);
                }
            }
            return returnSkins;
        }
    }
}
