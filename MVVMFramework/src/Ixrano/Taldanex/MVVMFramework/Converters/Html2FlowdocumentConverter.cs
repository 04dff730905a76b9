/*
 * Turns HTML text into WPF flow content. It runs the HTML through an XSLT transform loaded from an
 * assembly resource, and can check the input and output against XML schemas. The static
 * constructor loads the transform and two schema sets once. A failed load is logged and leaves
 * that member null: Convert then refuses to run without the transform, and skips validation when a
 * schema set is missing. Public calls flow TryParseHtml → TryParseHtmlAsString → Convert →
 * TryInstantiateDocument → InstantiateDocument, and each entry point insists on the dispatcher
 * thread whenever a WPF Application exists. Two binding converters at the end map a language tag
 * string to a FlowDirection or an XmlLanguage.
 */
namespace Ixrano.Taldanex.MVVMFramework.Converters
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.IO;
    using global::System.Text;
    using global::System.Threading;
    using global::System.Windows;
    using global::System.Windows.Data;
    using global::System.Windows.Documents;
    using global::System.Windows.Markup;
    using global::System.Windows.Resources;
    using global::System.Windows.Threading;
    using global::System.Xml;
    using global::System.Xml.Resolvers;
    using global::System.Xml.Schema;
    using global::System.Xml.Xsl;

    using Ixrano.Taldanex.ApplicationFramework;
    using Ixrano.Taldanex.LogFramework;

    /// <summary>
    /// Stateless apart from the static members below, which the static constructor fills and every
    /// conversion shares.
    /// </summary>
    public static class Html2FlowdocumentConverter
    {
        /// <summary>
        /// Selects the root that the caller wants back: Document means a FlowDocument, and Block
        /// means a Section that can be added to an existing document's Blocks.
        /// </summary>
        public enum ExpectedContentType
        {
            Document,

            Block
        }

        /// <summary>
        /// Null when the output schema failed to load, and Convert then skips output validation.
        /// </summary>
        private static XmlSchemaSet OutputValidators { get; set; }

        /// <summary>
        /// Null when the input schema failed to load, and Convert then skips input validation.
        /// </summary>
        private static XmlSchemaSet InputValidators { get; set; }

        /// <summary>
        /// Null when the transform failed to load, and every Convert call then throws
        /// InvalidOperationException.
        /// </summary>
        private static XslCompiledTransform Xslt { get; set; }

        /// <summary>
        /// Template cloned by Convert when a caller passes no settings; ControlExtensions also
        /// reads its MediaRootPath.
        /// </summary>
        public static HtmlToFlowDocumentConversionSettings DefaultConversionSettings { get; set; }

        static Html2FlowdocumentConverter()
        {
            DefaultConversionSettings = new HtmlToFlowDocumentConversionSettings();
            // The second argument is the resource folder handed to CustomXmlResolver, so the
            // resource's own references are looked up next to it.
            Xslt = LoadXslt(new Uri("/MVVMFramework;component/Converters/FormattedDocument/HTMLToFlowdoc.xsl", UriKind.Relative), "/MVVMFramework;component/Converters/FormattedDocument/");
            InputValidators = LoadSchema(new Uri("/MVVMFramework;component/Converters/FormattedDocument/FormattedDocument_BasApp.xsd", UriKind.Relative), "/MVVMFramework;component/Converters/FormattedDocument/");
            OutputValidators = LoadSchema(new Uri("/MVVMFramework;component/Converters/FormattedDocument/FlowDocument.xsd", UriKind.Relative), "/MVVMFramework;component/Converters/FormattedDocument/");
        }

        /// <summary>
        /// Reads the stylesheet with DTD parsing on. Its resolver has the XHTML 1.0 DTDs preloaded
        /// and hands other references to CustomXmlResolver. XsltSettings(true, true) turns on the
        /// document() function and embedded script. Any failure, including the not-found throw
        /// below, is caught and logged, and the method returns null instead of throwing.
        /// </summary>
        private static XslCompiledTransform LoadXslt(Uri xsltUri, string rootPath)
        {
            try
            {
                var xslt = new XslCompiledTransform();
                StreamResourceInfo xsltResource = Application.GetResourceStream(xsltUri);
                if (xsltResource == null)
                {
                    throw new InvalidOperationException($"Could not find XSLT for conversion to FlowDocument. Resource not found in assembly: {xsltUri.AbsolutePath}");
                }

                var readerSettings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Parse };
                var xsltStream = xsltResource.Stream;
                readerSettings.XmlResolver = new XmlPreloadedResolver(new CustomXmlResolver(rootPath), XmlKnownDtds.Xhtml10);
                var xsltReader = XmlReader.Create(xsltStream, readerSettings);
                xslt.Load(xsltReader, new XsltSettings(true, true), new CustomXmlResolver(rootPath));
                return xslt;
            }
            catch (Exception ex)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Loads one schema resource into a new set and compiles it straight away, so include or
        /// import problems surface here. The catch turns any failure into a log entry and a null
        /// return.
        /// </summary>
        private static XmlSchemaSet LoadSchema(Uri schemaUri, string rootPathForSchemaResources)
        {
            try
            {
                var schemaResource = Application.GetResourceStream(schemaUri);
                if (schemaResource == null)
                {
                    throw new InvalidOperationException($"Could not find XML Schema: {schemaUri.AbsolutePath}");
                }

                var schemaStream = schemaResource.Stream;
                var schemaSet = new XmlSchemaSet();
                // Set before Add and Compile, so referenced schema files resolve through the same
                // resource folder.
                schemaSet.XmlResolver = new CustomXmlResolver(rootPathForSchemaResources);
                schemaSet.Add(XmlSchema.Read(XmlReader.Create(schemaStream), null));
                schemaSet.Compile();
                return schemaSet;
            }
            catch (Exception ex)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Same conversion as TryParseHtmlAsString, but failures are logged and then rethrown to
        /// the caller instead of becoming a false result. The guard sits outside the try, so a call
        /// from the wrong thread throws NotSupportedException without logging.
        /// </summary>
        public static void ParseHtmlAsString(
            string html,
            bool isCompleteDocument,
            ExpectedContentType expectedType,
            out string elementAsString,
            HtmlToFlowDocumentConversionSettings settings)
        {
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                throw new NotSupportedException("ParseHtml has to be called on GUI thread");
            }

            try
            {
                string element = Convert(html, isCompleteDocument, expectedType, settings);
                elementAsString = element;
            }
            catch (Exception ex)
            {
                // The log text carries the exception message only when there is an inner
                // exception; otherwise a generic line is written without details.
                if (ex.InnerException != null)
                {
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Error occured when parsing and appending HTML: {ex.Message}");
                }
                else
                {
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Unexpected error occured when parsing and appending HTML.");
                }

                // This was added for our own test applications, so that they actually can produce good error messages istead of nice messages.
                elementAsString = null;
                throw ex;
            }
        }

        /// <summary>
        /// Prepends an internal DTD subset that declares the nbsp entity, because plain XML knows
        /// only the five predefined entities. For example, "&lt;div&gt;a&amp;nbsp;b&lt;/div&gt;"
        /// parses with U+00A0 between a and b instead of failing on an undeclared entity.
        /// </summary>
        private static string PrepareRawHtml(string rawHtml)
        {
            var doctype = "<!DOCTYPE html [ <!ENTITY nbsp \"&#x00A0;\"> ]>";
            return doctype + rawHtml;
        }

        /// <summary>
        /// Core pipeline. It checks the arguments, thread and transform, fills in settings, wraps
        /// and prefixes the HTML, and passes the settings as XSLT parameters. It optionally
        /// validates the input, transforms to a string, optionally validates the output, and
        /// compares text lengths when both checks ran. Every exception is logged and rethrown.
        /// </summary>
        private static string Convert(string html, bool isCompleteDocument, ExpectedContentType expectedType, HtmlToFlowDocumentConversionSettings settings = null)
        {
            if (html == null)
            {
                throw new ArgumentNullException("html");
            }

            // Applies only when an Application exists; without one, any thread passes this check.
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                throw new NotSupportedException("Conversion has to be called on GUI thread. Otherwise images cannot be instantiated for example.");
            }

            if (Xslt == null)
            {
                throw new InvalidOperationException("XSLT has not been loaded properly");
            }

            try
            {
                string output;
                // Without caller settings, the defaults are cloned so the shared template is never
                // changed, and then culture, direction and fonts are filled from the dispatcher
                // thread and the main window.
                if (settings == null)
                {
                    settings = DefaultConversionSettings.Clone() as HtmlToFlowDocumentConversionSettings;

                    // Clone returns object; the "as" cast gives null if the clone is not
                    // HtmlToFlowDocumentConversionSettings.
                    if (settings == null)
                    {
                        throw new InvalidOperationException("Failed to set up FlowDocument Conversion");
                    }

                    CultureInfo contentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
                    settings.ContentCulture = contentCulture;
                    var window = Application.Current.MainWindow;
                    // For example, an ar-SA culture reports IsRightToLeft and gives
                    // FlowDirection.RightToLeft; en-US gives LeftToRight.
                    settings.FlowDirection = contentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

                    // With no main window, FontFamilies and BaseFontSize keep whatever the cloned
                    // defaults held.
                    if (Application.Current.MainWindow != null)
                    {
                        settings.FontFamilies = Application.Current.MainWindow.FontFamily.Source;
                        settings.BaseFontSize = Application.Current.MainWindow.FontSize;
                    }
                }

                // Only a warning; conversion still runs, and relative media paths may not resolve.
                if (!settings.IsMediaRootPathSetup)
                {
                    LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                        "Root path to media not setup for relative paths. Some images and other media may not show.",
                        "Html2FlowDocumentConverter.cs");
                }

                // The doctype handles the non breaking space issue. It makeds sure &nbsp is treated as such in &entity form
                var hack = isCompleteDocument ? html : "<div>" + html + "</div>";
                // A fragment is wrapped in a div first so that several top-level elements or bare
                // text form one XML root: "<p>a</p><p>b</p>" becomes
                // "<div><p>a</p><p>b</p></div>". Then the doctype is put in front.
                var preparedHtml = PrepareRawHtml(hack);

                // These must to be specified as strings, since that is what the XSLT requires.
                var xsltArgs = new XsltArgumentList();
                // Booleans go in as the strings "True" or "False", and all parameters use the
                // empty namespace.
                xsltArgs.AddParam("MakeStandAlone", "", (settings.MakeStandAloneXaml ? "True" : "False"));
                xsltArgs.AddParam("MediaRootResolvingReplacementToken", "", settings.MediaRootResolvingReplacementToken);
                xsltArgs.AddParam("FlowDirection", "", settings.FlowDirection.ToString());
                xsltArgs.AddParam("Language", "", settings.ContentCulture.Name);
                // An unset MediaRootPath is passed as an empty string rather than null.
                xsltArgs.AddParam("MediaRootPath", "", (settings?.MediaRootPath?.LocalPath ?? string.Empty));
                // The wanted root type reaches the stylesheet here; isCompleteDocument only
                // decides the div wrapping above.
                xsltArgs.AddParam("MakeCompleteDocument", "", (expectedType == ExpectedContentType.Document ? "True" : "False"));
                xsltArgs.AddParam("FontFamilies", "", settings.FontFamilies);
                // Invariant culture keeps the decimal point fixed: 12.5 is passed as "12.5" even
                // under a culture such as de-DE that would write "12,5".
                xsltArgs.AddParam("BaseFontSize", "", settings.BaseFontSize.ToString(CultureInfo.InvariantCulture));

                // DTD parsing is needed for the nbsp declaration; with a null resolver, no
                // external resource is fetched.
                var readerSettings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };

                // This reader is consumed only by Transform. Input validation parses its own
                // XmlDocument copy of the same string.
                using (var reader = XmlReader.Create(new StringReader(preparedHtml), readerSettings))
                using (var memStream = new MemoryStream())
                {
                    // Input checks run only when the settings ask for them and the input schema
                    // loaded.
                    bool checkInput = settings.ValidateInput && InputValidators != null;
                    int lengthHtmlInput = 0;

                    if (checkInput)
                    {
                        var doc = new XmlDocument();
                        doc.XmlResolver = null;
                        // With its resolver set to null, this document also expands the inline
                        // nbsp declaration without fetching anything.
                        doc.LoadXml(preparedHtml);
                        doc.Schemas = InputValidators;

                        // The handler throws on any reported validation event, so one schema
                        // problem aborts the whole conversion.
                        doc.Validate(validationInputEventHandler);

                        var docInput = doc.SelectSingleNode("/");
                        if (docInput != null)
                        {
                            // InnerText of the root node joins all text nodes, so its length is
                            // the number of text characters in the input.
                            lengthHtmlInput = docInput.InnerText.Length;
                        }
                    }

                    // The transform writes UTF-16 into the memory stream. The stream is rewound to
                    // 0 before reading because writing leaves the position at the end.
                    using (var resultWriter = new XmlTextWriter(memStream, Encoding.Unicode))
                    {
                        Xslt.Transform(reader, xsltArgs, resultWriter);

                        memStream.Position = 0;
                        using (var sr = new StreamReader(memStream))
                        {
                            output = sr.ReadToEnd();
                        }
                    }

                    int lengthXamlOutput = 0;
                    // Output checks run only when the settings ask for them and the output schema
                    // loaded.
                    bool checkOutput = settings.ValidateOutput && OutputValidators != null;

                    if (checkOutput)
                    {
                        var doc = new XmlDocument();
                        doc.LoadXml(output);
                        doc.Schemas = OutputValidators;

                        doc.Validate(validationOutputEventHandler);

                        var docOutput = doc.SelectSingleNode("/");
                        if (docOutput != null)
                        {
                            lengthXamlOutput = docOutput.InnerText.Length;
                        }
                    }

                    // A heuristic for lost or duplicated text, used only when both validations
                    // ran. For example, input text "Hello world" (11 characters) must give 11
                    // characters of text in the XAML; any whitespace difference also counts as a
                    // mismatch.
                    if (checkInput && checkOutput && lengthHtmlInput != lengthXamlOutput)
                    {
                        throw new ApplicationException("Generated FlowDocument content differs in length from original HTML content. There may be missing or redundant content in FlowDocument result.");
                    }
                }

                return output;
            }
            catch (Exception ex)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("An error occured when parsing or converting HTML:" + ex.Message);
                // Rethrows unchanged after logging; the Try* callers turn this into a false
                // result.
                throw;
            }
        }

        /// <summary>
        /// The STA and dispatcher checks sit outside the try, so they throw to the caller.
        /// Instantiation failures are logged and reported as false, and the result is true only
        /// when a non-null element came back.
        /// </summary>
        private static bool TryInstantiateDocument(string flowDocumentSnippet, ExpectedContentType expectedContentType, out FrameworkContentElement outDoc)
        {
            outDoc = null;
            var apartmentState = Thread.CurrentThread.GetApartmentState();

            if (apartmentState != ApartmentState.STA)
            {
                throw new InvalidOperationException("Instantiation of FlowDocument has to be called on STA thread");
            }

            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                throw new NotSupportedException("TryInstantiateDocument has to be called on GUI thread");
            }

            try
            {
                outDoc = InstantiateDocument(flowDocumentSnippet, expectedContentType);
            }
            catch (Exception ex)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Unexpected error occured when attempting to instantiate FlowDocument. Document could not be created: {ex.Message}", "Html2FlowDocumentCOnverter.cs");
            }

            return outDoc != null;
        }

        /// <summary>
        /// An empty or null snippet gives an empty FlowDocument or Section without parsing.
        /// Otherwise the XAML is loaded, with whitespace and comments skipped, and its root is
        /// fixed up to match the expected type. A parse failure returns null.
        /// </summary>
        private static FrameworkContentElement InstantiateDocument(string flowDocumentSnippet, ExpectedContentType expectedContentType)
        {
            FrameworkContentElement returnValue = null;
            if (string.IsNullOrEmpty(flowDocumentSnippet))
            {
                if (expectedContentType == ExpectedContentType.Document)
                {
                    returnValue = new FlowDocument();
                }
                else
                {
                    returnValue = new Section();
                }

                return returnValue;
            }

            var parsingSettings = new XmlReaderSettings()
            {
                ConformanceLevel = ConformanceLevel.Auto,
                IgnoreWhitespace = true,
                IgnoreComments = true
            };

            FrameworkContentElement loaded;
            using (var stringReader = new StringReader(flowDocumentSnippet))
            {
                using (var reader = XmlReader.Create(stringReader, parsingSettings))
                {
                    try
                    {
                        loaded = XamlReader.Load(reader) as FrameworkContentElement;
                    }
                    catch (Exception ex)
                    {
                        LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Failed to instantiate Flow content:" + ex.Message);
                        LogHandlerFactory.CommonLogHandler.WriteDeveloperLogEvent($"FlowdocumentData: {flowDocumentSnippet}");
                        // returnValue is still null here, so a XAML error gives null and the
                        // caller reports false.
                        return returnValue;
                    }
                }
            }

            // A Block root where a Document is wanted is wrapped in a new FlowDocument as its
            // single block.
            if (expectedContentType == ExpectedContentType.Document && (loaded is Block))
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                    $"Expected content to be of Document type and not a Block. Wrapping the block in a document.");
                returnValue = new FlowDocument(loaded as Block);
            }

            if (expectedContentType == ExpectedContentType.Block && (loaded is FlowDocument))
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                    $"Expected content to be of Block type and not a document. Returning contents of document instead");
                var doc = loaded as FlowDocument;
                var section = new Section();
                // The blocks are copied to a list and the document is cleared first, because a WPF
                // block can belong to only one collection; adding them to the section while they
                // are still in the document would fail.
                var blocks = new List<Block>(doc.Blocks);
                doc.Blocks.Clear();
                section.Blocks.AddRange(blocks);
                returnValue = section;
            }

            // No fix-up applied: the loaded element is returned as is. It is null when the XAML
            // root was not a FrameworkContentElement.
            if (returnValue == null)
            {
                returnValue = loaded;
            }

            return returnValue;
        }

        /// <summary>
        /// The thread check is inside the try, so here a wrong-thread call or the STA exception
        /// from TryInstantiateDocument becomes a logged false instead of an exception. That differs
        /// from TryParseHtmlAsString, which throws for the thread check.
        /// </summary>
        public static bool TryParseHtml(
            string html,
            bool isCompleteDocument,
            ExpectedContentType expectedType,
            out FrameworkContentElement elm,
            HtmlToFlowDocumentConversionSettings settings = null)
        {
            try
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    throw new NotSupportedException("TryParseHtml has to be called on GUI thread");
                }

                string element;
                var result = TryParseHtmlAsString(html, isCompleteDocument, expectedType, out element, settings);
                if (!result)
                {
                    elm = null;
                    return false;
                }

                return TryInstantiateDocument(element, expectedType, out elm);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Error occured when parsing and appending HTML: {ex.Message}");
                }
                else
                {
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Unexpected error occured when parsing and appending HTML.");
                }

                elm = null;
                return false;
            }
        }

        /// <summary>
        /// Builds the fixed error XAML and instantiates it; it throws ApplicationException if even
        /// that cannot be created.
        /// </summary>
        public static FrameworkContentElement GetStandardErrorMessage(string originalHtml, ExpectedContentType expectedType)
        {
            var errorMessageContents = GetStandardErrorMessageAsString(originalHtml, expectedType);
            FrameworkContentElement standardErrorMessage;
            var result = TryInstantiateDocument(errorMessageContents, expectedType, out standardErrorMessage);

            if (!result)
            {
                throw new ApplicationException("Failed to create error message");
            }

            return standardErrorMessage;
        }

        /// <summary>
        /// Builds error XAML directly as a string, without the XSLT. The root matches the expected
        /// type, and the paragraph is forced left-to-right.
        /// </summary>
        public static string GetStandardErrorMessageAsString(string originalHtml, ExpectedContentType expectedType)
        {
            string errorMessageContents = (expectedType == ExpectedContentType.Document ? "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">" : "<Section xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">");
            errorMessageContents += "<Paragraph Background=\"Red\" FontSize=\"18\" FlowDirection=\"LeftToRight\">Error displaying document</Paragraph>";
            if (PropertiesHandler.IsInDeveloperMode)
            {
                // Only in developer mode is the original HTML shown. It is HTML-encoded so that
                // its markup becomes literal text and cannot break the XAML: "<b>" becomes
                // "&lt;b&gt;".
                var html = global::System.Net.WebUtility.HtmlEncode(originalHtml);
                errorMessageContents += "<Paragraph>" + html + "</Paragraph>";
            }

            errorMessageContents += (expectedType == ExpectedContentType.Document ? "</FlowDocument>" : "</Section>");
            return errorMessageContents;
        }

        /// <summary>
        /// The guard is outside the try and throws for a wrong-thread call; any failure from
        /// Convert is logged and reported as false with a null string.
        /// </summary>
        public static bool TryParseHtmlAsString(
            string html,
            bool isCompleteDocument,
            ExpectedContentType expectedType,
            out string elementAsString,
            HtmlToFlowDocumentConversionSettings settings = null)
        {
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                throw new NotSupportedException("TryParseHtml has to be called on GUI thread");
            }

            try
            {
                string element = Convert(html, isCompleteDocument, expectedType, settings);
                elementAsString = element;
                return true;
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Error occured when parsing and appending HTML: {ex.Message}");
                }
                else
                {
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Unexpected error occured when parsing and appending HTML.");
                }

                elementAsString = null;
                return false;
            }
        }

        /// <summary>
        /// Throwing from the handler turns each validation event into an exception, which Convert
        /// logs and rethrows.
        /// </summary>
        private static void validationOutputEventHandler(object sender, ValidationEventArgs e)
        {
            throw e.Exception;
        }

        private static void validationInputEventHandler(object sender, ValidationEventArgs e)
        {
            throw e.Exception;
        }
    }

    /// <summary>
    /// A one-way binding converter. A FrameworkElement passed as the converter parameter wins, and
    /// its FlowDirection is returned as is. Otherwise the value is read as a language tag, for
    /// example "he-IL" gives RightToLeft and "en-US" gives LeftToRight. It falls back to the
    /// current thread's culture, not the binding's culture argument, when the value is null, not a
    /// string, or invalid.
    /// </summary>
    [ValueConversion(typeof(string), typeof(FlowDirection))]
    public class StringToFlowDirectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is FrameworkElement)
            {
                return (parameter as FrameworkElement).FlowDirection;
            }

            CultureInfo parsedCulture = Thread.CurrentThread.CurrentCulture;

            if (value == null)
            {
                LogFramework.LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                    "A text without associated language was encountered. The text is showed using the settings of the current TALDANEX3 language. This may cause the text to be displayed incorrectly");
            }
            else
            {
                string valueAsString = value as string;
                if (valueAsString == null)
                {
                    LogFramework.LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                        "A text without associated language was encountered. The text is showed using the settings of the current TALDANEX3 language. This may cause the text to be displayed incorrectly");
                }
                else
                {
                    try
                    {
                        // GetLanguage rejects malformed tags, and the CultureInfo constructor
                        // rejects unknown cultures; both land in the catch, which keeps the thread
                        // culture.
                        XmlLanguage inputLanguage = XmlLanguage.GetLanguage(valueAsString);
                        parsedCulture = new CultureInfo(inputLanguage.IetfLanguageTag);
                    }
                    catch (Exception)
                    {
                        LogFramework.LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                            "Invalid or unsupported language of text encountered. The text is showed using the settings of the current TALDANEX3 language. This may cause the text to be displayed incorrectly");
                    }
                }
            }

            return parsedCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        /// <summary>
        /// One-way only; binding back always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    [ValueConversion(typeof(string), typeof(XmlLanguage))]
    public class StringToXmlLanguageConverter : IValueConverter
    {
        /// <summary>
        /// A value that is not a string becomes null through "as", and GetLanguage throws on it.
        /// That case, and any invalid tag, falls back to the current thread culture's IETF tag
        /// after a warning.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            XmlLanguage result = null;
            try
            {
                result = XmlLanguage.GetLanguage(value as string);
            }
            catch (Exception)
            {
                LogFramework.LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                    "Invalid or unsupported language of text encountered. The text is showed using the settings of the current TALDANEX3 language. This may cause the text to be displayed incorrectly");
                return XmlLanguage.GetLanguage(Thread.CurrentThread.CurrentCulture.IetfLanguageTag);
            }

            return result;
        }

        /// <summary>
        /// One-way only; binding back always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
