namespace Ixrano.RALSAVIA.Infrastructure.Configuration
{
    /// <summary>
    /// Interface of the configuration object
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Language 
        /// </summary>
        string Language { get; set; }

        /// <summary>
        /// Version of RALSAVIA
        /// </summary>
        string Version { get; }

        /// <summary>
        /// RALSAVIA Log file
        /// </summary>
        string LogFilePath { get; }
        /// <summary>
        /// Message log file path
        /// </summary>
        string MessageLogFile { get; }
        /// <summary>
        /// Skin for RALSAVIA 
        /// </summary>
        string Skin { get; }
        /// <summary>
        /// Copyright text for About RALSAVIA dialog box
        /// </summary>
        string CopyrightText { get; }

        string MajorVersion { get; }

        string MinorVersion { get; }

        string Revision { get; }

        string Build { get; }

        string Increment { get; set; }

        ReleaseType ReleaseType { get; }

        string ReleaseName { get; }

        bool DeveloperMode { get; }

        bool RDMode { get; }

        Skins DefaultSkin { get; }
    }
}
