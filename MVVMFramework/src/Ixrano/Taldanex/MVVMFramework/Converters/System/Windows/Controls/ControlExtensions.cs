/*
 * Gives any Control a way to show HTML as a FlowDocument, by building conversion settings and
 * calling Html2FlowdocumentConverter.TryParseHtml. TryParseHtml replaces the control's content
 * with a whole converted document. TryParseAndAppendHtml converts a fragment to a block and adds
 * it to the existing FlowDocument, creating one if needed. Content is read and written through
 * ReflectionHelpers. The class also defines an attached IsPrintable flag, registered with
 * UserControl as owner and false by default, and Flatten, which copies a FlowDocument through a
 * XAML round trip.
 */
namespace Ixrano.Taldanex.MVVMFramework.Converters.System.Windows.Controls
{
    using global::System;
    using global::System.Globalization;
    using global::System.IO;
    using global::System.Windows;
    using global::System.Windows.Controls;
    using global::System.Windows.Documents;
    using global::System.Windows.Markup;
    using global::System.Windows.Threading;
    using global::System.Xml;

    using Ixrano.Taldanex.LogFramework;
    using Ixrano.Taldanex.MVVMFramework.Converters;

    public static class ControlExtensions
    {
        // Using a DependencyProperty as the backing store for IsPrintable.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsPrintableProperty =
            DependencyProperty.RegisterAttached("IsPrintable", typeof(bool), typeof(UserControl), new PropertyMetadata(false));

        /// <summary>
        /// Plain accessors for the attached flag; an element where it was never set reads false.
        /// </summary>
        public static void SetIsPrintable(DependencyObject d, bool value)
        {
            d.SetValue(IsPrintableProperty, value);
        }

        public static bool GetIsPrintable(DependencyObject d)
        {
            return (bool)d.GetValue(IsPrintableProperty);
        }

        /// <summary>
        /// A null control throws ArgumentNullException because the check is outside the try; every
        /// other failure is logged and returns false. The result is always requested as a full
        /// Document.
        /// </summary>
        public static bool TryParseHtml(
            this Control reader,
            string html,
            bool isCompleteDocument = false,
            CultureInfo converterCulture = null)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            try
            {
                // The explicit culture wins; for example, passing fa-IR gives RightToLeft text.
                // Without one, the dispatcher thread's culture is used.
                var contentCulture = converterCulture ?? Application.Current.Dispatcher.Thread.CurrentCulture;
                FlowDirection direction = contentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

                // Fonts come from the main window when there is one, otherwise from the control
                // itself.
                var fontFamilies = Application.Current.MainWindow != null ? Application.Current.MainWindow.FontFamily.Source : reader.FontFamily.Source;
                var baseFontSize = Application.Current.MainWindow != null ? Application.Current.MainWindow.FontSize : reader.FontSize;

                HtmlToFlowDocumentConversionSettings settings = new HtmlToFlowDocumentConversionSettings()
                {
                    FlowDirection = direction,
                    FontFamilies = fontFamilies,
                    ContentCulture = contentCulture,
                    MediaRootPath = Html2FlowdocumentConverter.DefaultConversionSettings.MediaRootPath,
                    BaseFontSize = baseFontSize
                };

                FrameworkContentElement document;
                if (!Html2FlowdocumentConverter.TryParseHtml(html, isCompleteDocument, Html2FlowdocumentConverter.ExpectedContentType.Document, out document, settings))
                {
                    return false;
                }

                // Content is replaced only after a successful conversion, so a failure leaves the
                // old content in place.
                ReflectionHelpers.SetContent(reader, document);

                return true;
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Error occured when parsing HTML: {ex.Message}");
                }
                else
                {
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Unexpected error occured Error occured when parsing HTML.");
                }

                return false;
            }
        }

        /// <summary>
        /// Settings come from the control's own direction, font and language, not from the main
        /// window. The HTML is always treated as a fragment, so it is wrapped in a div before
        /// conversion.
        /// </summary>
        public static bool TryParseAndAppendHtml(this Control reader, string htmlSnippet)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            try
            {
                HtmlToFlowDocumentConversionSettings settings = new HtmlToFlowDocumentConversionSettings()
                {
                    FlowDirection = reader.FlowDirection,
                    FontFamilies = reader.FontFamily.Source,
                    ContentCulture = new CultureInfo(reader.Language.IetfLanguageTag),
                    MediaRootPath = Html2FlowdocumentConverter.DefaultConversionSettings.MediaRootPath,
                    BaseFontSize = reader.FontSize
                };

                FrameworkContentElement tempBlock;
                bool result = Html2FlowdocumentConverter.TryParseHtml(htmlSnippet, false, Html2FlowdocumentConverter.ExpectedContentType.Block, out tempBlock, settings);

                // Appending needs a Block; any other result counts as failure.
                if (!result || !(tempBlock is Block))
                {
                    return false;
                }

                // Content that is null or not a FlowDocument is replaced by a new empty
                // FlowDocument before the block is added.
                FlowDocument doc = ReflectionHelpers.GetContent(reader) as FlowDocument;

                if (doc == null)
                {
                    doc = new FlowDocument();
                    ReflectionHelpers.SetContent(reader, doc);
                }

                doc.Blocks.Add(tempBlock as Block);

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

                return false;
            }
        }

        /// <summary>
        /// Serializes the document with XamlWriter and parses it back, giving a separate
        /// FlowDocument object; null in gives null out.
        /// </summary>
        public static FlowDocument Flatten(FlowDocument document)
        {
            if (document != null)
            {
                string xaml = XamlWriter.Save(document);
                StringReader stringReader = new StringReader(xaml);
                XmlReader xmlReader = XmlReader.Create(stringReader);
                return (FlowDocument)XamlReader.Load(xmlReader);
            }

            return null;
        }
    }
}
