namespace Ixrano.Taldanex.MVVMFramework.Converters
{
    using global::System;
    using global::System.Globalization;
    using global::System.Windows;

    /// <summary>
    /// What Html2FlowdocumentConverter hands to the XSLT: culture, direction and fonts of the content, and
    /// where relative media paths are found.
    /// </summary>
    public class HtmlToFlowDocumentConversionSettings : ICloneable
    {
        public HtmlToFlowDocumentConversionSettings()
        {
            ContentCulture = CultureInfo.CurrentCulture;
            FlowDirection = FlowDirection.LeftToRight;
            FontFamilies = string.Empty;
            BaseFontSize = 12.0;
            MakeStandAloneXaml = true;
            MediaRootResolvingReplacementToken = "$MEDIAROOT$";
        }

        public CultureInfo ContentCulture { get; set; }

        public FlowDirection FlowDirection { get; set; }

        public string FontFamilies { get; set; }

        public double BaseFontSize { get; set; }

        /// <summary>
        /// Folder that relative image paths in the HTML are resolved against.
        /// </summary>
        public Uri MediaRootPath { get; set; }

        public bool IsMediaRootPathSetup => MediaRootPath != null;

        /// <summary>
        /// True: relative media paths are resolved against MediaRootPath now. False: they are prefixed
        /// with MediaRootResolvingReplacementToken, to be replaced when the XAML is used.
        /// </summary>
        public bool MakeStandAloneXaml { get; set; }

        public string MediaRootResolvingReplacementToken { get; set; }

        public bool ValidateInput { get; set; }

        public bool ValidateOutput { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
